/*
 * Hosts the main shell window: a Win32 message hook sizes the maximized window to the monitor's
 * work area, the constructor runs a fixed start-up sequence, and a lasso ink stroke becomes a set
 * of selected entity ids. A collected stroke is mapped into space-canvas coordinates and closed
 * into a polygon. It is then tested against the entities the context processor returns for the
 * polygon's bounding box, and an inline contextual menu is shown for the matches. Navigation
 * buttons and, in demo mode, a notifications manager route their events back into window methods
 * on the UI dispatcher. Most public properties wrap dependency properties, while InteractionState
 * raises PropertyChanged itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.SqlServer.Types;
using Microsoft.Surface.Presentation;
using Microsoft.Surface.Presentation.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;
using DaldaLor.ContextPlatform.Notifications;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Devices.Screen;
using DaldaLor.ContextPlatform.Universe.Utils;
using DaldaLor.ContextPlatform.Universe.Visualizations;
using TimelineLibrary;
using Blake.NUI.WPF.Gestures;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    ///     Interaction logic for ShellWindow.xaml
    /// </summary>
	public partial class ShellWindow 
        : Window, INotifyPropertyChanged 
	{
		/// <summary>
		/// Identifier passed to the NotificationsManager created in demo mode.
		/// </summary>
		private const String APP_ID = "DaldaLor.ContextPlatform.Universe";
        private const int ThumbnailWidth = 256;
        private const double MouseWheelSensitivity = 0.0012;

        #region Members
        private DeviceScreen m_deviceScreen;
        private NotificationsManager m_notifMngr;
        private ContextProcessor m_contextProcessor;
        private FrameworkElement m_dragElement;
        private Point position;
        private Point m_lastMousePosition;
        private Point m_lastMousePositionForMinimap;
        private DispatcherTimer m_showNotificationDemoTimer;
        private DispatcherTimer m_MultitouchpadZoomTimer;
        private DropShadowEffect m_searchResultsHighlightEffect;
        private bool m_isThingPinned;
        private InformationEntity m_pinnedThing;
        private TaskScheduler m_renderingScheduler;
        private TaskFactory m_renderingTasksFactory;
        private List<CancellationTokenSource> m_cancellationTokenSources;
        private List<Task> m_renderTasks;
        private List<RenderingTask> m_renderingTasks;
        private TaskScheduler m_highlightScheduler;
        private TaskFactory m_highlightTasksFactory;
        private List<CancellationTokenSource> m_highlightCancellationTokenSources;
        private List<HighlightTask> m_highlightTasks;
        private TaskScheduler m_semanticZoomScheduler;
        private TaskFactory m_semanticZoomTasksFactory;
        private List<CancellationTokenSource> m_semanticZoomCancellationTokenSources;
        private List<SemanticZoomViewChangeTask> m_semanticZoomTasks;
        private MetaballVisual m_metaballs;
        private bool m_IsTopographicClustersVisualizationActivated;
        private WebPageAnalysisProvider m_wpap;
        private EventHandler m_contextPanelMaximumClicked, m_contextPanelMinimizeClicked, m_contextPanelOpenItemClicked, m_contextPanelViewImageClicked;
        private bool m_areRelatedThingsShown;
        private bool m_areLinkedThingsShown;
        private bool m_manipulationInsideContextualSidebar;
        private bool m_enableItemMovement;
        private Brush m_accentBrush;
        private Color m_accentColor;
        private Brush m_secondAccentBrush;
        private Color m_secondAccentColor;
        private bool m_opened;
        private DispatcherTimer m_dateTimeTimer;
        private DispatcherTimer m_UIupdateTimer;
        private bool m_isManipulationInsideWorkspaceViewsTimeline;
        private WriteableBitmap m_writeableBmp;
        private double minX;
        private double maxX;
        private double minY;
        private double maxY;
        private bool lm_isManipulationInsideMinimap;
        private SurfaceViews m_SurfaceView;

        private ObservableCollection<InformationEntity> m_searchResults = new ObservableCollection<InformationEntity>();
        private Guid m_entityInDrawer = Guid.Empty;
        private List<WebPageAnalysisOperation> m_webPageAnalysisOperations = new List<WebPageAnalysisOperation>();
        private InformationEntity m_selectedInformationEntity = new InformationEntity();
        private RangeObservableCollection<Guid> m_copiedItems = new RangeObservableCollection<Guid>();
        private List<TimelineEvent> m_timelineEvents = new List<TimelineEvent>();
        private DateTime m_firstTouchCapturedTime = DateTime.Now;
        private Point m_firstTouchCapturedPosition = new Point(0, 0);
        private Point m_InlineMenuAreaCenterPoint = new Point();
        private Rect m_DoNotCloseInlineMenuArea = new Rect();
        private List<MinimapItem> m_minimapItems = new List<MinimapItem>();
        private MinimapItem m_currentViewportMinimapItem = new MinimapItem();
        private StorageRectangle m_bounds = new StorageRectangle();
        private bool useRendering = true;
        private Point m_selectedItemsCenterPoint = new Point();
        #endregion
        
        #region Windows shell integration
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Must run before the window handle exists, which is why the constructor calls it first;
        /// SourceInitialized fires once the handle is created, and a later subscription would miss
        /// that event and leave WindowProc unhooked.
        /// </summary>
        private void InitializeWindowProcHook()
        {
            this.SourceInitialized += this.win_SourceInitialized;
        }

        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // The handle is only valid from SourceInitialized on, so the hook is added here rather
            // than in the constructor.
            var handle = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(handle).AddHook(WindowProc);
        }

        /// <summary>
        /// Sets up the layout before Show, then maximizes, so the first maximize already goes
        /// through the hooked size limits from WmGetMinMaxInfo.
        /// </summary>
        private void ShowWindow()
        {
            this.jumpToDateGrid.Visibility = Visibility.Collapsed;
            // Without the pinned-things board, the sidebar grid is rebuilt as one star column plus
            // a zero-width column, so the second column takes no space and its label is hidden.
            if(!Properties.Settings.Default.UsePinnedThingsBoard)
            {
                viewsGrid.Margin = new Thickness(0);
                this.ContextualSidebarSurfaceBorder.ColumnDefinitions.Clear();
                this.ContextualSidebarSurfaceBorder.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                this.ContextualSidebarSurfaceBorder.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
                this.pinnedThingsLabel.Visibility = Visibility.Collapsed;
            }
            this.Show();
            this.WindowState = System.Windows.WindowState.Maximized;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
        }

		/// <summary>
		/// Handles only the message that WmGetMinMaxInfo services and marks it handled; every other
		/// message passes through unhandled with a zero result.
		/// </summary>
		private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case 0x0024:
					WmGetMinMaxInfo(hwnd, lParam);
					handled = true;
					break;
			}

			return (IntPtr)0;
		}

		/// <summary>
		/// Reads the MINMAXINFO the system passes in lParam, overwrites the maximized position and
		/// size, and writes it back to the same memory.
		/// </summary>
		private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
		{
			var mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
			int MONITOR_DEFAULTTONEAREST = 0x00000002;
			// Picks the monitor nearest the window, so a window spanning two screens uses the one
			// it mostly lies on; if no monitor is returned the structure is written back
			// unchanged.
			IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
			if (monitor != IntPtr.Zero)
			{
				var monitorInfo = new MONITORINFO();
				GetMonitorInfo(monitor, monitorInfo);
				RECT rcWorkArea = monitorInfo.rcWork;
				RECT rcMonitorArea = monitorInfo.rcMonitor;
				// Position is relative to the monitor's own origin. Example: monitor
				// (0,0,1920,1080) with a 40-pixel bar at the bottom gives work area
				// (0,0,1920,1040), so the maximized window sits at (0,0) with size 1920 by 1040
				// instead of covering the bar.
				mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
				mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
				mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
				mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
			}

			Marshal.StructureToPtr(mmi, lParam, true);
		}
		#endregion

		#region Window Events
		/// <summary>
		/// Stroke points of the last lasso, already translated into space-canvas coordinates.
		/// </summary>
		private List<Point> m_selectionShapePoints = new List<Point>();
		private DrawingAttributes inkDA = new System.Windows.Ink.DrawingAttributes();
		/// <summary>
		/// Ids of entities caught by the last lasso; cleared at the start of every new stroke.
		/// </summary>
		private RangeObservableCollection<Guid> m_selectedItems = new RangeObservableCollection<Guid>();
		private SqlGeometry m_currentSelectionShape = new SqlGeometry();
		private Point m_currentSelectionCenter = new Point();
		bool m_currentSelectionMoved = false;
		DropShadowEffect m_selectionHighlightEffect;
        private StorageRectangle m_oldViewport = new StorageRectangle();
		/// <summary>
		/// Turns a finished lasso stroke into a selection: clears the old one, hit-tests entities
		/// against the stroke polygon, opens the inline menu for the result, then removes the ink
		/// and leaves editing mode.
		/// </summary>
		private void inkCanvas_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
		{
			//clear currently selected items:
		    this.m_selectedItems.Clear();
            this.m_currentSelectionMoved = false;

		    var children = this.spaceCanvas.Children.OfType<InformationEntityViewControl>().ToList();
            
            // Drops any highlight effect left on entity controls from the previous selection.
            foreach (InformationEntityViewControl ivc in children)
            {
                ivc.Effect = null;
            }

            Stroke stroke = e.Stroke;
            List<StylusPoint> points = stroke.StylusPoints.ToList<StylusPoint>();
            
            List<Point> l_points = new List<Point>();
            foreach (StylusPoint p in points)
            {
                Point pp = p.ToPoint();
                // Stroke points are in ink-canvas coordinates; translating them lets the polygon
                // be compared with entity offsets, which are space-canvas positions.
                pp = this.inkCanvas.TranslatePoint(pp, this.spaceCanvas);
                l_points.Add(pp);
            }

            this.m_selectionShapePoints.Clear();
            this.m_selectionShapePoints.AddRange(l_points);
            
            Polygon poly = new Polygon();
                        
            foreach (Point p in this.m_selectionShapePoints)
            {
                poly.Points.Add(p);
            }

            //enclose it:
            poly.Points.Add(this.m_selectionShapePoints[0]);
            // The try/catch is the single statement of this if, and the else below belongs to the
            // if. The count includes the closing point, so at least four stroke points are needed;
            // shorter strokes only reset m_currentSelectionShape.
            if(poly.Points.Count > 4)
            try
            {
                var timeToConsider = System.DateTime.Now;
                // With the fish-eye timeline view selected, entities are filtered by the
                // timeline's current date instead of the present moment.
                if (this.timelineViewFishEyeItem.IsSelected)
                {
                    timeToConsider = timeline.CurrentDateTime;
                }
                var polyGeom = default(Geometry);
                
                var startPoint = poly.Points.First();
                var ignoredList = new List<Point>();
                ignoredList.Add(startPoint);
                var psCollection = new PathSegmentCollection();
                // Except removes every point equal to the start point, including the closing one.
                // Example: stroke A,B,C,D gives polygon A,B,C,D,A (count 5), so segments B,C,D are
                // added and IsClosed draws the edge back to A.
                foreach (Point p in poly.Points.Except(ignoredList))
                {
                    psCollection.Add(new LineSegment(p, true));
                }
                var pfCollection = new PathFigureCollection();
                var pathFigure = new PathFigure();
                pathFigure.Segments = psCollection;
                pathFigure.StartPoint = startPoint;
                pathFigure.IsClosed = true;
                pfCollection.Add(pathFigure);
                polyGeom = new PathGeometry()
                {
                    Figures = pfCollection
                }.GetFlattenedPathGeometry(); ;

                var boundingBoxOfPath = polyGeom.Bounds;
                
                // Only entities inside the polygon's bounding box at the current zoom level and
                // before the chosen date are fetched, so the per-entity polygon test below runs on
                // that smaller set.
                var entities = this.m_contextProcessor.GetEntitiesWithinTemporaryViewportBeforeDate(boundingBoxOfPath, this.ZoomLevel, timeToConsider);
                
                foreach (var kvp in entities)
                {
                    Point p = new Point(kvp.Value.OffsetX, kvp.Value.OffsetY);
                    Point p2 = this.inkCanvas.TranslatePoint(p, this.inkCanvas);
                    Point p3 = new Point(p2.X + kvp.Value.Width, p2.Y + kvp.Value.Height);

                    Rect r = new Rect(p2, p3);
                    RectangleGeometry rg = new RectangleGeometry(r);

                    // Every result except Empty counts: the lasso holding the entity, the entity
                    // holding the lasso, or a partial overlap all select it.
                    if (polyGeom.FillContainsWithDetail(rg) == IntersectionDetail.FullyContains ||
                        polyGeom.FillContainsWithDetail(rg) == IntersectionDetail.FullyInside ||
                        polyGeom.FillContainsWithDetail(rg) == IntersectionDetail.Intersects)
                    {
                        this.m_selectedItems.Add(kvp.Key.InformationEntityId);
                    }
                }

                var centerOfPath = boundingBoxOfPath.GetCenter();

                var ie = new InformationEntity();
                // The menu's entity data comes from the first selected id, while the full id list
                // is passed along. With no entity selected, First throws, the exception is caught
                // and ignored, and no menu opens.
                if(this.m_contextProcessor.Get(m_selectedItems.First(), out ie))
                {
                    ShowInlineEntityContextualMenu(centerOfPath, ie, m_selectedItems.ToList(), true);
                }
                // Kept so later actions on the selection can use the lasso's bounding-box center.
                this.m_selectedItemsCenterPoint = new Point(centerOfPath.X, centerOfPath.Y);
            }
            catch (Exception)
            {
                
            }
            else
            {
                this.m_currentSelectionShape = null;
            }
            

			//remove the ink:
			inkCanvas.Strokes.Clear();
			// Runs on every stroke, including short ones and ones whose processing threw, so the
			// ink never stays on screen.
			this.SwitchOffEditingMode();
		}

		private bool IsNonIntersected(List<Point> points)
		{
			return false;
		}

		public TimeMachineInteractionState TimeInteractionState
		{
			get { return (TimeMachineInteractionState)GetValue(TimeInteractionStateProperty); }
			set { SetValue(TimeInteractionStateProperty, value); }
		}

		InteractionState m_interactionState;
		/// <summary>
		/// Backed by a plain field rather than a dependency property; PropertyChanged is raised on
		/// every set, even when the value is unchanged.
		/// </summary>
		public InteractionState InteractionState 
        {
			get { return m_interactionState; }
			set { 
				m_interactionState = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("InteractionState"));
                }
			}
		}

		public DateTime TimelineViewCurrentDateTime
		{
			get { return (DateTime)GetValue(TimelineViewCurrentDateTimeProperty); }
			set { SetValue(TimelineViewCurrentDateTimeProperty, value); }
		}

        public double ZoomLevel
        {
            get { return (double)GetValue(ZoomLevelProperty); }
            set { SetValue(ZoomLevelProperty, value); }
        }

		double m_LoadEntitiesWithinTemporaryViewCallsCount;

        public double SpaceCanvasScaleX
        {
            get { return (double)GetValue(SpaceCanvasScaleXProperty); }
            set { SetValue(SpaceCanvasScaleXProperty, value); }
        }

        public double SpaceCanvasScaleY
        {
            get { return (double)GetValue(SpaceCanvasScaleYProperty); }
            set { SetValue(SpaceCanvasScaleYProperty, value); }
        }
        #endregion

        #region UI Initialization
        /// <summary>
        /// Order matters: the hook must be attached before the handle exists, and
        /// InitializeComponent must create the named XAML elements before the later initializers
        /// use them.
        /// </summary>
        public ShellWindow()
		{
			this.InitializeWindowProcHook();

            Debug.WriteLine("ShellWindow initialized at " + DateTime.Now);
            this.InitializeComponent();
            this.InitializeMembers();
            this.InitializeShellWindowInputMovementHandlers();
            this.InitializeRenderingSubsystem();
            this.InitializeStorageContext();
            this.InitalizeCurrentUserContext();
            this.InitializePhysicalContext();
            this.InitializeMetaballs();
            this.InitializeDrawer();
            this.InitializeHighlighers();
            this.InitializeSearchSubsystem();
            this.InitializeSemanticZoomViewSubsystem();
            this.InitializeToolbar();
            this.InitializeInteractionSubsystem();
            this.InitializeMinimap();
            this.InitializeSidebar();
            this.TryCreateShortcut();

            // Demo mode adds the timed notification flow on top of the normal start-up.
            if(Properties.Settings.Default.DemoMode)
                this.InitializeNotificationsDemo();
        }

        /// <summary>
        /// Runs synchronously on the window's dispatcher, so it can be called from any thread; each
        /// call adds another subscription to NavigationButtonClicked.
        /// </summary>
        private void InitializeNavigation(WorkspaceViewItem currentView)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                navigationButtons.InitializeNavigationService(m_contextProcessor, currentView);
                this.navigationButtons.NavigationButtonClicked += navigationButtons_NavigationButtonClicked;
            }));
        }

        void navigationButtons_NavigationButtonClicked(object sender, NavigationButtonClickedEventArgs e)
        {
            // Back and Forward both navigate to the viewport supplied in the event with the same
            // flag; any other kind is ignored.
            switch (e.Kind)
            {
                case NavigationButtonKind.Back:
                    //navigate back:
                    NavigateTo(e.NewViewport, true);
                    break;
                case NavigationButtonKind.Forward:
                    //navigate forward:
                    NavigateTo(e.NewViewport, true);
                    break;
            }
        }

        /// <summary>
        /// Hides the date, notifications panel and button, then starts a timer whose period comes
        /// from a setting in minutes.
        /// </summary>
        private void InitializeNotificationsDemo()
        {
            this.currentDateTimeGrid.Visibility = Visibility.Collapsed;
            this.notificationsWindow.Visibility = Visibility.Collapsed;
            this.notificationsButton.Visibility = Visibility.Collapsed;

            this.m_showNotificationDemoTimer = new DispatcherTimer();
            this.m_showNotificationDemoTimer.Interval = TimeSpan.FromMinutes(Properties.Settings.Default.DemoNotificationTimerMinutes);
            // Enabling before Tick is attached is harmless, because ticks are queued on this same
            // dispatcher and cannot run until this method returns.
            this.m_showNotificationDemoTimer.IsEnabled = true;
            this.m_showNotificationDemoTimer.Tick += m_showNotificationDemoTimer_Tick;
            this.m_notifMngr = new NotificationsManager(APP_ID);
            m_notifMngr.NotificationAction += new NotificationsManager.NotificationActionEventHandler(m_notifMngr_NotificationAction);
            // The notifications list is bound directly to the manager's collection, so
            // notifications it adds appear without extra code.
            this.notificationsWindow.surfaceListBoxRelatedItems.ItemsSource = m_notifMngr.Notifications;
            this.notificationsWindow.NotificationClicked += notificationsWindow_NotificationClicked;
        }

        private void notificationsButton_Click(object sender, RoutedEventArgs e)
        {
            this.notificationsWindow.Visibility = this.notificationsWindow.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        void notificationsWindow_NotificationClicked(object sender, NotificationClickedEventArgs e)
        {
            if (e.Notification != null)
            {
                // Clicking a notification reuses the manager's action handler, so a clicked item
                // and a raised action behave the same.
                m_notifMngr_NotificationAction(sender, e.Notification.Action);
            }
        }

        void m_notifMngr_NotificationAction(object sender, NotificationActions action)
        {
            // Only ViewTask does anything; all other actions are ignored.
            switch (action)
            {
                case NotificationActions.ViewTask:
                    // Invoke runs the block on the window's dispatcher thread and waits for it, so
                    // this handler works whichever thread raises the action.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Topmost is set before the dialog is shown, keeping the window in front
                        // for it.
                        this.Topmost = true;
                        this.ShowFakeIncomingTaskDialog();
                    }));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only when no shortcut file existed and InstallShortcut was called, false
        /// when the file is already there; the constructor ignores the result.
        /// </summary>
        private bool TryCreateShortcut()
        {
            // The path is built under the roaming application data folder, in the per-user Start
            // Menu Programs directory.
            String shortcutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) +
                     "\\Microsoft\\Windows\\Start Menu\\Programs\\DalviRia.lnk";
            
                        if (!File.Exists(shortcutPath))
                        {
                            InstallShortcut(shortcutPath);
                            return true;
                        }
            
                        return false;
        } 
        #endregion
    }
}
