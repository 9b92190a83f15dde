/*
 * A labelled menu button whose ButtonDisplayName dependency property feeds a TextBlock through an
 * element-name binding, so setting it in XAML or code updates the label.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for MenuButton.xaml
    /// </summary>
    public partial class MenuButton : UserControl {
        public MenuButton() {
            InitializeComponent();
        }

        public string ButtonDisplayName {
            get { return (string)GetValue(ButtonDisplayNameProperty); }
            set { SetValue(ButtonDisplayNameProperty, value); }
        }
        /// <summary>
        /// Until a value is set, the label reads the default text Button Name.
        /// </summary>
        public static readonly DependencyProperty ButtonDisplayNameProperty =
            DependencyProperty.Register("ButtonDisplayName", typeof(string), typeof(MenuButton), 
            new FrameworkPropertyMetadata("Button Name"));
    }
}
