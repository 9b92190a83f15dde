/*
 * Hosts a back and a forward button that step through a NavigationService history of workspace
 * views. After InitializeNavigationService creates the service, each click asks the service to
 * step. It raises NavigationButtonClicked with the reached view only when the step succeeded, then
 * refreshes which buttons are disabled and what their captions say. The service's
 * CurrentWorkspaceViewItemChanged event triggers the same refresh, so the button states follow any
 * change made through the service. Until the service is initialized, clicks are ignored and Loaded
 * leaves both buttons enabled.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

using DaldaLor.ContextPlatform;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for the NavigationButtons UserControl
    /// </summary>
    public partial class NavigationButtons : System.Windows.Controls.UserControl {
        /// <summary>
        /// Resolves to the NavigationService of this control's own namespace, not the WPF one from
        /// System.Windows.Navigation, because types in the enclosing namespace take precedence over
        /// using directives. It stays null until InitializeNavigationService or the
        /// NavigationService setter assigns it.
        /// </summary>
        private NavigationService m_navigation;

        #region Constructors
        /// <summary>
        /// The constructor
        /// </summary>
        public NavigationButtons() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler( NavigationButtons_Loaded );
        }
        #endregion

        #region NavigationButtons Methods
        /// <summary>
        /// Creates a fresh service that starts at currentWorkspaceViewItem, subscribes to its
        /// change event and syncs the buttons at once, so their states and captions reflect the
        /// history straight away.
        /// </summary>
        public void InitializeNavigationService( ContextProcessor context, WorkspaceViewItem currentWorkspaceViewItem ) {
            this.m_navigation = new NavigationService( context, currentWorkspaceViewItem );
            this.m_navigation.CurrentWorkspaceViewItemChanged += 
                new NavigationService.CurrentWorkspaceViewItemChangedEventHandler( m_navigation_CurrentWorkspaceViewItemChanged );

            UpdateNavigationButtonsStates();
        }

        private void m_navigation_CurrentWorkspaceViewItemChanged( object sender, WorkspaceViewItem newWorkspaceViewItem ) {
            UpdateNavigationButtonsStates();
        }
        #endregion

        #region Event Handlers
        public event NavigationButtonClickedEventHandler NavigationButtonClicked;
        public delegate void NavigationButtonClickedEventHandler( object sender, NavigationButtonClickedEventArgs e );

        void NavigationButtons_Loaded( object sender, RoutedEventArgs e ) {
            // Handlers are removed before they are added because Loaded can fire again each time
            // the control re-enters the visual tree; removing first keeps exactly one subscription
            // per button.
            this.backButton.Clicked -= new NavigationButton.ClickedEventHandler( backButton_Clicked );
            this.forwardButton.Clicked -= new NavigationButton.ClickedEventHandler( forwardButton_Clicked );
            this.backButton.Clicked += new NavigationButton.ClickedEventHandler( backButton_Clicked );
            this.forwardButton.Clicked += new NavigationButton.ClickedEventHandler( forwardButton_Clicked );

            // Both buttons are enabled here whatever the history is; if
            // InitializeNavigationService ran before Loaded, this overwrites the computed states
            // until the next refresh.
            this.backButton.IsDisabled = false;
            this.forwardButton.IsDisabled = false;
        }

        void forwardButton_Clicked( object sender, InputEventArgs e ) {
            // no view to go from until InitializeNavigationService
            if ( this.m_navigation == null ) {
                return;
            }
            // This value is overwritten through NavigateForward's out parameter; the event is
            // raised only when a following view existed, and NewViewport then carries that view.
            WorkspaceViewItem newView = new WorkspaceViewItem();
            if ( this.m_navigation.NavigateForward( out newView ) ) {
                if ( this.NavigationButtonClicked != null ) {
                    NavigationButtonClickedEventArgs args = new NavigationButtonClickedEventArgs();
                    args.InputEventArgs = e;
                    args.Kind = NavigationButtonKind.Forward;
                    args.NewViewport = newView;
                    this.NavigationButtonClicked( this, args );
                }
            }
            // Runs even when the step failed, so a button left enabled by Loaded becomes disabled
            // after a click that found no view.
            UpdateNavigationButtonsStates();
        }

        void backButton_Clicked( object sender, InputEventArgs e ) {
            // no view to go from until InitializeNavigationService
            if ( this.m_navigation == null ) {
                return;
            }
            // Mirrors forwardButton_Clicked, using NavigateBack and setting Kind to Back.
            WorkspaceViewItem newView = new WorkspaceViewItem();
            if ( this.m_navigation.NavigateBack( out newView ) ) {
                if ( this.NavigationButtonClicked != null ) {
                    NavigationButtonClickedEventArgs args = new NavigationButtonClickedEventArgs();
                    args.InputEventArgs = e;
                    args.Kind = NavigationButtonKind.Back;
                    args.NewViewport = newView;
                    this.NavigationButtonClicked( this, args );
                }
            }
            UpdateNavigationButtonsStates();
        }
        #endregion

        #region NavigationButtons Methods
        /// <summary>
        /// The negations turn availability into disabled flags: a button is disabled when the
        /// service finds no view before or after the current one. It requires m_navigation to be
        /// set.
        /// </summary>
        private void UpdateNavigationButtonsStates() {
            SetNavigationButtonsState( ! this.m_navigation.IsBackAvailable, ! this.m_navigation.IsForwardAvailable );
        }

        public void SetNavigationButtonsState( bool backButtonDisabledState, bool forwardButtonDisabledState ) {
            this.backButton.IsDisabled = backButtonDisabledState;
            this.forwardButton.IsDisabled = forwardButtonDisabledState;

            // The service returns either an empty string or text that starts with " to ", so the
            // caption becomes, for example, "Back" + " to Map" = "Back to Map", or plain "Back"
            // when no earlier view exists.
            if ( m_navigation.PreviousWorkspaceViewItemDisplayName != string.Empty ) {
                this.BackButtonDisplayName = "Back" + m_navigation.PreviousWorkspaceViewItemDisplayName;
            } else {
                this.BackButtonDisplayName = "Back";
            }
            if ( m_navigation.NextWorkspaceViewItemDisplayName != string.Empty ) {
                this.ForwardButtonDisplayName = "Forward" + m_navigation.NextWorkspaceViewItemDisplayName;
            } else {
                this.ForwardButtonDisplayName = "Forward";
            }
        }
        #endregion

        #region Dependency Property Registry
        /// <summary>
        /// Registered as dependency properties so that XAML bindings to the button captions update
        /// when SetNavigationButtonsState assigns them.
        /// </summary>
        public static readonly DependencyProperty BackButtonDisplayNameProperty =
                DependencyProperty.Register("BackButtonDisplayName", typeof( string ), typeof( NavigationButtons ) );
        public string BackButtonDisplayName {
            get {
                return (string)GetValue( BackButtonDisplayNameProperty );
            }
            set {
                SetValue( BackButtonDisplayNameProperty, value );
            }
        }

        public static readonly DependencyProperty ForwardButtonDisplayNameProperty =
                DependencyProperty.Register("ForwardButtonDisplayName", typeof( string ), typeof( NavigationButtons ) );
        public string ForwardButtonDisplayName {
            get {
                return (string)GetValue( ForwardButtonDisplayNameProperty );
            }
            set {
                SetValue( ForwardButtonDisplayNameProperty, value );
            }
        }
        #endregion

        #region NavigationButtons.xaml Properties
        /// <summary>
        /// Assigning through this setter neither subscribes to CurrentWorkspaceViewItemChanged nor
        /// refreshes the buttons, unlike InitializeNavigationService.
        /// </summary>
        public NavigationService NavigationService {
            get {
                return this.m_navigation;
            }
            set {
                this.m_navigation = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries which button was used, the touch or mouse input that triggered it, and the view that
    /// navigation moved to.
    /// </summary>
    public class NavigationButtonClickedEventArgs : EventArgs {
        public NavigationButtonKind Kind { get; set; }
        public InputEventArgs InputEventArgs { get; set; }
        public WorkspaceViewItem NewViewport { get; set; }
    }
}
