/*
 * Shows the WorkspaceViewItem found in DataContext as a thumbnail, an editable name and a creation
 * date. Releasing a left click or a touch raises WorkspaceViewItemClicked with that item.
 * Committing the name box, by Return or by losing focus, raises WorkspaceViewItemRenamed and then
 * stores the new name on the item. Neither event fires while DataContext is not a
 * WorkspaceViewItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// One view of the workspace in the timeline of views: its thumbnail, name and date, from the WorkspaceViewItem
    /// in DataContext. A click raises WorkspaceViewItemClicked; editing the name raises WorkspaceViewItemRenamed.
    /// </summary>
    public partial class WorkspaceView : UserControl
    {
        public delegate void WorkspaceViewItemClickedEventHandler(object sender, WorkspaceViewClickedEventArgs e);
        public event WorkspaceViewItemClickedEventHandler WorkspaceViewItemClicked;

        public delegate void WorkspaceViewItemRenamedEventHandler(object sender, string newDisplayName);
        public event WorkspaceViewItemRenamedEventHandler WorkspaceViewItemRenamed;

        public WorkspaceView()
        {
            InitializeComponent();
            this.DataContextChanged += WorkspaceView_DataContextChanged;
        }

        public WorkspaceViewItem WorkspaceViewItem
        {
            get { return this.DataContext as WorkspaceViewItem; }
        }

        private void WorkspaceView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewItem = this.WorkspaceViewItem;
            // A DataContext that is not a WorkspaceViewItem leaves the fields showing what they
            // had.
            if (viewItem == null)
            {
                return;
            }

            this.textBoxDisplayName.Text = viewItem.DisplayName == null ? string.Empty : viewItem.DisplayName.TrimEnd(' ');
            // The g format gives the short date and short time of the current culture.
            this.labelDateCreated.Text = viewItem.DateCreated.ToString("g");
            Uri thumbnailUri;
            // Only an absolute address, after trailing spaces are cut, sets a thumbnail. A failed
            // load is ignored and keeps the former image.
            if (!string.IsNullOrWhiteSpace(viewItem.ThumbnailUri) && Uri.TryCreate(viewItem.ThumbnailUri.TrimEnd(' '), UriKind.Absolute, out thumbnailUri))
            {
                try
                {
                    this.imageThumbnail.Source = new BitmapImage(thumbnailUri);
                }
                catch (Exception)
                {
                }
            }
        }

        private void RaiseWorkspaceViewItemClicked()
        {
            if (this.WorkspaceViewItemClicked != null && this.WorkspaceViewItem != null)
            {
                this.WorkspaceViewItemClicked(this, new WorkspaceViewClickedEventArgs(this.WorkspaceViewItem));
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RaiseWorkspaceViewItemClicked();
        }

        private void UserControl_TouchUp(object sender, TouchEventArgs e)
        {
            RaiseWorkspaceViewItemClicked();
        }

        private void RaiseWorkspaceViewItemRenamed()
        {
            var viewItem = this.WorkspaceViewItem;
            string newDisplayName = this.textBoxDisplayName.Text.Trim();
            // Blank names and names equal to the current one are ignored. For example, text " Home
            // " against a stored "Home  " becomes Home on both sides, so nothing is raised.
            if (viewItem != null && newDisplayName.Length > 0 && newDisplayName != (viewItem.DisplayName ?? string.Empty).TrimEnd(' '))
            {
                if (this.WorkspaceViewItemRenamed != null)
                {
                    // Raised before the item changes, so handlers still read the old name from the
                    // item.
                    this.WorkspaceViewItemRenamed(this, newDisplayName);
                }
                // Stored even without handlers. A LostFocus that follows Return then sees the same
                // name and does nothing.
                viewItem.DisplayName = newDisplayName;
            }
        }

        private void textBoxDisplayName_LostFocus(object sender, RoutedEventArgs e)
        {
            RaiseWorkspaceViewItemRenamed();
        }

        private void textBoxDisplayName_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return commits; other keys just edit the text.
            if (e.Key == Key.Return)
            {
                RaiseWorkspaceViewItemRenamed();
            }
        }
    }

    /// <summary>
    /// Carries the clicked item to WorkspaceViewItemClicked handlers.
    /// </summary>
    public class WorkspaceViewClickedEventArgs : EventArgs
    {
        public WorkspaceViewClickedEventArgs(WorkspaceViewItem workspaceViewItem)
        {
            this.WorkspaceViewItem = workspaceViewItem;
        }

        public WorkspaceViewItem WorkspaceViewItem { get; private set; }
    }
}
