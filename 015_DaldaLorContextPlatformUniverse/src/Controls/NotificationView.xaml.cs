using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shell;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for NotificationView.xaml.
    /// </summary>
    public partial class NotificationView: UserControl
    {
        #region EventHandlers

        // Define a new delegate for NotificationClicked
        public delegate void NotificationViewClickedEventHandler(object sender, NotificationClickedEventArgs e);

        #endregion

        #region Event Declarations
        /// <summary>
        /// Raised when [NotificationClicked].
        /// </summary>
        public event NotificationViewClickedEventHandler NotificationClicked;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationView"/> class.
        /// </summary>
        public NotificationView()
        {
            InitializeComponent();
            this.DataContextChanged += NotificationView_DataContextChanged;
        }

        /// <summary>
        /// Shows the notification given as DataContext.
        /// </summary>
        private void NotificationView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var notification = e.NewValue as DaldaLor.ContextPlatform.Notifications.Notification;
            if (notification != null)
            {
                labelDisplayName.Text = notification.Title;
                textBlockNotificationText.Text = notification.Text;
            }
        }

        #region UserControl Events
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raise event
            RaiseNotificationClickedEvent();
        }

        /// <summary>
        /// Raises the NotificationClicked event.
        /// </summary>
        private void RaiseNotificationClickedEvent()
        {
            // Check to see whether there are any subscribers    
            if (NotificationClicked != null)
            {
                // Set event args
                NotificationClickedEventArgs args = new NotificationClickedEventArgs();
                args.Notification = this.DataContext as DaldaLor.ContextPlatform.Notifications.Notification;

                // Call delegate
                NotificationClicked(this, args);
            }
        }

        private void UserControl_TouchDown(object sender, TouchEventArgs e)
        {
            // Raise event
            RaiseNotificationClickedEvent();
        }
        #endregion
    }
}
