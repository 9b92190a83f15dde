/*
 * Runs a T-SQL script file against a database. Exec needs exactly two arguments, a connection
 * string and a script path. It expands %VARIABLE% references in the connection string and in the
 * whole script text, and throws if ExecScript returns false.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Configuration;
using System.Text.RegularExpressions;

namespace nTasks
{
	public class SqlScriptTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log(string.Format(@"[SqlScriptTask.Exec] ""{0}""", Title)))
			{
				//---------
				State = TaskState.Init;
				Progress = 0;
				//---------
				State = TaskState.Run;
				Message = "Execute SQL script";
				if (Args.Length != 2)
					throw new System.Exception("Require 2 args");
				//---------
				var connection = Environment.ExpandEnvironmentVariables(Args[0]);
				var script = Environment.ExpandEnvironmentVariables(System.VFS.File.ReadAllText(Args[1]));
				//---
				if (!ExecScript(connection, script))
					throw new System.Exception("SQL script failed");
				//---------
				State = TaskState.Done;
				Message = "Success";
			}
		}

		/// <summary>
		/// Заупск скриптов на языке Transact-SQL
		/// </summary>
		/// <param name="sqlConnectionString">Строка подключения</param>
		/// <param name="sqlScript">SQL-скрипт</param>
		/// <returns>Результат выполнения операции</returns>
		public static bool ExecScript(string sqlConnectionString, string sqlScript)
		{
			// A line holding only GO, in any case and with optional spaces or tabs, separates
			// batches, since GO is a client-side separator rather than T-SQL; "CREATE TABLE t (x
			// int)\r\nGO\r\nINSERT ..." yields two batches.
			Regex regex = new Regex(@"^[ \t]*GO[ \t]*\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			string[] lines = regex.Split(sqlScript);
			//----
			//---- SQL Server's provider, or the one the wizard's config names (appSettings SqlScriptProvider)
			using (DbConnection connection =
				DbProviderFactories.GetFactory(ConfigurationManager.AppSettings["SqlScriptProvider"] ?? "System.Data.SqlClient").CreateConnection())
			{
				connection.ConnectionString = sqlConnectionString;
				// Opening sits outside the try, so a failed connection surfaces as an exception
				// rather than as false.
				connection.Open();
				try
				{
					using (DbCommand command = connection.CreateCommand())
					{
						command.Connection = connection;
						foreach (string line in lines)
						{
							// Only zero-length pieces are skipped; batches run in order on one
							// command, and the first failing batch ends the loop with earlier
							// batches already applied.
							if (line.Length > 0)
							{
								command.CommandText = line;
								command.CommandType = CommandType.Text;
								command.ExecuteNonQuery();
							}
						}
					}
					return true;
				}
				catch (Exception exc)
				{
					System.Log.Exception(exc);
					return false;
				}
			}
		}
	}
}
