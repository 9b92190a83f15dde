/*
 * Shows an image with a count in its lower-right corner. The XAML binds both to the two dependency
 * properties declared here, so setting either property updates the display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DaldaLor.ContextPlatform.Universe.Views.ProjectViews
{
	/// <summary>
	/// Interaction logic for LockScreenIcon.xaml
	/// </summary>
	public partial class LockScreenIcon : UserControl
	{
		/// <summary>
		/// The count is registered as a string, so callers format it themselves. It defaults to
		/// empty, which leaves the corner blank until it is set.
		/// </summary>
		public static DependencyProperty ThingsCountProperty = DependencyProperty.Register("ThingsCount",typeof(string), typeof(LockScreenIcon), new PropertyMetadata(""));
		public static DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(LockScreenIcon), new PropertyMetadata());
		public LockScreenIcon()
		{
			this.InitializeComponent();
		}//LockScreenIcon()

		public string ThingsCount
		{
			get
			{
				return (string)GetValue(ThingsCountProperty);
			} //get
			set
			{
				SetValue(ThingsCountProperty, value);
			}//set
		}  //ThingsCount()

		public ImageSource Icon
		{
			get
			{
				return (ImageSource)GetValue(IconProperty);
			}//get
			set
			{
				SetValue(IconProperty, value);
			}//set
		}   //Icon()
	}//LockScreenIcon
}//NameSpace()
