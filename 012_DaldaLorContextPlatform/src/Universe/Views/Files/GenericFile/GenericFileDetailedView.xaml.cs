/*
 * Shows the detailed view of one information entity: its display name, a friendly name for its
 * classification and a thumbnail. Each DataContext change refills the controls through UpdateView.
 * UpdateView also moves the thumbnail subscription from the previous entity to the new one and
 * asks the entity for its thumbnail through the storage context. The image is set when
 * ThumbnailLoaded fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Views.Files.GenericFile
{
    /// <summary>
    /// Interaction logic for GenericFileDetailedView.xaml
    /// </summary>
    public partial class GenericFileDetailedView : InformationEntityViewBase
    {
        private InformationEntity m_informationEntity = new InformationEntity();

        public GenericFileDetailedView(ContextProcessor context) : base(context)
        {
            this.InitializeComponent();
            // Only this constructor hooks DataContextChanged, so a view made with the
            // parameterless one refills only when UpdateView is called directly.
            this.DataContextChanged += GenericFileDetailedView_DataContextChanged;
            ViewName = "Details";
        }

        public GenericFileDetailedView()
        {
            this.InitializeComponent();
        }

        void GenericFileDetailedView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateView();
        }

        public override void UpdateView()
        {
            // The exact type is compared, so an object of a type derived from InformationEntity
            // leaves the view unchanged.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(InformationEntity))
            {
                // Unhooks the previous entity so that a thumbnail it delivers late can't replace
                // the image of the entity shown now. The field starts as an empty entity, so this
                // also runs on the first call.
                if (m_informationEntity != null)
                    m_informationEntity.ThumbnailLoaded -= m_informationEntity_ThumbnailLoaded;
                m_informationEntity = this.DataContext as InformationEntity;
                this.InformationEntityId = m_informationEntity.InformationEntityId;
                labelDisplayName.Text = m_informationEntity.DisplayName;
                if (m_informationEntity.Classification != null)
                {
                    // Trailing spaces of the classification are trimmed before the lookup.
                    textBlockFriendlyClassification.Text = DaldaLor.ContextPlatform.Ontology.Constants.Meanings.GetFriendlyNameForMeaning(m_informationEntity.Classification.TrimEnd(' '));
                }

                // Without a storage context no thumbnail is requested and the image stays as it
                // was.
                if (StorageContext != null)
                {
                    m_informationEntity.ThumbnailLoaded += m_informationEntity_ThumbnailLoaded;
                    m_informationEntity.TryGetThumbnail(StorageContext);
                }
            }
        }

        void m_informationEntity_ThumbnailLoaded(object sender, ImageSource thumbnail)
        {
            // Invoke runs the assignment on the view's UI thread and waits for it, so the handler
            // works whichever thread raises the event.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate()
            {
                imageThumbnail.Source = thumbnail;
            }));
        }
    }
}
