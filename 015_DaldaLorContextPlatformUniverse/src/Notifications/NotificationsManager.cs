/*
 * Shows the program's notifications as balloon tips of one notification-area icon and keeps a
 * history of them in an ObservableCollection, newest first, that a view can bind to.
 * ShowNotification records the notification's action, adds it to the history and shows the tip. A
 * click on any tip raises NotificationAction with the action of the most recently shown
 * notification, because only that one action is kept. Dispose releases the icon.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DaldaLor.ContextPlatform.Notifications
{
    /// <summary>
    /// The value handed to NotificationAction when a tip is clicked; None is what a click reports
    /// if no notification has been shown yet.
    /// </summary>
    public enum NotificationActions
    {
        None,
        ViewTask
    }

    /// <summary>
    /// A notification the program showed.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public NotificationActions Action { get; set; }
    }

    /// <summary>
    /// Shows the program's notifications as balloon tips of a notification area icon; a click on a tip raises
    /// NotificationAction with the action the notification was shown for.
    /// </summary>
    public class NotificationsManager : IDisposable
    {
        public delegate void NotificationActionEventHandler(object sender, NotificationActions action);
        public event NotificationActionEventHandler NotificationAction;

        private readonly NotifyIcon m_notifyIcon;
        /// <summary>
        /// Holds one action only, so showing a second notification replaces the action an earlier,
        /// still visible tip would report.
        /// </summary>
        private NotificationActions m_lastAction = NotificationActions.None;

        public NotificationsManager(string appId)
        {
            this.AppId = appId;
            this.m_notifyIcon = new NotifyIcon();
            this.m_notifyIcon.Icon = System.Drawing.SystemIcons.Information;
            // NotifyIcon limits its tooltip text to 63 characters, so a longer id is cut to its
            // first 63.
            this.m_notifyIcon.Text = appId.Length > 63 ? appId.Substring(0, 63) : appId;
            // The icon is made visible at once because balloon tips only appear for a visible
            // notification-area icon.
            this.m_notifyIcon.Visible = true;
            this.m_notifyIcon.BalloonTipClicked += m_notifyIcon_BalloonTipClicked;
        }

        public string AppId { get; private set; }

        /// <summary>
        /// The notifications shown, the latest first.
        /// </summary>
        public ObservableCollection<Notification> Notifications { get; } = new ObservableCollection<Notification>();

        public void ShowNotification(string title, string text, NotificationActions action)
        {
            this.m_lastAction = action;
            // Inserting at index 0 keeps the collection ordered newest first.
            this.Notifications.Insert(0, new Notification() { Title = title, Text = text, Action = action });
            // Asks for a 10000 ms (10 second) tip timeout.
            this.m_notifyIcon.ShowBalloonTip(10000, title, text, ToolTipIcon.Info);
        }

        private void m_notifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // With no subscribers a click does nothing.
            if (this.NotificationAction != null)
            {
                this.NotificationAction(this, this.m_lastAction);
            }
        }

        public void Dispose()
        {
            // Releases the icon; no further tips can be shown after this.
            this.m_notifyIcon.Dispose();
        }
    }
}
