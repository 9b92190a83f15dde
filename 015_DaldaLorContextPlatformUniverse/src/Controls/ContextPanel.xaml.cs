/*
 * Fills a panel with the context of one information entity. The current mode decides what it loads
 * from the ContextProcessor in StorageContext: similar entities, related entities, the entity's
 * triples added to its name label, or a separate comments window. ChangeMode only records the
 * mode, so Restructure must run afterwards for a change to show, and StorageContext must be set
 * before Restructure is called. Most buttons only raise events for the host to handle; Close
 * collapses the panel itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Helpers;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The context of a thing: its tags, the things similar or linked to it, or its comments (the comments window).
    /// </summary>
    public partial class ContextPanel : UserControl
    {
        public event EventHandler MaximumClicked;
        public event EventHandler MinimizeClicked;
        public event EventHandler OpenItemClicked;
        public event EventHandler ViewImageClicked;

        /// <summary>
        /// Starts in InfoPanel mode, which Restructure handles in its default branch by adding the
        /// triples to the name label.
        /// </summary>
        private InfoPanelMode m_mode = InfoPanelMode.InfoPanel;

        public ContextPanel()
        {
            InitializeComponent();
        }

        public ContextProcessor StorageContext { get; set; }

        /// <summary>
        /// The web address of the thing shown, else its own address.
        /// </summary>
        public string LatestLink { get; private set; }

        /// <summary>
        /// The panel keeps its current content until the next Restructure.
        /// </summary>
        public void ChangeMode(InfoPanelMode mode)
        {
            this.m_mode = mode;
            this.labelMode.Text = mode.ToString();
        }

        /// <summary>
        /// Fills the panel with the thing's context in the current mode.
        /// </summary>
        public void Restructure(InformationEntity entity, List<MinimapItem> minimap)
        {
            // Gives the entity the panel's processor before anything reads it, so it uses the same
            // storage as the panel.
            entity.StorageContext = this.StorageContext;
            this.labelDisplayName.Text = entity.DisplayName;
            var webPage = entity.Triples == null ? string.Empty : WebPageHelper.GetWebPage(entity);
            // A page address found in the triples wins over GlobalUri. Trailing spaces are cut
            // from GlobalUri, and with neither value LatestLink is empty.
            this.LatestLink = webPage.Length > 0 ? webPage : (entity.GlobalUri ?? string.Empty).TrimEnd(' ');

            var items = new List<InformationEntity>();
            switch (m_mode)
            {
                case InfoPanelMode.Similar:
                    ObservableCollection<SimilarResultSet> similar;
                    // Asks for at most 20 similar entities. A failed call or a null result leaves
                    // the list empty, and results without an entity are dropped.
                    if (StorageContext.Similar(entity, 20, out similar) && similar != null)
                    {
                        items.AddRange(similar.Select(s => s.Entity).Where(e => e != null));
                    }
                    break;
                case InfoPanelMode.Linked:
                    ObservableCollection<InformationEntity> related;
                    if (StorageContext.Related(entity.InformationEntityId, out related) && related != null)
                    {
                        items.AddRange(related);
                    }
                    break;
                // Comments mode opens a window owned by the panel's window and leaves the list
                // empty.
                case InfoPanelMode.Comments:
                    CommentsWindow commentsWindow = new CommentsWindow();
                    commentsWindow.Owner = Window.GetWindow(this);
                    commentsWindow.InitializeWindow(StorageContext, entity);
                    commentsWindow.Show();
                    break;
                default:
                    // Each triple adds a line "predicate: object" under the name; for example, a
                    // name Page with one triple Title/News shows Page, then Title: News.
                    ObservableCollection<StorageTriple> triples;
                    if (StorageContext.GetTriples(entity.InformationEntityId, out triples) && triples != null)
                    {
                        this.labelDisplayName.Text = entity.DisplayName + Environment.NewLine
                            + string.Join(Environment.NewLine, triples.Select(t => t.Predicate.TextValue.TrimEnd(' ') + ": " + t.Object.TextValue.TrimEnd(' ')));
                    }
                    break;
            }

            // Every listed entity gets the same processor that the shown entity was given.
            foreach (var item in items)
            {
                item.StorageContext = this.StorageContext;
            }
            this.listBoxItems.ItemsSource = items;
            // Also shows the panel, so a panel hidden by Close reappears on the next call.
            this.Visibility = Visibility.Visible;
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenItemClicked != null) OpenItemClicked(this, EventArgs.Empty);
        }

        private void buttonViewImage_Click(object sender, RoutedEventArgs e)
        {
            if (ViewImageClicked != null) ViewImageClicked(this, EventArgs.Empty);
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (MaximumClicked != null) MaximumClicked(this, EventArgs.Empty);
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            if (MinimizeClicked != null) MinimizeClicked(this, EventArgs.Empty);
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
