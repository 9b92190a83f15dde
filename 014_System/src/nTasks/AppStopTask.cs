/*
 * Makes sure the processes listed in an ini section have stopped before the task finishes. The
 * section is named by the first argument, or "AppStop" when none is given. Its ".delay" property
 * sets the wait in milliseconds after killing, 1000 when missing. Every other key is a process
 * name, and its value is the name shown to the user.
 */
using System;

using System.Threading;
using System.Diagnostics;

using System.Windows;

namespace nTasks
{
	public class AppStopTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				SetProgress();
				//---------
				var secName = (Args.Length > 0) ? Args[0] : "AppStop";
				var sec = WPFree.Program.ViewModel.Model.Ini.SecOrEmpty(secName);
				//---
				var delay = sec.GetPropOrEmpty(".delay").As<int>(1000);
				//---
				foreach (var prcName in sec.PropsOrder)
				{
					if (prcName == ".delay") continue;
					//---
					var prcFull = sec.GetPropOrEmpty(prcName);
					Message = "Check " + prcFull;
					System.Log.Verbose("[{0}]=[{1}]", prcName, prcFull);
					//----------------
					var items = Process.GetProcessesByName(prcName);
					System.Log.Verbose("Count = {0}", items.Length);
					//-----
					while ((items != null) && (items.Length > 0))
					{
						// Yes kills every process with this name and waits the delay; No kills
						// nothing and only checks again, so the question repeats while the process
						// still runs; Cancel marks the task failed and returns before SetDone.
						int retry = -1;
						do
						{
							retry = 0;
							MessageBoxResult result = System.Windows.MessageBoxResult.Yes;
							result = MessageBox.Show(
								string.Format("Application [{0} ({1})]", prcFull, prcName)
								+ " must be stopped to continue.\nDo you want to Stop it?",
								string.Format("Application [{0} ({1})] is running.", prcFull, prcName),
								MessageBoxButton.YesNoCancel
							);
							switch (result)
							{
								case MessageBoxResult.Yes:
									retry = 0;
									break;
								case MessageBoxResult.No:
									retry = 1;
									break;
								default:
									SetError("Canceled by user");
									return;
							}
							//-------------------------------
							if (retry == 0)
							{
								//stop process
								items = Process.GetProcessesByName(prcName);
								foreach (var item in items)
								{
									// A failing kill is only logged; the next check decides
									// whether the user is asked again.
									try
									{
										Message = "Kill process";
										item.Kill();
									}
									catch (Exception e)
									{
										System.Log.Exception(e);
									}
								}
								//-
								Message = "Wait";
								Thread.Sleep(delay);
							}
							//--------------------------------
							items = Process.GetProcessesByName(prcName);
						} while ((items != null) && (items.Length >= 1));
					}
				}
				SetDone();
			}
		}
	}
}
