/*
 * Shows one task as a tile with a checkbox and an editable title, filled from an InformationEntity
 * placed in DataContext and written back through StorageContext. Setting DataContext runs
 * UpdateView, which copies the entity id and display name and looks for the IsDone triple. Typing
 * in the text box marks the tile as changed, and any leave or lost-focus event then sends one
 * Rename and clears the flag. Ticking the checkbox writes its state into the held IsDone triple,
 * and pointer enter and leave events swap the grid background.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DaldaLor.ContextPlatform.ContextProcessorService;
using Meanings = DaldaLor.ContextPlatform.Ontology.Constants.Meanings;

namespace DaldaLor.ContextPlatform.Universe.Views.ProjectViews
{
	/// <summary>
	/// Interaction logic for TaskOverviewView.xaml
	/// </summary>
	public partial class TaskOverviewView : InformationEntityViewBase
	{
		private bool m_initialized = false;
		private InformationEntity m_informationEntity = new InformationEntity();
		/// <summary>
		/// Set by every text edit and cleared after the next Rename, so repeated leave and focus
		/// events with no new edits make no store call.
		/// </summary>
		private bool m_changed = false;
		/// <summary>
		/// Replaced by the entity's IsDone triple when UpdateView or UpdateView2 finds one.
		/// UpdateIsDoneStatus writes only when this triple's Object is not null.
		/// </summary>
		private StorageTriple m_isDone = new StorageTriple();
		private System.Uri m_backgroundUri = new System.Uri("pack://application:,,,/UControls;component/Images/defaultTile.png");
		private BitmapImage m_backgroundImage = new BitmapImage();
		/// <summary>
		/// Null until the Loaded handler builds it, so an enter event before Loaded sets the grid
		/// background to null and nothing is drawn.
		/// </summary>
		private ImageBrush m_backgroundBrush;
		/// <summary>
		/// Defaults to "New Task". The XAML binds the text box to this property, and
		/// rtb_TextChanged copies the typed text back into it.
		/// </summary>
		public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TaskOverviewView), new PropertyMetadata("New Task"));
		public static DependencyProperty IsDoneProperty = DependencyProperty.Register("IsDone", typeof(bool), typeof(TaskOverviewView), new PropertyMetadata(false));

		/// <summary>
		/// Only the lost-focus save is attached here: DataContext changes do not call UpdateView
		/// and the background brush is never built.
		/// </summary>
		public TaskOverviewView()
		{
			this.InitializeComponent();
			this.LostFocus += new RoutedEventHandler(TaskOverviewView_LostFocus);
		}  //TaskOverviewView()

		public TaskOverviewView(ContextProcessor context)
			: base(context)
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(ProjectTitleOverviewView_Loaded);
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(ProjectTitleOverviewView_DataContextChanged);
			ViewName = "Overview";
			this.LostFocus += new RoutedEventHandler(TaskOverviewView_LostFocus);
			// The XAML already wires rtb_LostFocus, so it runs twice per focus loss. The first
			// call clears m_changed, so the second only clears the background.
			rtb.LostFocus += new RoutedEventHandler(rtb_LostFocus);
		}  //TaskOverviewView()



		private void ProjectTitleOverviewView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateView();

		} //ProjectTitleOverviewView_DataContextChanged()


		private void ProjectTitleOverviewView_Loaded(object sender, RoutedEventArgs e)
		{
			// Clears the grid background and gives the text box keyboard focus so a new tile can
			// be typed into at once. It then decodes the tile image into m_backgroundBrush for
			// later enter events.
			RemoveBackground();
			rtb.Focus();


			m_backgroundImage = new BitmapImage();
			m_backgroundImage.BeginInit();
			m_backgroundImage.UriSource = m_backgroundUri;
			m_backgroundImage.EndInit();
			m_backgroundBrush = new ImageBrush(m_backgroundImage);

		} //ProjectTitleOverviewView_Loaded()

		public bool IsDone
		{
			get { return (bool)GetValue(IsDoneProperty); }
			set { SetValue(IsDoneProperty, value); }
		}  //IsDone()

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

				if (m_informationEntity.Triples != null)
				{

						StorageTriple triple = new StorageTriple();
						if (m_informationEntity.Triples.Count > 0)
						{ //the status is one of the entity's triples

							// Matches triples whose predicate is an entity node whose text, with
							// trailing spaces trimmed, equals Meanings.Tasks.IsDone; the first
							// match becomes m_isDone.
							var triplesList = m_informationEntity.Triples.Where(f => f.Predicate.NodeType == TripleNodeType.Entity && f.Predicate.TextValue.TrimEnd(' ') == Meanings.Tasks.IsDone).ToList();
							if (triplesList.Count > 0)
							{
								m_isDone = triplesList.First();
								if (m_isDone.Object.NodeType == TripleNodeType.TextLiteral)
								{
									string status = m_isDone.Object.TextValue.TrimEnd(' ');
									bool result = false;
									// A status other than "true" or "false" in any letter case
									// leaves the checkbox as it was.
									if (bool.TryParse(status, out result))
									{
										checkBox.IsChecked = result;
									}

								}
							}
							

						}
					
					

				}//if()

				m_initialized = true;
			}

		}//UpdateView()

		/// <summary>
		/// Works like UpdateView, except that when the entity's triple collection is empty it first
		/// asks StorageContext.GetTriples for them. It replaces the collection only if that call
		/// returns true.
		/// </summary>
		public void UpdateView2()
		{
			if (DataContext != null && DataContext.GetType() == typeof(InformationEntity))
			{  //update the view

				m_informationEntity = DataContext as InformationEntity;
				this.InformationEntityId = m_informationEntity.InformationEntityId;
				Text = m_informationEntity.DisplayName;

				if (m_informationEntity.Triples != null)
				{


					StorageTriple triple = new StorageTriple();
					if (m_informationEntity.Triples.Count == 0)
					{ //in this case there are no other triples and we also need to fill in the status
						System.Collections.ObjectModel.ObservableCollection<StorageTriple> triples = new System.Collections.ObjectModel.ObservableCollection<StorageTriple>();
						if (this.StorageContext.GetTriples(m_informationEntity.InformationEntityId, out triples)) m_informationEntity.Triples = triples;
					}

						var triplesList = m_informationEntity.Triples.Where(f => f.Predicate.NodeType == TripleNodeType.Entity && f.Predicate.TextValue.TrimEnd(' ') == Meanings.Tasks.IsDone).ToList();
						if (triplesList.Count > 0)
						{
							m_isDone = triplesList.First();
							if (m_isDone.Object.NodeType == TripleNodeType.TextLiteral)
							{
								string status = m_isDone.Object.TextValue.TrimEnd(' ');
								bool result = false;
								if (bool.TryParse(status, out result))
								{
									checkBox.IsChecked = result;
								}

							}
						}




				}//if()

				m_initialized = true;
			}

		}//UpdateView2()
		/// <summary>
		/// Handles Checked and Unchecked. If no IsDone triple is held, it reloads from DataContext through
		/// UpdateView and tries the write once more; if that also fails, nothing is stored.
		/// </summary>
		private void checkBox_Checked_1(object sender, RoutedEventArgs e)
		{ 
			if (UpdateIsDoneStatus())
			{ //do nothing, we just updated the status.
			}
			else
			{//if the above didn't work then reset the display to whatever is in the store
				UpdateView();
				UpdateIsDoneStatus();
			}
		} //checkBox_Checked_1()

		private bool UpdateIsDoneStatus()
		{
			bool result = false;
			// the IsDone triple as the service stores it: a task published since the start holds the ids the client made
			System.Collections.ObjectModel.ObservableCollection<StorageTriple> triples;
			if (this.StorageContext.GetTriples(this.InformationEntityId, out triples) && triples != null)
			{
				m_isDone = triples.Where(f => f.Predicate.NodeType == TripleNodeType.Entity && f.Predicate.TextValue.TrimEnd(' ') == Meanings.Tasks.IsDone).FirstOrDefault() ?? m_isDone;
			}
			if (m_isDone.Object != null)
			{
				// IsChecked is a nullable bool, so a ticked box is stored as "True", the text
				// UpdateView later reads back with bool.TryParse.
				m_isDone.Object.TextValue = checkBox.IsChecked.ToString();
				this.StorageContext.UpdateTriple(m_isDone);
				result = true;
			}
			return result;
		} //UpdateIsDoneStatus()

		/// <summary>
		/// Turning focus on shows the tile image at full opacity and gives the text box a white
		/// background and keyboard focus. Turning it off hides the image again and saves any
		/// pending title edit.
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


		/// <summary>
		/// Runs on every keystroke but only updates memory; the store is written later, when the
		/// tile loses focus or the pointer leaves.
		/// </summary>
		private void rtb_TextChanged(object sender, TextChangedEventArgs e)
		{
			Text = rtb.Text;
			m_informationEntity.DisplayName = rtb.Text;
			m_changed = true;
		} //rtb_TextChanged()

		private void TaskOverviewView_LostFocus(object sender, RoutedEventArgs e)
		{//update the entity
			RemoveBackgroundAndUpdateEntity();
		} //TaskOverviewView_LostFocus()

		private void self_TouchLeave(object sender, TouchEventArgs e)
		{
			RemoveBackgroundAndUpdateEntity();
		} //self_TouchLeave()

		/// <summary>
		/// Shared by every leave and lost-focus handler and by ChangeFocus(false). m_changed is
		/// cleared after Rename returns, whatever it reports, so a rejected name is not sent again
		/// by later events.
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

		/// <summary>
		/// Clears only the grid's own background; brushBkg on the inner Border is set separately by
		/// ChangeFocus.
		/// </summary>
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
	}//TaskOverviewView
}//DaldaLor.ContextPlatform.Universe.Views.ProjectViews
