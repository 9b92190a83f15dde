/*
 * An image button that raises its own Clicked event on either a left mouse press or a touch press,
 * passing on the original input arguments. OnIsDisabledPropertyChanged swaps the shown image
 * whenever IsDisabled changes, reading DisabledImage or NormalImage at that moment. The image
 * properties have no callbacks, so set them before toggling IsDisabled.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for NavigationButton.xaml
    /// </summary>
    public partial class NavigationButton : UserControl {
        public NavigationButton() {
            InitializeComponent();
        }

        #region Properties
        public string DisplayName {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
        public ImageSource DisabledImage {
            get { return (ImageSource)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }
        public ImageSource NormalImage {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
        /// <summary>
        /// Runs only when the stored value actually changes. For example, setting IsDisabled to
        /// true on a new button moves it from false to true and shows DisabledImage. Setting it to
        /// false on a new button does nothing, because false is already the default.
        /// </summary>
        private static void OnIsDisabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var loNavBut = d as NavigationButton;
            var loIsDisabled = (bool)e.NewValue;

            if (loIsDisabled) {
                loNavBut.buttonImage.Source = loNavBut.DisabledImage;
            } else {
                loNavBut.buttonImage.Source = loNavBut.NormalImage;
            }
        }
        /// <summary>
        /// Bindings and styles call SetValue directly and skip this wrapper, so the image swap
        /// lives in the change callback and not here.
        /// </summary>
        public bool IsDisabled {
            get { return (bool)GetValue(IsDisabledProperty); }
            set { 
                SetValue(IsDisabledProperty, value);
            }
        }
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty DisplayNameProperty =
           DependencyProperty.Register("DisplayName", typeof(string), typeof(NavigationButton));
        public static readonly DependencyProperty DisabledImageProperty =
           DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(NavigationButton));
        public static readonly DependencyProperty NormalImageProperty =
           DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(NavigationButton));
        public static readonly DependencyProperty IsDisabledProperty =
           DependencyProperty.Register("IsDisabled", typeof(bool), typeof(NavigationButton), new FrameworkPropertyMetadata(false, OnIsDisabledPropertyChanged));
        #endregion

        #region Events
        /// <summary>
        /// Raised on press rather than release. Handlers get either MouseButtonEventArgs or
        /// TouchEventArgs as InputEventArgs and can check which type arrived.
        /// </summary>
        public event ClickedEventHandler Clicked;
        public delegate void ClickedEventHandler(object sender, InputEventArgs e);

        private void buttonImage_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e) {
            if (Clicked != null)
                Clicked(this, e);
        }
        private void buttonImage_TouchDown_1(object sender, TouchEventArgs e) {
            if (Clicked != null)
                Clicked(this, e);
        }
        #endregion
    }
}
