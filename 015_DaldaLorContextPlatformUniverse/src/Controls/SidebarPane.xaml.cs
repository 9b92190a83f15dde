using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The drawer of the workspace: shows the selected thing. While the pointer or a touch is in it, the workspace
    /// neither pans nor zooms (IsTouchInSidebarPane).
    /// </summary>
    public partial class SidebarPane : UserControl
    {
        public SidebarPane()
        {
            InitializeComponent();
        }

        public ContextProcessor StorageContext { get; set; }

        public bool IsTouchInSidebarPane { get; private set; }

        /// <summary>
        /// Whether the manipulations of the workspace are sensed while the drawer is open.
        /// </summary>
        public bool IsSenseManipulationsEnabled { get; set; }

        /// <summary>
        /// Shows a thing in the drawer.
        /// </summary>
        public void ShowEntity(InformationEntity entity)
        {
            this.drawerEntityView.SyncUpWithInformationEntity(entity, this.StorageContext);
            this.drawerBorder.Visibility = Visibility.Visible;
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.IsTouchInSidebarPane = true;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsTouchInSidebarPane = false;
        }

        private void UserControl_TouchEnter(object sender, TouchEventArgs e)
        {
            this.IsTouchInSidebarPane = true;
        }

        private void UserControl_TouchLeave(object sender, TouchEventArgs e)
        {
            this.IsTouchInSidebarPane = false;
        }
    }
}
