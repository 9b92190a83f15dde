/*
 * Shows one web page entity as an editable name, a thumbnail and a link that opens on double
 * click. Once the control has loaded, each DataContext change runs UpdateView. UpdateView moves
 * the ThumbnailLoaded subscription to the new entity, asks it for its thumbnail, and looks up its
 * URL with WebPageHelper on a worker thread. The URL is applied on the dispatcher only if that
 * entity is still shown. OpenWebPageLink starts a process for that URL and records an opened
 * action through StorageContext, while name edits are only reported through ItemRenamed.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Ontology;
using DaldaLor.ContextPlatform.Helpers;
using System.Threading.Tasks;

namespace DaldaLor.ContextPlatform.Universe.Views.Web.WebPages
{
    /// <summary>
    /// Interaction logic for WebPageOverviewView.xaml
    /// </summary>
    public partial class WebPageOverviewView : InformationEntityViewBase
    {
        private bool m_initialized = false;

        /// <summary>
        /// Starts as an empty placeholder so the first UpdateView can unsubscribe from it without a
        /// null case.
        /// </summary>
        private InformationEntity m_informationEntity = new InformationEntity();
        /// <summary>
        /// Stays empty until the background lookup for the current entity finishes, so an early
        /// double click opens nothing.
        /// </summary>
        private string m_webPageUrl = string.Empty;
        public string WebPageUrl
        {
            get { return m_webPageUrl; }
            set { m_webPageUrl = value; }
        }
        public WebPageOverviewView(ContextProcessor context) : base(context)
        {
            this.InitializeComponent();
            this.Loaded += WebPageOverviewView_Loaded;
            ViewName = "Overview";
        }

        /// <summary>
        /// Removing before adding keeps a single DataContextChanged subscription even if Loaded
        /// fires more than once, as it can when the control is re-added to the visual tree.
        /// </summary>
        private void WebPageOverviewView_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContextChanged -= WebPageOverviewView_DataContextChanged;
            this.DataContextChanged += WebPageOverviewView_DataContextChanged;

            labelDisplayName.BorderThickness = new Thickness(0);
            labelDisplayName.Background = System.Windows.Media.Brushes.Transparent;    
        }

        /// <summary>
        /// Unlike the other constructor, this one does not hook Loaded and sets no ViewName, so
        /// DataContext changes do not reach UpdateView through the handler above.
        /// </summary>
        public WebPageOverviewView()
        {
            this.InitializeComponent();
        }

        public override void GotDoubleClick()
        {
            OpenWebPageLink();
        }

        void WebPageOverviewView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenWebPageLink();
        }
        private void OpenWebPageLink()
        {
            if (m_webPageUrl.Length > 0)
            {
                var webURL = m_webPageUrl;

                System.Diagnostics.Process cmd = new System.Diagnostics.Process();
                // The URL itself is given as the file name to start.
                cmd.StartInfo = new System.Diagnostics.ProcessStartInfo(webURL);
                cmd.Start();
                cmd.Refresh();

                // Remember event in context
                StorageAction triggeredAction;
                if (StorageContext.RememberEntityOpenedAction(m_informationEntity.InformationEntityId, out  triggeredAction))
                {
                }
            }
        }

        void WebPageOverviewView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateView();
        }
        public async override void UpdateView()
        {
            // The random number from 0 to 19 only tags the start and finish debug lines so
            // overlapping calls can be paired.
            Random random = new Random();
            int randNum = random.Next(20);
            Debug.WriteLine("WebPageOverviewView.UpdateView() #" + randNum + " called at " + DateTime.Now.ToString());

            // Only an exact InformationEntity is accepted; a null context or any other type,
            // including a subclass, leaves the view unchanged.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(InformationEntity))
            {
                // Detaching from the previous entity keeps its late thumbnail from landing in the
                // image of the new one.
                if (m_informationEntity != null)
                    m_informationEntity.ThumbnailLoaded -= m_informationEntity_ThumbnailLoaded;
                m_informationEntity = this.DataContext as InformationEntity;
                this.InformationEntityId = m_informationEntity.InformationEntityId;
                labelDisplayName.Text = m_informationEntity.DisplayName;

                // Pull information from the source. This will kick off all of the other extensions
                m_informationEntity.ThumbnailLoaded += m_informationEntity_ThumbnailLoaded;

                m_informationEntity.TryGetThumbnail(StorageContext);
                // Clearing the old URL and capturing the entity in a local lets the dispatcher
                // callback compare against whichever entity is current when the lookup ends; if
                // the DataContext changed meanwhile, the stale URL is dropped.
                m_webPageUrl = string.Empty;
                var entity = m_informationEntity;
                Task.Run(() =>
                {
                    var url = WebPageHelper.GetWebPage(entity);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (entity == m_informationEntity)
                            m_webPageUrl = url;
                    }));
                });

                m_initialized = true;
            }
        
            Debug.WriteLine("WebPageOverviewView.UpdateView() #" + randNum + " finished at " + DateTime.Now.ToString());
        }

        [Obsolete]
        public async void UpdateView2()
        {
            Random random = new Random();
            int randNum = random.Next(20);
            Debug.WriteLine("WebPageOverviewView.UpdateView() #" + randNum + " called at " + DateTime.Now.ToString());

            if (this.DataContext.GetType() == typeof(InformationEntity))
            {
                m_informationEntity = this.DataContext as InformationEntity;
                this.InformationEntityId = m_informationEntity.InformationEntityId;
                labelDisplayName.Text = m_informationEntity.DisplayName;

                // Pull information from the source. This will kick off all of the other extensions
                m_informationEntity.ThumbnailLoaded += m_informationEntity_ThumbnailLoaded;
                
                m_informationEntity.TryGetThumbnail(StorageContext);
                Task.Run(() => 
                {
                    ObservableCollection<StorageTriple> results = new ObservableCollection<StorageTriple>();
                    if (StorageContext.GetTriples(m_informationEntity.InformationEntityId, out results))
                    {
                        var webpageTriples = results.Where(t => t.Predicate.NodeType == TripleNodeType.Entity)
                                                    .Where(t => t.Predicate.TextValue.TrimEnd(' ') == Constants.Properties.WebUrl)
                                                    .Where(t => t.Object.NodeType == TripleNodeType.Entity).ToList<StorageTriple>();
                        if (webpageTriples.Count > 0)
                        {
                            m_webPageUrl = webpageTriples.First().Object.TextValue.TrimEnd(' ');
                        }
                    }
                });

                m_initialized = true;
            }


        
            Debug.WriteLine("WebPageOverviewView.UpdateView() #" + randNum + " finished at " + DateTime.Now.ToString());
        }

        /// <summary>
        /// Dispatcher.Invoke runs the assignment on the UI thread, which owns imageThumbnail, and
        /// blocks the caller until it is done.
        /// </summary>
        void m_informationEntity_ThumbnailLoaded(object sender, System.Windows.Media.ImageSource thumbnail)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate()
            {
                imageThumbnail.Source = thumbnail;
            }));
        }
        #region xaml binding props
        public ImageSource InformationEntityThumbnail
        {
            get
            {
                return (ImageSource)GetValue(InformationEntityThumbnailProperty);
            }
            set
            {
                SetValue(InformationEntityThumbnailProperty, value);
            }
        }
        /// <summary>
        /// Setting this property copies its value into the same image control that ThumbnailLoaded
        /// writes, so whichever is set last is shown.
        /// </summary>
        public static DependencyProperty InformationEntityThumbnailProperty = DependencyProperty.Register(
                              "InformationEntityThumbnail",
                              typeof(ImageSource),
                              typeof(WebPageOverviewView),
                              new PropertyMetadata(
                                  new PropertyChangedCallback(OnInformationEntityThumbnailPropertyChanged)));

        public static void OnInformationEntityThumbnailPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var currentSender = (WebPageOverviewView)sender;
            currentSender.imageThumbnail.Source = currentSender.InformationEntityThumbnail;
        }
        #endregion

        public delegate void ItemRenamedEventHandler(object sender, string newName);
        public event ItemRenamedEventHandler ItemRenamed;
        /// <summary>
        /// Raises ItemRenamed with the trimmed text only when the box is non-empty, an entity with
        /// a display name is shown, and the text differs from that name once trailing spaces are
        /// removed on both sides. A name "News " and box text "News" compare equal, so filling the
        /// box in UpdateView raises nothing. DisplayName is not changed here, so each later
        /// differing keystroke raises the event again.
        /// </summary>
        private void labelDisplayName_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (labelDisplayName.Text.Length > 0)
                if (m_informationEntity != null)
                    if (m_informationEntity.DisplayName != null)
                        if (labelDisplayName.Text.TrimEnd(' ') != m_informationEntity.DisplayName.TrimEnd(' '))
                            if (ItemRenamed != null)
                                ItemRenamed(this, labelDisplayName.Text.TrimEnd(' '));

        }

        /// <summary>
        /// Hovering shows a border and white background; MouseLeave restores the flat look that
        /// Loaded also sets.
        /// </summary>
        private void labelDisplayName_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            labelDisplayName.BorderThickness = new Thickness(1);
            labelDisplayName.Background = System.Windows.Media.Brushes.White; 
        }

        private void labelDisplayName_MouseLeave_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            labelDisplayName.BorderThickness = new Thickness(0);
            labelDisplayName.Background = System.Windows.Media.Brushes.Transparent; 
        }
    }
}
