/*
 * Modal dialog for naming a link between two InformationEntity objects. The caller passes both
 * entities to SetDialogValues, which fills the name labels and the two item displays, subscribes
 * to each entity's ThumbnailLoaded event and requests its thumbnail. The handlers move each
 * arriving image onto the UI thread. Create, or Return in the text box, stores the typed name in
 * LinkDisplayName and closes with DialogResult true. Cancel also stores the name but closes with
 * false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;
using System.Diagnostics;
using System.Windows.Media;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for EntitiesLinkDialog.xaml
    /// </summary>
    public partial class EntitiesLinkDialog : Window
    {
        #region Fields (3)

        private string m_linkDisplayName;
        private InformationEntity m_entity1;
        private InformationEntity m_entity2;

        public string LinkDisplayName
        {
            get { return m_linkDisplayName; }
            set { m_linkDisplayName = value; }
        }

        public InformationEntity Entity1
        {
            get { return m_entity1; }
            set { m_entity1 = value; }
        }

        public InformationEntity Entity2
        {
            get { return m_entity2; }
            set { m_entity2 = value; }
        }
        #endregion Fields

        #region Constructors (1)

        public EntitiesLinkDialog()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(EntitiesLinkDialog_Loaded);
        }

        private void EntitiesLinkDialog_Loaded(object sender, RoutedEventArgs e)
        {
            surfaceTextBoxLinkDisplayName.Focus();
        }

        #endregion Constructors

        #region Methods (5)

        /// <summary>
        /// Both entities must be non-null; the assert checks only context, and only in debug
        /// builds. Although marked async, the method contains no await, so it runs synchronously on
        /// the caller's thread. Each handler is attached before its TryGetThumbnail call, so an
        /// event raised during that call still reaches this dialog.
        /// </summary>
        public async void SetDialogValues(InformationEntity entity1, InformationEntity entity2, ContextProcessor context)
        {
            Debug.Assert(context != null);
            m_entity1 = entity1;
            m_entity2 = entity2;

            labelEntity1DisplayName.Text = m_entity1.DisplayName;
            labelEntity2DisplayName.Text = m_entity2.DisplayName;

            firstItem.DisplayName = m_entity1.DisplayName;
            secondItem.DisplayName = m_entity2.DisplayName;

            m_entity1.ThumbnailLoaded += new InformationEntity.ThumbnailLoadedEventHandler(m_entity1_ThumbnailLoaded);
            m_entity1.TryGetThumbnail(context);
            m_entity2.ThumbnailLoaded += new InformationEntity.ThumbnailLoadedEventHandler(m_entity2_ThumbnailLoaded);
            m_entity2.TryGetThumbnail(context);
        }

        void m_entity2_ThumbnailLoaded(object sender, ImageSource thumbnail)
        {
            // The event may arrive on a thread other than the UI thread, which cannot touch
            // secondItem directly. Invoke blocks the raising thread until the UI thread has set
            // the thumbnail.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () => secondItem.Thumbnail = thumbnail));
        }

        void m_entity1_ThumbnailLoaded(object sender, ImageSource thumbnail)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                () =>
                {
                    firstItem.Thumbnail = thumbnail;
                }));
        }

        private void surfaceButtonCancelCreation_Click(object sender, RoutedEventArgs e)
        {
            LinkDisplayName = surfaceTextBoxLinkDisplayName.Text;
            DialogResult = false;
            Close();
        }

        private void surfaceButtonCreate_Click(object sender, RoutedEventArgs e)
        {
            Success();
        }

        private void Success()
        {
            LinkDisplayName = surfaceTextBoxLinkDisplayName.Text;

            DialogResult = true;
            Close();
        }

        private void surfaceTextBoxLinkDisplayName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Success();
            }
        }

        #endregion Methods
    }
}
