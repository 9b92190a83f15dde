using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using DaldaLor.ContextPlatform;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for NotificationsSidebarPane.xaml
    /// </summary>
    public partial class NotificationsSidebarPane : UserControl
    {
        #region EventHandlers

        // Define a new delegate for NotificationClickedEventHandler
        public delegate void NotificationClickedEventHandler(object sender, NotificationClickedEventArgs e);

        #endregion

        #region Event Declarations
        /// <summary>
        /// Raised when [NotificationClicked].
        /// </summary>
        public event NotificationClickedEventHandler NotificationClicked;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsSidebarPane"/> class.
        /// </summary>
        public NotificationsSidebarPane()
        {
            InitializeComponent();
        }
        #endregion

        #region UserControl Events

        private void UserControl_TouchDown(object sender, TouchEventArgs e)
        { }

        /// <summary>
        /// Handles the NotificationClicked event of the NotificationView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotificationClickedEventArgs" /> instance containing the event data.</param>
        private void NotificationView_NotificationClicked(object sender, NotificationClickedEventArgs e)
        {
            // Forward the event
            RaiseNotificationClickedEvent(e);
        }

        /// <summary>
        /// Raises the NotificationClicked event.
        /// </summary>
        /// <param name="args">The <see cref="NotificationClickedEventArgs"/> instance containing the event data.</param>
        private void RaiseNotificationClickedEvent(NotificationClickedEventArgs args)
        {
            // Check to see whether there are any subscriers
            if (NotificationClicked != null)
            {
                // Call delegate
                NotificationClicked(this, args);
            }
        }
        #endregion
    }
}
