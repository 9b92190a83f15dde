// Stands for the controls of Microsoft.Surface.Presentation.Controls (Surface 2.0 SDK): each one is the plain WPF control
// it is built on, so the Universe's windows and XAML compile and run with mouse and touch as WPF gives them.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation.Controls")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/surface/2008", "s")]

namespace Microsoft.Surface.Presentation.Controls
{
    public class SurfaceWindow : Window { }

    public class SurfaceButton : Button { }

    public class SurfaceCheckBox : CheckBox { }

    public class SurfaceTextBox : TextBox { }

    public class SurfaceSlider : Slider { }

    public class SurfaceListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SurfaceListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SurfaceListBoxItem;
        }
    }

    public class SurfaceListBoxItem : ListBoxItem { }

    public class ScatterViewItem : ContentControl { }

    /// <summary>
    /// When an element menu shows its items: on the host's touch, or always.
    /// </summary>
    public enum ElementMenuActivationMode
    {
        HostInteraction,
        AlwaysActive
    }

    /// <summary>
    /// A menu of ElementMenuItems; shown as a WPF menu whose items stand one under another.
    /// </summary>
    public class ElementMenu : Menu
    {
        public ElementMenu()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)));
        }

        public ElementMenuActivationMode ActivationMode { get; set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ElementMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ElementMenuItem;
        }
    }

    /// <summary>
    /// One item of an ElementMenu (Header, Icon, Click and nested items, as a WPF menu item has them).
    /// </summary>
    public class ElementMenuItem : MenuItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ElementMenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ElementMenuItem;
        }
    }
}
