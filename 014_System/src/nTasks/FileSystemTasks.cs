/*
 * File-system, download, process and shortcut tasks that the setup wizard builds from ini lines,
 * each receiving its arguments in Args as the "|"-separated parts of the value. Each Exec follows
 * the same order: SetWait resets the task, the argument count is checked, paths have environment
 * variables expanded, SetProgress marks it running, the work is done and SetDone reports success.
 * Any exception thrown along the way, including a wrong argument count, reaches Task.Execute,
 * which logs it and puts the task in the error state with its message. Each Exec also opens a Log
 * scope, so the lines it writes are indented under an enter line.
 */
using System;
using System.Collections.Generic;
//--
using System.IO;
using System.IO.Compression;
//--
using System.Diagnostics;
using System.Net;
//--
using System.Security.Principal;
using System.Security.Cryptography;

//-
namespace nTasks
{
	public class CopyFilesTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				if (Args.Length != 3)
					throw new System.Exception("Require 3 args");
				//---------
				var iDir = Environment.ExpandEnvironmentVariables(Args[0]);
				// The search pattern for Directory.GetFiles (such as "*.dll") is not expanded, and
				// only files directly in iDir are matched.
				var finds = Args[1];
				var oDir = Environment.ExpandEnvironmentVariables(Args[2]);
				// Always true here, so an existing target file is deleted first; without that,
				// File.Copy without its overwrite flag would throw.
				var overwrite = true;
				//---------
				SetProgress();
				//---------
				SetProgress("Make files list");
				// If iDir does not exist, GetFiles throws and the task ends in error before the
				// target folder is made.
				var files = Directory.GetFiles(iDir, finds);
				if (! Directory.Exists(oDir))
				{
					Message = "Create target directory";
					Directory.CreateDirectory(oDir);
				}
				//---------
				foreach (var oFile in files)
				{
					SetProgress(string.Format("Copy \"{0}\"", Path.GetFileName(oFile)));
					// The target keeps the source's file name inside oDir.
					var iFile = Path.Combine(oDir, Path.GetFileName(oFile));
					if (overwrite && File.Exists(iFile)) File.Delete(iFile);
					File.Copy(oFile, iFile);
				}
				SetDone();
			}
		}
	}

	public class CreateDirectoryTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				if (Args.Length != 1)
					throw new System.Exception("Require 1 args");
				//---------
				SetProgress();
				//---------
				var dir = Environment.ExpandEnvironmentVariables(Args[0]);
				//---------
				if (!Directory.Exists(dir))
				{
					Message = "Create";
					Directory.CreateDirectory(dir);
				}
				else
				{
					Message = "Exists";
				}
				SetDone();
			}
		}
	}

	public class DeleteTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				if (Args.Length < 1)
					throw new System.Exception("Require 1|2 args");
				//---------
				SetProgress();
				//---------
				var name = Environment.ExpandEnvironmentVariables(Args[0]);
				// With one argument the pattern is empty and Args[0] itself is deleted; with a
				// pattern, matching files inside it are.
				var finds = (Args.Length == 1) ? string.Empty : Args[1];
				//---------
				if (string.IsNullOrEmpty(finds))
				{
					if (Directory.Exists(name))
					{
						Message = "Delete folder";
						System.Log.Verbose(Message);
						// The true flag deletes the folder's contents as well.
						Directory.Delete(name, true);
					}
					else
						if (File.Exists(name))
						{
							Message = "Delete file";
							System.Log.Verbose(Message);
							File.Delete(name);
						}
						else
						{
							// A missing path is not an error; the message is reset by SetDone
							// below.
							Message = "Not found";
							System.Log.Verbose(Message);
						}
				}
				else
				{
					// Only matching files directly in the folder are removed and the folder itself
					// stays; a missing folder ends the task as done.
					if (Directory.Exists(name))
					{
						var files = Directory.GetFiles(name, finds);
						foreach (var file in files)
						{
							SetProgress(string.Format("Delete \"{0}\"", Path.GetFileName(file)));
							File.Delete(file);
						}
					}
				}
				SetDone();
			}
		}
	}

	public class DownloadTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				if (Args.Length != 3)
					throw new System.Exception("Require 3 args");
				//---------
				var file = Environment.ExpandEnvironmentVariables(Args[0]);
				var fSize = Args[1].As<Int64>(0);
				var fUri = Environment.ExpandEnvironmentVariables(Args[2]);
				//---------
				SetProgress();
				//---------
				SetProgress("Check local file");
				//---------
				Int64 sizeOld = 0;
				var dir = Path.GetDirectoryName(file);
				//-
				if (File.Exists(file))
				{
					FileInfo finfo = new FileInfo(file);
					sizeOld = finfo.Length;
				}
				//-
				if (! Directory.Exists(dir)) Directory.CreateDirectory(dir);
				//------------------------------------------------
				if (sizeOld != fSize) DownloadFile(fUri, file, fSize);
				//-----
				SetDone();
			}
		}

		private void DownloadFile(string url, string oFileName, Int64 size)
		{
			SetProgress("Connecting...");
			var uri = new Uri(url);
			//--
			HttpWebRequest request = (System.Net.HttpWebRequest)WebRequest.Create(uri);
			// This first request only learns ContentLength, which must equal the expected size or
			// the task fails below.
			HttpWebResponse response = (HttpWebResponse)request.GetResponse();
			response.Close();
			Int64 sizeAll = response.ContentLength;
			Int64 sizeCur = 0;
			//----
			if (size != sizeAll) throw new Exception("Server file size mismatch");
			//----
			SetProgress("Downloading...");
			//--
			using (var client = new WebClient())
			{
				using (var iStream = client.OpenRead(uri))
				{
					using (Stream oStream = new FileStream(oFileName, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						int readSize = 0;
						byte[] buffer = new byte[sizeAll];
						//-
						while ((readSize = iStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							oStream.Write(buffer, 0, readSize);
							sizeCur += readSize;
							//--
							Progress = Task.Percents(sizeAll, sizeCur);
							Message = string.Format("Download {0:##0.00}%", Progress);
						}
						//--
						oStream.Close();
					}
					//--
					iStream.Close();
				}
			}
		}
	}

	public class ExecuteTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				if (Args.Length < 1)
					throw new System.Exception("Require 1+ args");
				//---------
				SetProgress();
				//---------
				var prog = Environment.ExpandEnvironmentVariables(Args[0]);
				// Every argument after the program is passed on with environment variables
				// expanded.
				var args = new string[Args.Length - 1];
				for (int i = 0; i < args.Length; i++)
				{
					args[i] = Environment.ExpandEnvironmentVariables(Args[i + 1]);
				}
				//-
				var ec = Exec(prog, args);
				//-
				switch (ec)
				{
					case 0:
						SetDone();
						break;

					// standard success
					case 1641:
						SetDone();
						Message = "Success (Reboot initiated)";
						break;
					case 3010:
						SetDone();
						Message = "Success (Reboot required)";
						break;
					//-
					default:
						// Any other exit code, including negative ones, sets the error state
						// without throwing.
						SetError(string.Format("Unknown (ExitCode={0})", ec));
						break;
				}
			}
		}

		private static int Exec(string exeFile, string[] cmdArgs)
		{
			using (var log = new System.Log())
			{
				int rc = 0;
				System.Log.Debug("File = [{0}]", exeFile);
				string arguments = string.Empty;
				foreach (var argum in cmdArgs)
				{
					// Quotes each argument by Windows command-line rules: backslashes before a
					// quote are doubled and the quote is escaped, and trailing backslashes are
					// doubled so they don't escape the closing quote, e.g. C:\dir\ becomes
					// "C:\dir\\".
					var escaped = System.Text.RegularExpressions.Regex.Replace(argum ?? string.Empty, @"(\\*)""", @"$1$1\""");
					escaped = System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)$", "$1$1");
					var argu = '\"' + escaped + '\"';
					if (!string.IsNullOrEmpty(arguments)) argu = ' ' + argu;
					arguments += argu;
				}
				System.Log.Debug("Args = [{0}]", arguments);
				//------
				ProcessStartInfo startInfo = new ProcessStartInfo(exeFile, arguments);
				startInfo.UseShellExecute = false;
				// The program runs in its own folder, and WaitForExit below blocks without a
				// timeout.
				startInfo.WorkingDirectory = Path.GetDirectoryName(exeFile);
				//-
				var process = new Process();
				process.EnableRaisingEvents = true;
				process.StartInfo = startInfo;
				process.Start();
				process.WaitForExit();
				rc = process.ExitCode;
				//-
				return System.Log.Result(rc);
			}
		}
	}

	public class ExtractTask : Task
	{
		/// <summary>
		/// Shared between Exec and the ShowProgress callback, which adds to sizeCur while entries
		/// are written.
		/// </summary>
		private Int64 sizeAll = 0;
		private Int64 sizeCur = 0;

		protected override void Exec()
		{
			using (var log = new System.Log(String.Format(@"[ExtractTask.Exec] ""{0}""", Title)))
			{
				//---------
				SetWait();
				if (Args.Length != 3)
					throw new System.Exception("Require 3 args");
				//---------
				var iZipFile = Environment.ExpandEnvironmentVariables(Args[0]);
				var iZipPath = Args[1];
				var oTargetDir = Environment.ExpandEnvironmentVariables(Args[2]);
				//---------
				ZipStorer.WriteAction = null;
				sizeAll = 0;
				sizeCur = 0;
				SetProgress("Open storage");
				//-----
				using (var storer = ZipStorer.Open(iZipFile, FileAccess.Read))
				{
					var extrs = new List<ZipStorer.ZipFileEntry>();

					var dir = storer.ReadCentralDir();
					sizeAll = 0;
					foreach (var file in dir)
					{
						var name = file.FilenameInZip.ToLower();
						// The prefix match ignores case ("bin/" matches "Bin/app.exe"); names
						// ending in "/" are folder entries and are skipped.
						if (name.StartsWith(iZipPath.ToLower()) && !name.EndsWith("/"))
						{
							// The FileSize of the chosen entries is the total that Percents
							// divides by.
							sizeAll += (Int64)file.FileSize;
							extrs.Add(file);
						}
					}
					//-----
					ZipStorer.WriteAction = ShowProgress;
					sizeCur = 0;
					State = TaskState.Run;
					DoProgress(sizeAll, sizeCur);
					foreach (var item in extrs)
					{
						var oFile = item.FilenameInZip;
						// The entry keeps its whole zip path, prefix included, under the target
						// folder.
						oFile = ResolveEntryPath(oTargetDir, oFile);
						//--
						if (File.Exists(oFile))
						{
							File.Delete(oFile);
						}
						//----
						storer.ExtractFile(item, oFile);
					}
					DoProgress(sizeAll, sizeCur);
				}
				//-------
				SetDone();
			}
		}

		private void ShowProgress(int value)
		{
			sizeCur += value;
			DoProgress(sizeAll, sizeCur);
		}

		/// <summary>
		/// GetFullPath collapses ".." so an entry such as "../x.dll" resolves outside root and
		/// throws; the separator added to the prefix keeps "C:\out2" from passing for root
		/// "C:\out". An empty baseDir means the current folder.
		/// </summary>
		private static string ResolveEntryPath(string baseDir, string entryName)
		{
			var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
			var full = Path.GetFullPath(Path.Combine(root, entryName));
			var prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				throw new System.Exception(string.Format("Entry \"{0}\" is outside the target directory", entryName));
			return full;
		}

		private void DoProgress(Int64 allSize, Int64 curSize)
		{
			// Progress comes from the two fields, so 0 of a total of 0 gives 0 through Percents.
			Progress = Task.Percents(sizeAll, sizeCur);
			Message = string.Format("Writing {0:##0.00}%", Progress);
		}
	}

	public class ShortcutTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log())
			{
				//---------
				SetWait();
				// Six arguments are required; any beyond them are ignored.
				if (Args.Length < 6)
					throw new System.Exception("Require 6 args");
				//---------
				var iDir = Environment.ExpandEnvironmentVariables(Args[0]);
				var oName = Environment.ExpandEnvironmentVariables(Args[1]);
				var oPath = Environment.ExpandEnvironmentVariables(Args[2]);
				var wDir = Environment.ExpandEnvironmentVariables(Args[3]);
				var ico = Environment.ExpandEnvironmentVariables(Args[4]);
				// A negative icon index leaves the IconIndex line out of the shortcut.
				var iIco = Args[5].As<int>(0);
				//---------
				SetProgress("Create Shortcut");
				//---------
				ShortcutMake(iDir, oName, oPath, wDir, ico, iIco, true);
				//---------
				SetDone();
			}
		}

		/// link > url
		private static void ShortcutMake(string oDir, string linkName, string exeFile, string workDir, string icoFile, int icoIndex, bool overwrite)
		{
			using (var log = new System.Log())
			{
				//-
				var fullPath = Path.Combine(oDir, linkName + ".url");
				if (overwrite && File.Exists(fullPath)) File.Delete(fullPath);
				//-
				using (StreamWriter w = new StreamWriter(fullPath))
				{
					w.WriteLine("[InternetShortcut]");
					w.WriteLine("URL=file:///" + exeFile);
					// Empty working directory or icon values leave their lines out.
					if (!string.IsNullOrEmpty(workDir))
					{
						w.WriteLine("WorkingDirectory=" + workDir);
					}
					if (!string.IsNullOrEmpty(icoFile))
					{
						w.WriteLine("IconFile=" + icoFile);
					}
					if (icoIndex >= 0)
					{
						w.WriteLine("IconIndex=" + icoIndex);
					}
				}
			}
		}
	}
}
