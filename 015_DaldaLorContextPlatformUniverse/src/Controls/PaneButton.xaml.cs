/*
 * Renders a selectable pane button whose IsSelected dependency property drives its look. Selecting
 * it shows a background grid, tints the layout grid and recolors the icon's fill; deselecting it
 * hides the grid, clears the background and restores the normal fill. SetUpBrushes builds the
 * brushes lazily from hex strings. It is called on Loaded and again inside the property callback,
 * because selection may change before the control has loaded. Touch-down and left mouse-down on
 * the content both raise Clicked with the same PinThing value.
 */
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using DaldaLor.ContextPlatform;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for PaneButton.xaml
    /// </summary>
    public partial class PaneButton : System.Windows.Controls.UserControl {
        #region Constructors
        public PaneButton() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler( PaneButton_Loaded );
        }

        void PaneButton_Loaded( object sender, RoutedEventArgs e ) {
            SetUpBrushes();

            //anything that has to happen in the instance doesn't have to happen statically, do it here
        }

        /// <summary>
        /// Guards SetUpBrushes so the three brushes are converted only once per instance.
        /// </summary>
        private bool m_brushesSetUp = false;
        BrushConverter m_bc = new BrushConverter();
        SolidColorBrush m_selectedBrush = new SolidColorBrush();
        SolidColorBrush m_normalBrush = new SolidColorBrush();
        SolidColorBrush m_selectedButtonGridBrush = new SolidColorBrush();
        /// <summary>
        /// Until this runs, the brush fields hold unconfigured SolidColorBrush instances, which is
        /// why the IsSelected callback calls it before applying an icon fill.
        /// </summary>
        private void SetUpBrushes() {
            if ( ! m_brushesSetUp ) {
                m_selectedBrush = (SolidColorBrush)m_bc.ConvertFromString( "#FF009DFF" );
                m_normalBrush = (SolidColorBrush)m_bc.ConvertFromString( "#FF505050" );
                m_selectedButtonGridBrush = (SolidColorBrush)m_bc.ConvertFromString( "#FFCED3D6" );

                m_brushesSetUp = true;
            }
        }
        #endregion

        #region PaneButton Properties
        public static DependencyProperty IconProperty =
            DependencyProperty.Register( "Icon", typeof( UIElement ), typeof( PaneButton ) );
        public UIElement Icon {
            get {
                return (UIElement)GetValue( IconProperty ); 
            }
            set {
                SetValue( IconProperty, value ); 
            }
        }

        /// <summary>
        /// The bool property defaults to false, and the callback runs only on a real change of
        /// value, so setting false on a fresh button leaves the visuals untouched.
        /// </summary>
        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.Register( "IsSelected", typeof( bool ), typeof( PaneButton ),
                                         new PropertyMetadata( OnIsSelectedPropertyChanged ) );
        public static void OnIsSelectedPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e ) {
            // The static callback reaches instance members through the sender, which is the
            // PaneButton whose property changed.
            PaneButton paneButton = (PaneButton)sender;
            bool newValue = (bool)e.NewValue;
            if ( newValue == true ) {
                paneButton.backgroundGrid.Visibility = Visibility.Visible;
                paneButton.layoutGrid.Background = paneButton.m_selectedButtonGridBrush;
                if ( paneButton.Icon != null ) {
                    //right now icon has to be a Canvas or a Path, and that canvas can only have paths fill changed
                    if ( paneButton.Icon.GetType() == typeof( System.Windows.Shapes.Path ) ) {
                        var icon = paneButton.Icon as System.Windows.Shapes.Path;
                        paneButton.SetUpBrushes();
                        icon.Fill = paneButton.m_selectedBrush;
                    } else if ( paneButton.Icon.GetType() == typeof( Canvas ) ) {
                        var icon = paneButton.Icon as Canvas;
                        paneButton.SetUpBrushes();
                        // Only direct Path children of the Canvas are recolored; paths nested
                        // inside inner panels keep their fill.
                        foreach ( var target in icon.Children.OfType<Path>() ) {
                            target.Fill = paneButton.m_selectedBrush;
                        }
                    }
                }
            } else if ( newValue == false ) {
                paneButton.backgroundGrid.Visibility = Visibility.Hidden;
                // The deselected branch mirrors the selected one, using the normal brush and a
                // transparent background.
                paneButton.layoutGrid.Background = Brushes.Transparent;
                if ( paneButton.Icon != null ) {
                    //right now icon has to be a Canvas or a Path, and that canvas can only have paths fill changed
                    if ( paneButton.Icon.GetType() == typeof( System.Windows.Shapes.Path ) ) {
                        var icon = paneButton.Icon as System.Windows.Shapes.Path;
                        paneButton.SetUpBrushes();
                        icon.Fill = paneButton.m_normalBrush;
                    } else if ( paneButton.Icon.GetType() == typeof( Canvas ) ) {
                        var icon = paneButton.Icon as Canvas;
                        paneButton.SetUpBrushes();
                        foreach ( var target in icon.Children.OfType<Path>() ) {
                            target.Fill = paneButton.m_normalBrush;
                        }
                    }
                }
            }
        }
        public bool IsSelected {
            get {
                return (bool)GetValue( IsSelectedProperty ); 
            }
            set {
                SetValue( IsSelectedProperty, value ); 
            }
        }
        #endregion

        #region PaneButton Events
        public event ClickedEventHandler Clicked;
        public delegate void ClickedEventHandler( object sender, InputEventArgs e, PaneButtons button );

        private void contentControl_TouchDown_1( object sender, TouchEventArgs e ) {
            if ( this.Clicked != null ) {
                // Both input handlers report PinThing whichever instance was pressed, so listeners
                // can tell buttons apart only by the sender.
                this.Clicked( this, e, PaneButtons.PinThing );
            }
        }

        private void contentControl_MouseLeftButtonDown_1( object sender, MouseButtonEventArgs e ) {
            if ( this.Clicked != null ) {
                this.Clicked( this, e, PaneButtons.PinThing );
            }
        }
        #endregion
    }
}
