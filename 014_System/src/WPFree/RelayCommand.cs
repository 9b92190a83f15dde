/*
 * An ICommand that forwards Execute to the action given at construction and CanExecute to the
 * optional predicate, answering true when there is none; Data is a bindable value carried with the
 * command.
 */
using System;

using System.Windows;
using System.Windows.Input;

namespace WPFree
{
	public class RelayCommand<T> : BasePropertyChanged, ICommand
	{
		//--------------//
		private readonly Action<object> _execute;
		private readonly Predicate<object> _canExecute;
		private T _data;
		//--------------//
		public T Data
		{
			get { return _data; }
			set { SetProperty(value, ref _data, "Data"); }
		}
		//--------------//
		public RelayCommand(Action<object> execute)
			: this(execute, null)
		{
		}

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			if (execute == null) { throw new ArgumentNullException("execute"); }
			_execute = execute;
			_canExecute = canExecute;
		}

		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object parameter)
		{
			return _canExecute == null ? true : _canExecute(parameter);
		}

		/// <summary>
		/// Handlers are attached to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute
		/// on its own input and focus changes; this class never raises the event itself.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			_execute(parameter);
		}
	}

	public class RelayCommand : RelayCommand<object>
	{
		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
			: base(execute, canExecute)
		{
		}
	}
}
