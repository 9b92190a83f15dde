using System.Windows.Controls;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The tooltip of a view in the timeline of views: its name, date and zoom.
    /// </summary>
    public partial class WorkspaceViewTooltip : UserControl
    {
        public WorkspaceViewTooltip()
        {
            InitializeComponent();
        }

        public void SyncUpWithWorkspaceViewItem(WorkspaceView workspaceView)
        {
            var viewItem = workspaceView.WorkspaceViewItem;
            if (viewItem != null)
            {
                this.labelDisplayName.Text = viewItem.DisplayName;
                this.labelDateCreated.Text = viewItem.DateCreated.ToString("F");
                this.labelZoomFactor.Text = "Zoom " + viewItem.ZoomFactor.ToString("0.##");
            }
        }
    }
}
