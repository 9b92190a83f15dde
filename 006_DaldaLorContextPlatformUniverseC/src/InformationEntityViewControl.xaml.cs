/*
 * Shows one information entity as a WPF control that swaps its inner view by zoom level.
 * SyncUpViewWithInformationEntity stores the entity, the context processor, the zoom and the
 * trimmed classification. On the dispatcher it then builds the detail, overview and semantic views
 * that fit that classification, and places the one chosen for the zoom in viewContainer. Last, it
 * sets the star sticker from the entity's triples and raises LoadCompleted. Later ZoomLevel
 * changes pass through OnZoomLevelChanged and ChangeView to swap the placed view, while menu
 * clicks and pointer entry raise the control's events with the entity attached.
 */
#pragma warning disable 1591

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.IO;
    using DaldaLor.ContextPlatform.ContextProcessorService;
    using DaldaLor.ContextPlatform.ContextProcessorService.Rules;
    using DaldaLor.ContextPlatform.Universe.Views;
    using DaldaLor.ContextPlatform.Ontology;
    using DaldaLor.ContextPlatform.Universe.Views.Files.GenericFile;
    using DaldaLor.ContextPlatform.Universe.Views.ProjectViews;
    using Meanings = DaldaLor.ContextPlatform.Ontology.Constants.Meanings;
    using DaldaLor.ContextPlatform.Universe.Views.Web.WebPages;

    public partial class InformationEntityViewControl : UserControl, INotifyPropertyChanged
    {
        #region Class Properties/Events

        #region InformationEntity

        /// <summary>
        /// Entity this control displays. SyncUpViewWithInformationEntity writes this field
        /// directly, and the views built by LoadInformationEntityViews get it as their DataContext.
        /// Setting the property alone raises no notification and rebuilds nothing.
        /// </summary>
        private InformationEntity m_informationEntity;
        /// <summary>
        /// Gets or sets the InformationEntity.
        /// </summary>
        /// <value>
        /// The InformationEntity.
        /// </value>
        public InformationEntity InformationEntity
        {
            get
            {
                return m_informationEntity;
            }
            set
            {
                m_informationEntity = value;
            }
        }

        #endregion

        #region ForgetCalled (event)
        /// <summary>
        /// Raised from the delete menu item with a ForgetEventArgs describing the entity; the
        /// control forgets nothing itself, so a subscriber has to act on it.
        /// </summary>
        public delegate void ForgetEventHandler(object sender, ForgetEventArgs args);
        private ForgetEventHandler m_forgetCalled;

        public event ForgetEventHandler ForgetCalled
        {
            // Handlers are kept in the private field so the click handler can test it for null and
            // call it directly. Delegate.Combine with a null field just returns the new handler,
            // and Delegate.Remove of a handler that was never added leaves the list as it was.
            add { m_forgetCalled = (ForgetEventHandler)System.Delegate.Combine(m_forgetCalled, value); }
            
            remove { m_forgetCalled = (ForgetEventHandler)System.Delegate.Remove(m_forgetCalled, value); }
        }
        #endregion

        #region DropDetected (event)

        /// <summary>
        /// Raised by CallDropDetected whenever a mouse or touch enters the control, carrying the
        /// entity and which input kind entered; deciding whether a drop really happened is left to
        /// the subscriber.
        /// </summary>
        public delegate void InformationEntityDropDetectedEventHanlder(object sender, InformationEntityDropEventArgs args);
        private InformationEntityDropDetectedEventHanlder m_dropDetected;

        public event InformationEntityDropDetectedEventHanlder DropDetected
        {
            add
            {
                m_dropDetected = (InformationEntityDropDetectedEventHanlder)System.Delegate.Combine(m_dropDetected, value);
            }

            remove { m_dropDetected = (InformationEntityDropDetectedEventHanlder)System.Delegate.Remove(m_dropDetected, value); }
        }
        #endregion region DropDetected
        #region RelatedEntitiesViewRequested (event)

        /// <summary>
        /// Raised from the related-items menu item so the host can open a view of entities related
        /// to this one.
        /// </summary>
        public delegate void RelatedEntitiesViewRequestedEventHandler(object sender, RelatedEntitiesViewRequestEventArgs args);

        private RelatedEntitiesViewRequestedEventHandler m_relatedEntitiesViewRequested;
        
        public event RelatedEntitiesViewRequestedEventHandler RelatedEntitiesViewRequested
        {
            add
            {
                m_relatedEntitiesViewRequested = (RelatedEntitiesViewRequestedEventHandler)System.Delegate.Combine(m_relatedEntitiesViewRequested, value);
            }

            remove { m_relatedEntitiesViewRequested = (RelatedEntitiesViewRequestedEventHandler)System.Delegate.Remove(m_relatedEntitiesViewRequested, value); }

        }

        #endregion


        #region CommentDialogRequested (event)

        /// <summary>
        /// Raised from the comment menu item with the entity attached, so the host can open its
        /// comment dialog.
        /// </summary>
        public delegate void CommentDialogRequestedEventHandler(object sender, CommentDialogRequestEventArgs args);
        private CommentDialogRequestedEventHandler m_commentDialogRequested;
                
        public event CommentDialogRequestedEventHandler CommentDialogRequested
        {
            add
            {
                m_commentDialogRequested = (CommentDialogRequestedEventHandler)System.Delegate.Combine(m_commentDialogRequested, value);
            }

            remove { m_commentDialogRequested = (CommentDialogRequestedEventHandler)System.Delegate.Remove(m_commentDialogRequested, value); }

        }

        #endregion

        #region SemanticMeaning
        /// <summary>
        /// Classification of the entity with trailing spaces removed, written by
        /// SyncUpViewWithInformationEntity; LoadInformationEntityViews compares it against the
        /// meaning constants to pick which views to build.
        /// </summary>
        private string m_semanticMeaning;
        /// <summary>
        /// Gets or sets the semantic meaning.
        /// </summary>
        /// <value>
        /// The semantic meaning.
        /// </value>
        public string SemanticMeaning
        {
            get
            {
                return m_semanticMeaning;
            }
            set
            {
                m_semanticMeaning = value;
            }
        }
        #endregion

        #region ContextProcessor
        /// <summary>
        /// Backing field passed to every view constructor and used by the rename handler.
        /// SyncUpViewWithInformationEntity writes it directly, so that path raises no
        /// PropertyChanged for ContextProcessor.
        /// </summary>
        private ContextProcessor m_context;
        /// <summary>
        /// Gets or sets the context processor.
        /// </summary>
        /// <value>
        /// The context processor.
        /// </value>
        public ContextProcessor ContextProcessor
        {
            get
            {
                return m_context;
            }
            set
            {
                m_context = value;
                OnPropertyChanged("ContextProcessor");
            }
        }
        #endregion

        #region RuleProcessor
        /// <summary>
        /// Only stored and exposed here; its setter raises PropertyChanged so bindings see a new
        /// processor.
        /// </summary>
        private RuleProcessor m_ruleProcessor;
        /// <summary>
        /// Gets or sets the rule processor.
        /// </summary>
        /// <value>
        /// The rule processor.
        /// </value>
        public RuleProcessor RuleProcessor
        {
            get
            {
                return m_ruleProcessor;
            }
            set
            {
                m_ruleProcessor = value;
                OnPropertyChanged("RuleProcessor");
            }
        }
        #endregion

        #region PropertyChanged (event)

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the ContextProcessor and RuleProcessor setters call this; the other plain
        /// properties here change without notifying bindings.
        /// </summary>
        private void OnPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion // PropertyChanged (event)

        #region InformationEntityId

        /// <summary>
        /// Returns Guid.Empty while no entity is set, so readers such as the forget handler get a
        /// value from this property instead of an exception.
        /// </summary>
        public Guid InformationEntityId
        {
            get
            {
                if (m_informationEntity != null)
                    return m_informationEntity.InformationEntityId;
                else
                    return Guid.Empty;
            }
        }

        #endregion

        #region IsHeaderVisible

        private Boolean m_isHeaderVisible = false;

        public Boolean IsHeaderVisible
        {
            get
            {
                return m_isHeaderVisible;
            }

            set
            {
                m_isHeaderVisible = value;
            }
        }

        #endregion



        #region Views
        #region OverviewView

        /// <summary>
        /// Registered with a null default and AffectsRender, under the same name as the CLR wrapper
        /// so XAML bindings resolve. LoadInformationEntityViews builds the view and ChangeView
        /// places it in viewContainer for zoom levels in the overview range.
        /// </summary>
        public static readonly DependencyProperty OverviewViewProperty = DependencyProperty.Register("OverviewView",
            typeof(InformationEntityViewBase), typeof(InformationEntityViewControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the overview view.
        /// </summary>
        /// <value>
        /// The overview view.
        /// </value>
        public InformationEntityViewBase OverviewView
        {
            get { return (InformationEntityViewBase)GetValue(OverviewViewProperty); }
            set { SetValue(OverviewViewProperty, value); }
        }

        #endregion

        #region SemanticView

        /// <summary>
        /// Only the Topic branch of LoadInformationEntityViews sets this. For other meanings it
        /// keeps its null default unless set from outside, and ChangeView then hides the whole
        /// control at zoom below 0.6.
        /// </summary>
        public static readonly DependencyProperty SemanticViewProperty = DependencyProperty.Register("SemanticView",
            typeof(InformationEntityViewBase), typeof(InformationEntityViewControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the semantic view.
        /// </summary>
        /// <value>
        /// The semantic view.
        /// </value>
        public InformationEntityViewBase SemanticView
        {
            get { return (InformationEntityViewBase)GetValue(SemanticViewProperty); }
            set { SetValue(SemanticViewProperty, value); }
        }
        #endregion
        #region DetailsView

        /// <summary>
        /// Only the file-meaning branch of LoadInformationEntityViews sets this; ChangeView shows
        /// it for zoom above 5 and hides the control while it is null.
        /// </summary>
        public static readonly DependencyProperty DetailsViewProperty = DependencyProperty.Register("DetailsView",
            typeof(InformationEntityViewBase), typeof(InformationEntityViewControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the details view.
        /// </summary>
        /// <value>
        /// The details view.
        /// </value>
        public InformationEntityViewBase DetailsView
        {
            get { return (InformationEntityViewBase)GetValue(DetailsViewProperty); }
            set { SetValue(DetailsViewProperty, value); }
        }
        #endregion

        #region ZoomLevel

        /// <summary>
        /// ZoomLevel Dependency Property
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register("ZoomLevel", typeof(double),
                typeof(InformationEntityViewControl),
                new FrameworkPropertyMetadata((double)1,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(OnZoomLevelChanged)));

        /// <summary>
        /// Gets or sets the zoom level.
        /// </summary>
        /// <value>
        /// The zoom level.
        /// </value>
        public double ZoomLevel
        {
            // Default is 1, which maps to the overview range. WPF calls OnZoomLevelChanged only
            // when a set value differs from the current one, so setting 1 on a fresh control
            // triggers nothing.
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

        #endregion

        #region Views (list)

        private List<InformationEntityViewBase> m_views = null;

        /// <summary>
        /// Gets or sets the views.
        /// </summary>
        /// <value>
        /// The views.
        /// </value>
        private List<InformationEntityViewBase> Views
        {
            get
            {
                return m_views;
            }
            set
            {
                m_views = value;
            }
        }

        /// <summary>
        /// Adds the view.
        /// </summary>
        /// <param name="view">The view.</param>
        private void AddView(InformationEntityViewBase view)
        {
            Views.Add(view);
        }



        /// <summary>
        /// Changes the focus.
        /// </summary>
        /// <param name="focus">if set to <c>true</c> [focus].</param>
        public void ChangeFocus(Boolean focus)
        {
            // Every view that exists gets the focus change, not only the one currently in
            // viewContainer, so the hidden views stay in step with the shown one.
            if (DetailsView != null)
                DetailsView.ChangeFocus(focus);
            if (OverviewView != null)
                OverviewView.ChangeFocus(focus);
            if (SemanticView != null)
                SemanticView.ChangeFocus(focus);
        }

        public void ChangeFocusOld(Boolean focus)
        {
            foreach (var view in Views)
            {
                view.ChangeFocus(focus);
            }
        }

        #endregion

        #endregion

        #endregion // Class Properties

        Double m_relatedCount = 0;

        /// <summary>
        /// Set by UpdateStarSticker together with the sticker's visibility and read through
        /// StarStickerEnabled.
        /// </summary>
        Boolean m_starStickerEnabled = false;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationEntityViewControl"/> class.
        /// </summary>
        public InformationEntityViewControl()
        {
            // InitializeComponent has to run first, because the XAML-named parts viewContainer and
            // starSticker, used by ChangeView, ScaleStarSticker and UpdateStarSticker, exist only
            // after it.
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(InformationEntityViewControl_DataContextChanged);
        }

        #endregion


        #region Event Handler
        private async void InformationEntityViewControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region DataContextChanged

        #region Zoom Level

        /// <summary>
        /// Called when [zoom level changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by all instances, so the instance whose ZoomLevel
            // changed arrives as d.
            var information_entity_view = d as InformationEntityViewControl;

            var old_view_level = (Double)e.OldValue;
            var new_view_level = (Double)e.NewValue;
            // Becomes true only when the old and new zoom lie on different sides of 0.6. If the
            // old value is NaN, neither branch below runs and nothing is swapped.
            Boolean recreate_view = false;

            var dif = old_view_level - new_view_level;

            //Determine if the View Level Type has changed
            if (old_view_level < 0.6)
            {
                // Old zoom below 0.6: a swap is needed only if the new value reaches 0.6. For
                // example, 0.5 to 0.7 recreates the view, while 0.5 to 0.3 does not.
                if (new_view_level >= 0.6)
                    recreate_view = true;
                else
                    recreate_view = false;
            }
            else if (old_view_level >= 0.6)
            {
                // Old zoom at or above 0.6: a swap is needed only if the new value drops below
                // 0.6. For example, 0.8 to 3 keeps the view, while 0.8 to 0.4 switches to the
                // semantic one.
                if (new_view_level >= 0.6)
                    recreate_view = false;
                else
                    recreate_view = true;
            }

            // ChangeView receives the new value, so the view chosen matches the zoom just set.
            if (recreate_view) //If it will
                information_entity_view.ChangeView((Double)e.NewValue);
        }

        /// <summary>
        /// Changes the view with a new newZoomLevel.
        /// </summary>
        /// <param name="newZoomLevel">New zoom level.</param>
        void ChangeView(Double newZoomLevel)
        {
            // Maps the zoom to one of the three view kinds. Each case shows the matching view and
            // makes the control visible, or hides the control when that view was never built.
            var view_type = GetInformationEntityViewType(newZoomLevel);

            switch (view_type)
            {
                case InformationEntityViews.Details:
                    if (DetailsView != null)
                    {
                        // Visibility here is the whole control's, not the inner view's. When the
                        // wanted view is null, only this changes and viewContainer keeps its
                        // previous content.
                        Visibility = Visibility.Visible;
                        viewContainer.Content = DetailsView;
                    }
                    else
                        Visibility = Visibility.Hidden;

                    break;

                case InformationEntityViews.Overview:
                    if (OverviewView != null)
                    {
                        Visibility = Visibility.Visible;
                        viewContainer.Content = OverviewView;
                    }
                    else
                        Visibility = Visibility.Hidden;
                    break;

                case InformationEntityViews.Semantic:
                    if (SemanticView != null)
                    {
                        Visibility = Visibility.Visible;
                        viewContainer.Content = SemanticView;
                    }
                    else
                        Visibility = Visibility.Hidden;
                    break;

                default:
                    viewContainer.Content = null;
                    Visibility = Visibility.Hidden;
                    break;
            }
        }

        private InformationEntityViews GetInformationEntityViewType(Double zoomLevel)
        {
            // Overview is both the starting value and the fallback. Values of exactly 0.6 or
            // exactly 5, and NaN, match no branch and come back as Overview. For example, 0.3
            // gives Semantic, 0.8 and 3 give Overview, and 7 gives Details.
            InformationEntityViews high_res = InformationEntityViews.Overview;

            // The single & evaluates both comparisons without short-circuiting; with plain
            // booleans the result is the same as with &&.
            if (zoomLevel > 0.6 & zoomLevel <= 1)
            { high_res = InformationEntityViews.Overview; }
            else if (zoomLevel > 1 & zoomLevel < 5)
            { high_res = InformationEntityViews.Overview; }
            else if (zoomLevel > 5)
            { high_res = InformationEntityViews.Details; }
            else if (zoomLevel < 0.6)
            { high_res = InformationEntityViews.Semantic; }

            return high_res;
        }

        #endregion
        #endregion

        #region Methods: View Management

        /// <summary>
        /// Loads the information entity views.
        /// </summary>
        /// <param name="meaning">The meaning.</param>
        private void LoadInformationEntityViews(String meaning)
        {
            //Matches the MeaningName
            if (meaning == Meanings.Image
                || meaning == Meanings.PlainTextDocument
                || meaning == Meanings.Presentation
                || meaning == Meanings.Spreadsheet
                || meaning == Meanings.TextDocument
                || meaning == Meanings.PDFDocument
                || meaning == Constants.File
               )
            {
                // Details
                var detailed_view = new GenericFileDetailedView(m_context);
                // The file-type branch is the only one that builds a details view, and both of its
                // views take the same entity as DataContext.
                detailed_view.DataContext = m_informationEntity;
                DetailsView = detailed_view;
                // Minimum sizes differ per meaning: 110 by 102 for files, web pages and the
                // fallback, 28 by 100 for topics, and 50 by 100 for tasks.
                this.MinHeight = 110;
                this.MinWidth = 102;


                // Overview
                var overview_view = new GenericFileOverviewView(m_context);
                overview_view.DataContext = m_informationEntity;
                overview_view.UpdateView();
                // Names typed in this overview are routed to viewOverview_ItemRenamed, which
                // stores them through the context processor; the Topic and Task branches do not
                // subscribe.
                overview_view.ItemRenamed += viewOverview_ItemRenamed;
                OverviewView = overview_view;

                //Semantic
                //no view at this time.
            }
            else if (meaning == Meanings.Topic)
            {
                // Topics are the only meaning given a semantic view here, so with the null
                // defaults only they stay visible at zoom below 0.6.
                this.MinHeight = 28;
                this.MinWidth = 100;


                //Overview 
                TopicOverviewView overview_view = new TopicOverviewView(m_context);
                overview_view.DataContext = InformationEntity;
                overview_view.UpdateView();
                OverviewView = overview_view;


                //Semantic
                TopicSemanticOverviewView semantic_view = new TopicSemanticOverviewView(m_context);
                semantic_view.DataContext = InformationEntity;
                semantic_view.UpdateView();
                SemanticView = semantic_view;
            }
            else if (meaning == Meanings.Task)
            {
                // Tasks get only an overview, so with the null defaults ChangeView hides the
                // control at zoom above 5 or below 0.6.
                this.MinHeight = 50;
                this.MinWidth = 100;


                //Overview 
                TaskOverviewView overview_view = new TaskOverviewView(m_context);
                overview_view.DataContext = InformationEntity;
                overview_view.UpdateView();
                OverviewView = overview_view;
            }
            else if (meaning == Meanings.WebPage)
            {
                this.MinHeight = 110;
                this.MinWidth = 102;

                // Web pages get an overview that can be renamed, with no details or semantic view.
                var overview_view = new WebPageOverviewView(m_context);
                overview_view.DataContext = InformationEntity;
                overview_view.UpdateView();
                overview_view.ItemRenamed += viewOverview_ItemRenamed;
                OverviewView = overview_view;
            }
            #region GenricFile
            else
            {
                // Any classification not matched above falls back to the generic file overview,
                // still with rename support.
                this.MinHeight = 110;
                this.MinWidth = 102;


                // Overview
                var overview_view = new GenericFileOverviewView(m_context);
                overview_view.DataContext = m_informationEntity;
                overview_view.ItemRenamed += viewOverview_ItemRenamed;
                OverviewView = overview_view;

                //Semantic
                //no view at this time.
            }
            #endregion
        }

        private void viewOverview_ItemRenamed(object sender, String newName)
        {
            // Rename takes the entity id and the name reported by the view. A false result only
            // shows a message box, and on success nothing more is done here; InformationEntity
            // must be set before a rename arrives.
            if (m_context.Rename(InformationEntity.InformationEntityId, newName))
            {
            }
            else
            {
                MessageBox.Show("We were unable to rename the selected thing. Try again later.", "DalviRia");
            }
        }

        #endregion

        #region SyncUpViewWithInformationEntity

        /// <summary>
        /// Syncs up view with the information entity.
        /// </summary>
        /// <param name="informationEntity">The information entity.</param>
        /// <param name="context">The context processor.</param>
        public async void SyncUpViewWithInformationEntity(InformationEntity informationEntity,
            ContextProcessor context, Double currentZoomLevel, Double top, Double left)
        {
            // These fields are set directly, so neither the InformationEntity setter nor the
            // ContextProcessor PropertyChanged notification runs.
            this.m_informationEntity = informationEntity;
            this.m_context = context;
            this.m_givenZoomLevel = currentZoomLevel;
            // Trailing spaces are trimmed so the classification can compare equal to the meaning
            // constants. A null Classification throws here, before any view is built.
            this.m_semanticMeaning = informationEntity.Classification.TrimEnd(' ');

            // Task.Run hands the work to a pool thread, which at once marshals it back with
            // Dispatcher.Invoke, since the views are UI elements made on the control's thread; the
            // pool thread blocks until the action ends. As an async void method, it gives the
            // caller no completion signal other than the LoadCompleted event.
            await Task.Run(() =>
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Order matters: ChangeView reads the view properties that
                    // LoadInformationEntityViews sets, and UpdateInformationEntityView raises
                    // LoadCompleted, so it comes last once a view is placed.
                    LoadInformationEntityViews(SemanticMeaning);
                    // The stored m_givenZoomLevel is used rather than ZoomLevel, so the dependency
                    // property keeps its own value and OnZoomLevelChanged is not triggered here.
                    ChangeView(m_givenZoomLevel);
                    UpdateInformationEntityView();
                }));
            });
        }

        /// <summary>
        /// Given zoom level.
        /// </summary>
        private Double m_givenZoomLevel;

        #endregion


        #region ScaleStarSticker
        public void ScaleStarSticker(Double newZoomLevel)
        {
            // Below 0.6 (semantic zoom) the sticker is drawn at 34 by 34, double the 17 by 17 used
            // otherwise. NaN fails both tests and leaves the size unchanged.
            if (newZoomLevel < 0.6)
            {
                starSticker.Width = 34;
                starSticker.Height = 34;
            }
            else if (newZoomLevel >= 0.6)
            {
                starSticker.Width = 17;
                starSticker.Height = 17;
            }
        }
        #endregion



        /// <summary>
        /// Gets a value indicating whether [star sticker enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [star sticker enabled]; otherwise, <c>false</c>.
        /// </value>
        public Boolean StarStickerEnabled
        {
            // Reflects the last UpdateStarSticker run, and is false before any load.
            get { return m_starStickerEnabled; }
        }



        #region LoadCompleted (Event)

        /// <summary>
        /// Raised once the star sticker has been set, through the control's dispatcher.
        /// </summary>
        public delegate void LoadCompletedEventHandler(InformationEntityViewControl sender, EventArgs e);

        private LoadCompletedEventHandler m_loadCompleted;

        public event LoadCompletedEventHandler LoadCompleted
        {
            add
            { m_loadCompleted = (LoadCompletedEventHandler)System.Delegate.Combine(m_loadCompleted, value); }

            remove { m_loadCompleted = (LoadCompletedEventHandler)System.Delegate.Remove(m_loadCompleted, value); }
        }
        #endregion

        #region UpdateInformationEntityView

        public void UpdateInformationEntityViewOld()
        {
            var triples = new ObservableCollection<StorageTriple>();
            // Fetches triples from the context processor by entity id instead of using the
            // entity's own Triples. If GetTriples returns false, the sticker is left as it was and
            // LoadCompleted is not raised.
            if (m_context.GetTriples(m_informationEntity.InformationEntityId, out triples))
            {
                UpdateStarSticker(triples);

                // Dispatcher.Invoke raises the event on the UI thread; when the call already comes
                // from that thread, it runs inline.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //Raise that update is completed.
                    if (m_loadCompleted != null)
                        m_loadCompleted(this, new EventArgs());
                }));               
            }
        }

        public void UpdateInformationEntityView()
        {            
            // Uses the triples already held by the entity, so no context processor query happens;
            // InformationEntity must be set.
            UpdateStarSticker(InformationEntity.Triples);

            // When reached from SyncUpViewWithInformationEntity this already runs on the
            // dispatcher thread, so Invoke raises the event at once, before that method's awaited
            // task finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                //Raise that update is completed.
                if (m_loadCompleted != null)
                    m_loadCompleted(this, new EventArgs());
            }));
        }

        private void UpdateStarSticker(ObservableCollection<StorageTriple> triples)
        {
            // A triple counts only when its predicate and its object are both URI nodes and their
            // texts, trimmed of trailing spaces, equal the sticker predicate and the star value. A
            // literal node with the same text does not match.
            var sticker_trip = triples.Where(t => {
                if ((t.Predicate.NodeType == TripleNodeType.Uri) &&
                    (t.Predicate.TextValue.TrimEnd(' ') == Constants.Sticker) &&
                    (t.Object.NodeType == TripleNodeType.Uri) &&
                    (t.Object.TextValue.TrimEnd(' ') == Constants.Stickers.Star))
                    return true;
                return false;
            }).ToList();

            // One match is enough, and duplicates change nothing. Hidden, unlike Collapsed, keeps
            // the sticker's layout space, so the control does not resize when the sticker toggles.
            if (sticker_trip.Count > 0)
            {
                starSticker.Visibility = Visibility.Visible;
                m_starStickerEnabled = true;
            }
            else
            {
                starSticker.Visibility = Visibility.Hidden;
                m_starStickerEnabled = false;
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Handles the Click event of the element control, deleteElementMenuItem.
        /// Raises the forget view event/
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void deleteElementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is built when no one subscribes. The args carry the entity, its display name
            // and its id, and mark the whole entity as the target; m_informationEntity must be
            // set, since DisplayName is read from it.
            if (m_forgetCalled != null)
            {
                var forget_args = new ForgetEventArgs();
                forget_args.InformationEntity = m_informationEntity;
                forget_args.ObjectDisplayName = m_informationEntity.DisplayName;
                forget_args.ObjectId = InformationEntityId;
                forget_args.ForgetWhat = ForgetWhat.Entity;
                m_forgetCalled(this, forget_args);
            }
        }
        #endregion



        private void self_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse entry and touch entry share CallDropDetected, and differ only in the input
            // type passed along for the subscriber.
            CallDropDetected(InputType.Mouse);
        }

        private void self_TouchEnter(object sender, TouchEventArgs e)
        {
            CallDropDetected(InputType.Touch);
        }

        private void CallDropDetected(InputType inputType)
        {
            // Without a subscriber no args are built and nothing happens.
            if (m_dropDetected != null)
            {
                var tle_args = new InformationEntityDropEventArgs();
                tle_args.InformationEntity = InformationEntity;
                tle_args.InputType = inputType;
                m_dropDetected(this, tle_args);
            }
        }

        private void getRelatedElementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Like the other menu handlers, this only packages the entity and leaves the work to
            // the subscriber.
            if (m_relatedEntitiesViewRequested != null)
            {
                var built_args = new RelatedEntitiesViewRequestEventArgs();
                built_args.InformationEntity = m_informationEntity;
                m_relatedEntitiesViewRequested(this, built_args);
            }
        }

        private void elementMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Called when the gesture "GotDoubleTap" is detected
        /// </summary>
        public void GotDoubleClick()
        {
            // Only the view currently shown in viewContainer receives the double click; content
            // that is not an InformationEntityViewBase is ignored.
            if (viewContainer.Content != null)
            {
                var control = viewContainer.Content as InformationEntityViewBase;

                if (control != null)
                    control.GotDoubleClick();
            }
        }

        private void commentElementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The args hold only the entity, which is still null if no sync has happened yet.
            if (m_commentDialogRequested != null)
            {
                var comment_args = new CommentDialogRequestEventArgs();
                comment_args.InformationEntity = m_informationEntity;
                m_commentDialogRequested(this, comment_args);
            }
        }
    }
}
