/*
 * Keeps an open/closed flag as a dependency property and redraws the label-and-arrow panel to
 * match each time it is flipped. A left mouse press or a touch on the panel calls
 * SwapToggleStatus, which inverts IsToggled. The property's change callback then raises
 * IsToggledChanged with the new value, and only after that are the background, arrow image and
 * border changed. The Text property feeds the label through a binding in the markup.
 */
namespace DaldaLor.ContextPlatform.Universe.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for ToggleButton.xaml
    /// </summary>
    public partial class ToggleButton : UserControl
    {        
        public ToggleButton()
        {
            InitializeComponent();
        }

        public delegate void IsToggledChangedEventHandler(ToggleButton sender, bool newValue);
        public event IsToggledChangedEventHandler IsToggledChanged;

        /// <summary>
        /// WPF runs this callback only when the stored value actually changes, so setting IsToggled
        /// to its current value raises no event. The cast works because the property is registered
        /// with ToggleButton as its owner.
        /// </summary>
        private static void OnIsToggledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ToggleButton;
            if (button.IsToggledChanged != null)
            {
                button.IsToggledChanged(button, (bool)e.NewValue);
            }

            button.ApplyToggleVisuals((bool)e.NewValue);
        }

        private void ApplyToggleVisuals(bool isToggled)
        {
            // The thickness (left, top, right, bottom) = (1, 1, 1, 0) draws the open-state border
            // on every side except the bottom.
            if (isToggled)
            {
                this.stackPanel.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Images/toggle_button_bkg.png")));
                this.arrowIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Images/up_icon.png"));
                this.border.BorderThickness = new Thickness(1, 1, 1, 0);
            }
            else
            {
                this.stackPanel.Background = System.Windows.Media.Brushes.Transparent;
                this.arrowIcon.Source = new BitmapImage(new Uri("pack://application:,,,/Images/down_icon.png"));
                this.border.BorderThickness = new Thickness(0);
            }
        }
        
        /// <summary>
        /// The default of false matches the closed look the markup starts with: a down arrow and no
        /// border.
        /// </summary>
        public static readonly DependencyProperty IsToggledProperty =
            DependencyProperty.Register(
            "IsToggled",
            typeof(bool),
            typeof(ToggleButton),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsToggledPropertyChanged)));

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
             DependencyProperty.Register(
             "Text",
             typeof(string),
             typeof(ToggleButton),
             new FrameworkPropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public void SwapToggleStatus()
        {
            this.IsToggled = !this.IsToggled;
        }

        private void StackPanel_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            this.SwapToggleStatus();
        }

        private void StackPanel_TouchDown_1(object sender, TouchEventArgs e)
        {
            this.SwapToggleStatus();
        }


    }


}
