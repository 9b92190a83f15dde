/*
 * Shows one topic as a tile with an editable title, filled from an InformationEntity placed in
 * DataContext and renamed in the store through StorageContext. Setting DataContext runs
 * UpdateView, which copies the entity id and display name. Typing sets a changed flag, and the
 * next leave or lost-focus event sends a single Rename and clears it. Pointer enter and leave
 * events switch the grid background between the tile image and transparent, while ChangeFocus
 * shows or hides the inner tile image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Views.ProjectViews
{
	/// <summary>
	/// Interaction logic for topicOverviewView.xaml
	/// </summary>
	public partial class TopicOverviewView : InformationEntityViewBase
	{
		private bool m_initialized = false;
		private InformationEntity m_informationEntity = new InformationEntity();
		/// <summary>
		/// Set by each text edit and cleared after Rename, so leave events with no new edits don't
		/// touch the store.
		/// </summary>
		private bool m_changed = false;
		private System.Uri m_backgroundUri = new System.Uri("pack://application:,,,/UControls;component/Images/defaultTile.png");
		private BitmapImage m_backgroundImage = new BitmapImage();
		private ImageBrush m_backgroundBrush;
		/// <summary>
		/// Defaults to "New Topic". The text box binds to it, and rtb_TextChanged copies typed text
		/// back.
		/// </summary>
		public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TopicOverviewView), new PropertyMetadata("New Topic"));

		/// <summary>
		/// Without a ContextProcessor, no Loaded or DataContextChanged handler is attached, so the
		/// tile neither loads an entity by itself nor builds its background brush.
		/// </summary>
		public TopicOverviewView()
		{
			this.InitializeComponent();
		}  //TopicOverviewView()

		public TopicOverviewView(ContextProcessor context)
			: base(context)
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(ProjectTitleOverviewView_Loaded);
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(ProjectTitleOverviewView_DataContextChanged);
			ViewName = "Overview";
		}  //TopicOverviewView()



		private void ProjectTitleOverviewView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateView();

		} //ProjectTitleOverviewView_DataContextChanged()


		private void ProjectTitleOverviewView_Loaded(object sender, RoutedEventArgs e)
		{
			// Clears the grid background and focuses the text box, then builds m_backgroundBrush.
			// Until this runs the brush is null, so an early enter event leaves the grid with no
			// background.
			RemoveBackground();
			rtb.Focus();


			m_backgroundImage = new BitmapImage();
			m_backgroundImage.BeginInit();
			m_backgroundImage.UriSource = m_backgroundUri;
			m_backgroundImage.EndInit();
			m_backgroundBrush = new ImageBrush(m_backgroundImage);

		} //ProjectTitleOverviewView_Loaded()

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}  //Text

		public override void UpdateView()
		{
			// Compares the exact runtime type, so a subclass of InformationEntity in DataContext
			// is ignored.
			if (DataContext != null && DataContext.GetType() == typeof(InformationEntity))
			{  //update the view

				m_informationEntity = DataContext as InformationEntity;
				this.InformationEntityId = m_informationEntity.InformationEntityId;
				Text = m_informationEntity.DisplayName;

				m_initialized = true;
			}

		}//UpdateView()

		/// <summary>
		/// Turning focus on shows the tile image and gives the text box a white background and
		/// keyboard focus. Turning it off hides the image and saves any pending rename.
		/// </summary>
		public override void ChangeFocus(bool focus)
		{
			if (focus)
			{  //then display different things on the entity.
				brushBkg.Opacity = 1;
				rtb.Background = Brushes.White;
				rtb.Foreground = Brushes.Black;
				rtb.Focus();
			}
			else
			{//then go back to regular display
				brushBkg.Opacity = 0;
				rtb.Background = Brushes.Transparent;
				rtb.Foreground = Brushes.Black;
				RemoveBackgroundAndUpdateEntity();
			}


		} //ChangeFocus()


		private void rtb_TextChanged(object sender, TextChangedEventArgs e)
		{
			Text = rtb.Text;
			m_informationEntity.DisplayName = rtb.Text;
			m_changed = true;
		} //rtb_TextChanged()


		private void self_TouchLeave(object sender, TouchEventArgs e)
		{
			RemoveBackgroundAndUpdateEntity();
		} //self_TouchLeave()

		/// <summary>
		/// m_changed is cleared after Rename returns, whatever it reports, so a rejected name is
		/// not sent again by later events.
		/// </summary>
		private void RemoveBackgroundAndUpdateEntity()
		{
			this.RemoveBackground();
			if (m_changed)
			{
				bool result = this.StorageContext.Rename(this.InformationEntityId, Text);
				m_changed = false;
			}
		} //RemoveBackgroundAndUpdateEntity()

		private void RemoveBackground()
		{ //make the background lighter
			gridContainer.Background = Brushes.Transparent;
		}  //RemoveBackground()

		private void AddBackround()
		{
			gridContainer.Background = m_backgroundBrush;
		} //AddBackround()

		private void self_StylusLeave(object sender, StylusEventArgs e)
		{
			RemoveBackgroundAndUpdateEntity();
		} //self_StylusLeave()

		private void self_MouseLeave(object sender, MouseEventArgs e)
		{
			RemoveBackgroundAndUpdateEntity();
		} //self_MouseLeave()



		private void rtb_LostFocus(object sender, RoutedEventArgs e)
		{
			RemoveBackgroundAndUpdateEntity();
		} //rtb_LostFocus()

		private void self_MouseEnter(object sender, MouseEventArgs e)
		{
			AddBackround();
		} //self_MouseEnter()

		private void self_StylusEnter(object sender, StylusEventArgs e)
		{
			AddBackround();
		} //self_StylusEnter()

		private void self_TouchEnter(object sender, TouchEventArgs e)
		{
			AddBackround();
		} //self_TouchEnter()


	}//topicOverviewView
}//DaldaLor.ContextPlatform.Universe.Views.ProjectViews
