/*
 * Shows one information entity as a name label, a thumbnail and a friendly classification, and
 * tags itself with the entity's id. Setting a DataContext of exactly the entity type passes that
 * entity and its storage context to SyncUpWithInformationEntity. That method sets the label,
 * awaits a thumbnail, then sets the rest. A thumbnail can also arrive later through the entity's
 * ThumbnailLoaded event, which is marshalled to the UI thread, or through the
 * InformationEntityThumbnail dependency property. Whichever thumbnail arrives last is the one
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public partial class RelatedEntityView : UserControl
    {
        private ContextProcessorService.ContextProcessor m_storageContext;

        /// <summary>
        /// Starts as an empty entity so EntityId can be read before any DataContext or sync has
        /// supplied one.
        /// </summary>
        private DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity m_entity = new ContextProcessorService.InformationEntity();

        /// <summary>
        /// The setter only swaps the field: it neither moves the ThumbnailLoaded subscription nor
        /// refreshes the displayed fields.
        /// </summary>
        public DaldaLor.ContextPlatform.ContextProcessorService.InformationEntity Entity
        {
            get
            {
                return m_entity;
            }
            set
            {
                m_entity = value;
            }
        }

        public Guid EntityId
        {
            get
            {
                return this.m_entity.InformationEntityId;
            }
        }

        public RelatedEntityView()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(RelatedEntityView_Loaded);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(RelatedEntityView_DataContextChanged);
        }

        private void RelatedEntityView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Compares the exact runtime type, so a null DataContext or a subclass of
            // InformationEntity is ignored.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ContextProcessorService.InformationEntity))
            {
                if (this.m_entity != null)
                {
                    this.m_entity.ThumbnailLoaded -= m_entity_ThumbnailLoaded;
                }
                this.m_entity = this.DataContext as ContextProcessorService.InformationEntity;
                if (this.m_entity.StorageContext != null)
                {
                    this.SyncUpWithInformationEntity(this.m_entity, this.m_entity.StorageContext);
                }
            }
        }

        private void RelatedEntityView_Loaded(object sender, RoutedEventArgs e)
        {
            Blake.NUI.WPF.Gestures.Events.RegisterGestureEventSupport(this);
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await, and the caller can
        /// neither await it nor catch its exceptions.
        /// </summary>
        public async void SyncUpWithInformationEntity(ContextProcessorService.InformationEntity entity, ContextProcessorService.ContextProcessor storageContext)
        {
            // Unsubscribes the previous entity so its late thumbnail events cannot overwrite this
            // view's image.
            if (this.m_entity != null)
            {
                this.m_entity.ThumbnailLoaded -= m_entity_ThumbnailLoaded;
            }
            this.m_entity = entity;
            this.m_storageContext = storageContext;
            var t = new BitmapImage();
            this.labelDisplayName.Text = this.m_entity.DisplayName;
            m_entity.ThumbnailLoaded += m_entity_ThumbnailLoaded;            
            var thumbnail = await m_entity.TryGetThumbnail(this.m_storageContext);
            // If another sync replaced m_entity while the thumbnail was loading, this stale result
            // is dropped, and the classification and Tag are left to the newer call.
            if (entity != this.m_entity)
            {
                return;
            }
            imageThumbnail.Source = thumbnail;
            
            this.textBlockFriendlyClassification.Text = DaldaLor.ContextPlatform.Ontology.Constants.Meanings.GetFriendlyNameForMeaning(this.m_entity.Classification.TrimEnd(' '));
            this.Tag = this.m_entity.InformationEntityId;
        }

        private void m_entity_ThumbnailLoaded(object sender, ImageSource thumbnail)
        {
            // ThumbnailLoaded may be raised off the UI thread; Invoke runs the assignment on the
            // dispatcher and blocks the raising thread until it finishes.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    imageThumbnail.Source = thumbnail;
                }));
            
        }

        public static void OnInformationEntityThumbnailPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RelatedEntityView view = (RelatedEntityView)sender;
            view.imageThumbnail.Source = view.InformationEntityThumbnail;
        }

        public static DependencyProperty InformationEntityThumbnailProperty = DependencyProperty.Register("InformationEntityThumbnail", typeof(ImageSource), typeof(RelatedEntityView), new PropertyMetadata(new PropertyChangedCallback(OnInformationEntityThumbnailPropertyChanged)));
        
        public ImageSource InformationEntityThumbnail
        {
            get { return (ImageSource)GetValue(InformationEntityThumbnailProperty); }
            set { SetValue(InformationEntityThumbnailProperty, value); }
        }
    }
}
