/*
 * A tooltip body whose only content is the TooltipText dependency property, shown by a TextBlock
 * bound to it by element name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for GenericTooltip.xaml
    /// </summary>
    public partial class GenericTooltip : UserControl {

        public string TooltipText {
            get { return (string)GetValue(TooltipTextProperty); }
            set { SetValue(TooltipTextProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the default is null and the TextBlock shows nothing
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty TooltipTextProperty =
            DependencyProperty.Register("TooltipText", typeof(string), typeof(GenericTooltip));

        public GenericTooltip() {
            InitializeComponent();
        }
    }
}
