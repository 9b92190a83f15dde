/*
 * Runs a wizard-style window that shows one page at a time from an ordered Pages list. Navigate
 * does all page switching: it first offers the target id to the NavigateActions handlers, then
 * finds the page with that id and runs the old page's OnExit. It then makes the new page active,
 * restyles the window's GroupBox named "Content", and runs the new page's OnEnter. Each Page owns
 * Exit, Next and Back buttons whose commands call Navigate with a fixed id. SetWindow must come
 * first, because the GroupBox is looked up inside Window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPFree
{
	public class PagedViewModel<T>
		:
		BasePropertyChanged,
		IViewModel
			where T : BasePropertyChanged
	{
		#region Member
		//--------------//
		public Window Window;
		//--------------//
		private T _model;
		//--------------//
		private ObservableCollection<Page<T>> _pages = new ObservableCollection<Page<T>>();
		private Page<T> _page;
		//--------------//
		public Dictionary<string, Func<string, PagedViewModel<T>, bool>> NavigateActions = new Dictionary<string, Func<string, PagedViewModel<T>, bool>>();
		#endregion

		#region Property
		//--------------//
		public T Model
		{
			get { return _model; }
			set { SetProperty(value, ref _model, "Model"); }
		}
		//--------------//
		public Page<T> ActivePage
		{
			get { return _page; }
			set
			{
				if (_page != value)
				{
					_page = value;
					Changed("ActivePage");
				}
			}
		}
		//--------------//
		public ObservableCollection<Page<T>> Pages
		{
			get { return _pages; }
			set
			{
				if (_pages != value)
				{
					_pages = value;
					Changed("Pages");
				}
			}
		}
		#endregion

		//Constructor
		public PagedViewModel(T model)
		{
			_model = model;
			// Registers the id that every page's Exit button sends, so Cancel closes the window
			// instead of switching pages.
			NavigateActions.Add("Window.Close()", NavigateWindowClose);
		}

		/// <summary>
		/// If a page was already made active, it is navigated to again, so the "Content" GroupBox,
		/// which can only be found once Window is set, gets that page's style and its OnEnter runs.
		/// </summary>
		public void SetWindow(Window window)
		{
			Window = window;
			Window.DataContext = this;
			if (ActivePage != null)
			{
				Navigate(ActivePage.Id);
			}
		}

		/// <summary>
		/// A null or empty id means one step back from the active page, so ActivePage must already
		/// be set; any other id is an exact, case-sensitive match on Page.Id. Example: with Pages
		/// [a, b, c] and b active, Navigate("") reads id "b", finds index 1, lowers it to 0 and
		/// activates a; with a active the index falls to -1 and only the "Not found" warning is
		/// logged.
		/// </summary>
		public void Navigate(string id)
		{
			System.Log.Debug("Navigate to [{0}]", id);
			var isNext = string.IsNullOrEmpty(id);
			if (isNext) id = ActivePage.Id;

			if (NavigateActions.ContainsKey(id) && !NavigateActions[id](id, this))
			{
				return;
			}
			//-------
			int index = -1;
			// The first match wins, so a later page with a duplicate Id is never reached.
			for (int i = 0; i < Pages.Count; i++)
			{
				var item = Pages[i];
				if (item.Id == id)
				{
					index = i;
					break;
				}
			}
			//-
			if (isNext) index--;
			//-
			if (index >= 0)
			{
				//OnExit Current
				var _old = this.ActivePage;
				// Navigating to the page that is already active still runs its OnExit and OnEnter,
				// although the ActivePage setter raises no change.
				if (_old != null && _old.OnExit != null)
				{
					_old.OnExit(_old);
				}
				//-------------
				//Set Current
				var _new = this.Pages[index];
				this.ActivePage = _new;
				var content = App.FindByTypeAndName<GroupBox>(this.Window, "Content");
				if (content != null)
				{
					// The page Id doubles as a style resource key, so each page's layout comes
					// from a style resource named after it.
					content.SetResourceReference(FrameworkElement.StyleProperty, this.ActivePage.Id);
				}
				else
				{
					System.Log.Warning("Not found \"Content\"!");
				}
				//OnEnter Current
				if (_new != null && _new.OnEnter != null)
				{
					_new.OnEnter(_new);
				}
			}
			else
			{
				System.Log.Warning("Not found [{0}]", id);
			}
		}

		/// <summary>
		/// Returns false so Navigate stops here and never searches Pages for the "Window.Close()"
		/// id.
		/// </summary>
		public bool NavigateWindowClose(string id, PagedViewModel<T> viewModel)
		{
			if (Window != null) Window.Close();
			return false;
		}


		#region Nested: Button<TT>
		//--------------------------------------------------------------------
		public class Button<TT> : BasePropertyChanged where TT : BasePropertyChanged
		{
			#region Member
			//---
			private string _text = string.Empty;
			private string _page = string.Empty;
			private bool _isEnabled;
			//---
			public PagedViewModel<TT> ViewModel;
			#endregion
			#region Property
			//--------------//
			public string Text
			{
				get { return _text; }
				set { SetProperty(value, ref _text, "Text"); }
			}
			//--------------//
			public string Page
			{
				get { return _page; }
				set { SetProperty(value, ref _page, "Page"); }
			}
			//--------------//
			public bool IsEnabled
			{
				get { return _isEnabled; }
				set { SetProperty(value, ref _isEnabled, "IsEnabled"); }
			}
			//--------------//
			public ICommand Command { get; set; }
			#endregion
			//Constructor
			public Button(PagedViewModel<TT> viewModel, string text, string page, bool isEnabled)
			{
				this.ViewModel = viewModel;
				this.Text = text;
				this.Page = page;
				this.IsEnabled = isEnabled;
				// CanExecute mirrors IsEnabled; WPF asks again whenever CommandManager suggests a
				// requery.
				Command = new RelayCommand(
					(sender) => { Click(); },
					(sender) => { return IsEnabled; }
				);
			}
			public virtual void Click()
			{
				if (ViewModel != null) ViewModel.Navigate(Page);
			}
		}
		#endregion
		#region Nested: Page<TT>
		//--------------------------------------------------------------------
		public class Page<TT> : BasePropertyChanged where TT : BasePropertyChanged
		{
			#region Member
			//---
			private string _id = string.Empty;
			private string _title = string.Empty;
			private string _subTitle = string.Empty;
			//---
			private PagedViewModel<TT> _viewModel;
			private Button<TT> _btnExit;
			private Button<TT> _btnNext;
			private Button<TT> _btnBack;
			//---
			public Action<Page<TT>> OnEnter;
			public Action<Page<TT>> OnExit;
			//---
			#endregion
			#region Property
			//----------------------------------
			public string Id
			{
				get { return _id; }
				set { SetProperty(value, ref _id, "Id"); }
			}
			//--------------
			public string Title
			{
				get { return _title; }
				set { SetProperty(value, ref _title, "Title"); }
			}
			//--------------
			public string SubTitle
			{
				get { return _subTitle; }
				set { SetProperty(value, ref _subTitle, "SubTitle"); }
			}
			//----------------------------------
			public PagedViewModel<TT> ViewModel
			{
				get { return _viewModel; }
				set { SetProperty(value, ref _viewModel, "ViewModel"); }
			}
			//--------------
			public Button<TT> BtnExit
			{
				get { return _btnExit; }
				set { if (value != _btnExit) SetProperty(value, ref _btnExit, "BtnExit"); }
			}
			public Button<TT> BtnNext
			{
				get { return _btnNext; }
				set { if (value != _btnNext) SetProperty(value, ref _btnNext, "BtnNext"); }
			}
			public Button<TT> BtnBack
			{
				get { return _btnBack; }
				set { if (value != _btnBack) SetProperty(value, ref _btnBack, "BtnBack"); }
			}
			#endregion
			//Constructor
			public Page(PagedViewModel<TT> viewModel, string id, string title, string subTitle)
			{
				this.Id = id;
				this.Title = title;
				this.SubTitle = subTitle;
				this.ViewModel = viewModel;
				this.BtnExit = new Button<TT>(
					viewModel,
					"_Cancel",
					"Window.Close()",
					true
				);
				// Next sends the literal id "-", so its effect depends on a NavigateActions
				// handler or a page registered under "-".
				this.BtnNext = new Button<TT>(
					viewModel,
					"_Next >",
					"-",
					true
				);
				// Back sends an empty id, which Navigate treats as a step to the page before the
				// active one.
				this.BtnBack = new Button<TT>(
					viewModel,
					"< _Back",
					"",
					true
				);
			}
		}
		#endregion
	}
}
