/*
 * Shows a topic's display name and three icon counts, refilled by UpdateView whenever the
 * DataContext becomes an InformationEntity. Only the constructor taking a ContextProcessor
 * subscribes to DataContextChanged and sets ViewName.
 */
using System.Windows.Controls;
using System.Windows;
using DaldaLor.ContextPlatform.ContextProcessorService;


namespace DaldaLor.ContextPlatform.Universe.Views.ProjectViews
{
    public partial class TopicSemanticOverviewView : InformationEntityViewBase
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// The default "New Topic" appears in labelDisplayName until UpdateView sets Text, because
        /// the TextBlock binds to this property by element name.
        /// </summary>
        public static DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string),
          typeof(TopicSemanticOverviewView), new PropertyMetadata("New Topic"));
        bool m_initialized = false;
        InformationEntity m_informationEntity = new InformationEntity();
        bool m_changed = false;


        public TopicSemanticOverviewView()
        {
            InitializeComponent();
        }
        public TopicSemanticOverviewView(ContextProcessor context) : base(context)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TopicSemanticOverviewView_Loaded);
            DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(TopicSemanticOverviewView_DataContextChanged);
            base.ViewName = "Semantic Overview";
        }

        private void TopicSemanticOverviewView_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            UpdateView();
        }

        public override void UpdateView()
        {
            // The check wants the exact type, so a subclass of InformationEntity is ignored, and a
            // null DataContext leaves the earlier name, id and counts in place.
            if (DataContext != null && DataContext.GetType() == typeof(InformationEntity))
            {
                m_informationEntity = (DataContext as InformationEntity);
                this.InformationEntityId = m_informationEntity.InformationEntityId;
                Text = m_informationEntity.DisplayName;
                // The upper bound of Next is exclusive, so the email and document counts fall in
                // 0–9 and the task count in 0–19.
                System.Random r = new System.Random();
                emailCount.ThingsCount = r.Next(0,10).ToString();
                documentsCount.ThingsCount = r.Next(0, 10).ToString();
                tasksCount.ThingsCount = r.Next(0, 20).ToString();
                m_initialized = true;
            }
        }
        void TopicSemanticOverviewView_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
