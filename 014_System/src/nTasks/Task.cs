/*
 * Base of the setup tasks. A task is made from one line of an [Action:...] ini section by FromKVP,
 * then Execute runs its Exec and turns any exception into the error state, so the loop in
 * Model.DoStart only has to look at State. State, Message and Progress are reported through
 * INotifyPropertyChanged without a dispatcher, so a task runs without WPF.
 */
using System;
using System.ComponentModel;

namespace nTasks
{
	/// <summary>
	/// The states a task passes through; a negative State is an error.
	/// </summary>
	public static class TaskState
	{
		public const int Error = -1;
		public const int Init = 0;
		public const int Run = 1;
		public const int Done = 2;
	}

	public abstract class Task : INotifyPropertyChanged
	{
		#region Member
		//--------------//
		private string _title = string.Empty;
		private int _state = TaskState.Init;
		private string _message = string.Empty;
		private double _progress;
		//--------------//
		public event PropertyChangedEventHandler PropertyChanged;
		//--------------//
		public string[] Args = new string[0];
		#endregion

		#region Property
		//--------------//
		public string Title
		{
			get { return _title; }
			set { _title = value; Changed("Title"); }
		}
		//--------------//
		public int State
		{
			get { return _state; }
			set { _state = value; Changed("State"); }
		}
		//--------------//
		public string Message
		{
			get { return _message; }
			set { _message = value; Changed("Message"); }
		}
		//--------------//
		/// <summary>
		/// Percent done, 0 to 100.
		/// </summary>
		public double Progress
		{
			get { return _progress; }
			set { _progress = value; Changed("Progress"); }
		}
		#endregion

		protected abstract void Exec();

		/// <summary>
		/// Runs Exec; an exception (missing args, IO errors) ends the task in the error state with
		/// the exception's message.
		/// </summary>
		public void Execute()
		{
			try
			{
				Exec();
			}
			catch (Exception ex)
			{
				System.Log.Exception(ex);
				SetError(ex.Message);
			}
		}

		/// <summary>
		/// Makes a task from an ini line "Name[:title]=arg|arg|...": Name picks the class NameTask
		/// in this namespace, the optional title lets a task repeat within a section and is shown
		/// instead of the key, and the value holds the arguments separated by "|". Returns null for
		/// an unknown Name.
		/// </summary>
		public static Task FromKVP(string key, string val)
		{
			var parts = key.Split2(':', false);
			var name = (parts[0].Length > 0) ? parts[0] : key;
			var type = typeof(Task).Assembly.GetType("nTasks." + name.Trim() + "Task");
			if (type == null || type.IsAbstract || !typeof(Task).IsAssignableFrom(type))
				return null;
			//---------
			var task = (Task)Activator.CreateInstance(type);
			task.Title = (parts[1].Trim().Length > 0) ? parts[1].Trim() : key;
			task.Args = string.IsNullOrEmpty(val) ? new string[0] : val.Split('|');
			return task;
		}

		public static double Percents(long all, long cur)
		{
			return (all > 0) ? (cur * 100.0 / all) : 0;
		}

		#region State helpers
		public void SetWait()
		{
			State = TaskState.Init;
			Progress = 0;
			Message = "Wait";
		}

		public void SetProgress()
		{
			State = TaskState.Run;
		}

		public void SetProgress(string message)
		{
			State = TaskState.Run;
			Message = message;
		}

		public void SetDone()
		{
			State = TaskState.Done;
			Progress = 100;
			Message = "Success";
		}

		public void SetError(string message)
		{
			State = TaskState.Error;
			Message = message;
		}
		#endregion

		protected void Changed(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
