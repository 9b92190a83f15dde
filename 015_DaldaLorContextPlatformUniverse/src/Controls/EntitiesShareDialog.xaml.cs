/*
 * A confirmation dialog for sharing one or more information entities. The caller fills it through
 * SetDialogValues, which shows a title, a summary and thumbnails in the selection visualization,
 * and after it closes reads LinkDisplayName and DialogResult. On load the name text box gets
 * focus, so typing goes straight into it. Return in that box and the OK button both go through
 * Success, which copies the typed text and sets DialogResult to true; Cancel also copies the text
 * but sets it to false.
 */
using Microsoft.Surface.Presentation.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public partial class EntitiesShareDialog : Window 
    {
        private string m_linkDisplayName;
        private InformationEntity m_entity;
        private List<InformationEntity> m_entities;
        private ContextProcessor m_StorageContext;

        public string LinkDisplayName
        {
            get { return this.m_linkDisplayName; }
            set { this.m_linkDisplayName = value; }
        }


        public InformationEntity Entity
        {
            get { return this.m_entity; }
            set { this.m_entity = value; }
        }

        public List<InformationEntity> Entities
        {
            get { return this.m_entities; }
            set { this.m_entities = value; }
        }        

        public EntitiesShareDialog()
        {
            this.InitializeComponent();

            // Focus is set in Loaded rather than here, because the text box cannot take focus
            // before the window is shown.
            this.Loaded += new RoutedEventHandler(EntitiesShareDialog_Loaded);
        }

        void EntitiesShareDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.surfaceTextBoxLinkDisplayName.Focus();
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, so the labels are set
        /// at once but thumbnails are filled in later. The visualization's lists are cleared first
        /// so repeated calls don't pile up old items. An empty list leaves everything but those
        /// cleared lists untouched, and Entity is only assigned in the single-entity branch.
        /// </summary>
        public async void SetDialogValues(List<InformationEntity> entities, ContextProcessor storageContext)
        {
            this.m_StorageContext = storageContext;
            this.selectedItemsVisualization.SelectedThings.Clear();
            this.selectedItemsVisualization.Images.Clear();     

            // Example: three entities, two of them classified as topics, give "3 things selected,
            // including 2 topics".
            if (entities.Count > 1)
            {
                this.labelDialogTitle.Content = "Share these things?";
                List<BitmapSource> bitmaps = new List<BitmapSource>();
                int numberOfTopics = 0;
                foreach (InformationEntity entity in entities)
                {
                    InformationEntity currentEntity = entity;
                    // Trailing spaces are trimmed from Classification before it is compared with
                    // the Topic meaning.
                    if(currentEntity.Classification.TrimEnd(' ') == DaldaLor.ContextPlatform.Ontology.Constants.Meanings.Topic)
                    {
                        numberOfTopics++;
                    }
                    System.Windows.Media.ImageSource thumb = new BitmapImage();
                    // Thumbnails are awaited one entity at a time, in list order.
                    thumb = await currentEntity.TryGetThumbnail(this.m_StorageContext);
                    if (thumb != null)
                    {
                        bitmaps.Add(thumb as BitmapSource);
                    }
                    // Every entity's id is added, even one without a thumbnail, so the count
                    // passed to Visualize can exceed the number of bitmaps.
                    this.selectedItemsVisualization.SelectedThings.Add(currentEntity.InformationEntityId);
                }
                this.selectedItemsVisualization.Visualize(bitmaps, this.selectedItemsVisualization.SelectedThings.Count, string.Empty);                
                string textExpression = entities.Count + " things selected";
                if (numberOfTopics == 1)
                {
                    textExpression += ", including 1 topic";
                }
                else if (numberOfTopics > 1)
                {
                    textExpression += ", including " + numberOfTopics + " topics";
                }
                this.labelSelectedEntityDisplayName.Text = textExpression;
                // The classification line is blanked because a mixed selection has no single
                // classification.
                this.labelSelectedEntityClassification.Text = "";
            }
            else if (entities.Count == 1)
            {
                this.labelDialogTitle.Content = "Share this thing?";
                this.Entity = entities.First();
                this.labelSelectedEntityDisplayName.Text = this.Entity.DisplayName;
                this.labelSelectedEntityClassification.Text = DaldaLor.ContextPlatform.Ontology.Constants.Meanings.GetFriendlyNameForMeaning(this.Entity.Classification.TrimEnd(' '));
                List<BitmapSource> bitmaps = new List<BitmapSource>();
                InformationEntity iEntity = Entity;
                System.Windows.Media.ImageSource thumb = new BitmapImage();
                thumb = await iEntity.TryGetThumbnail(this.m_StorageContext);
                if (thumb != null)
                {
                    bitmaps.Add(thumb as BitmapSource);
                }
                // Count is fixed at 1 and the entity's display name is used as the caption.
                this.selectedItemsVisualization.Visualize(bitmaps, 1, iEntity.DisplayName);
            }
        }

        // CANCEL
        private void surfaceButtonCancelCreation_Click(object sender, RoutedEventArgs e)
        {
            // The typed text is kept even on cancel, so the caller should check DialogResult
            // before using LinkDisplayName.
            this.LinkDisplayName = this.surfaceTextBoxLinkDisplayName.Text;
            this.DialogResult = false;
            this.Close();
        }

        // OK
        private void surfaceButtonCreate_Click(object sender, RoutedEventArgs e)
        {
            this.Success();
        }

        private void Success()
        {
            this.LinkDisplayName = this.surfaceTextBoxLinkDisplayName.Text;
            // DialogResult can only be set on a window opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        private void surfaceTextBoxLinkDisplayName_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Return in the name box confirms just like the OK button.
            if (e.Key == Key.Return)
            {
                this.Success();
            }
        }           
    }
}
