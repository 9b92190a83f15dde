/*
 * Replaces text in one file in place; the path and the replacement have environment variables
 * expanded, while the search text is used literally.
 */
using System;

// IO
using System.IO;
//-

namespace nTasks
{
	public class TextReplaceTask : Task
	{
		protected override void Exec()
		{
			using (var log = new System.Log(string.Format(@"[TextReplaceTask.Exec] ""{0}""", Title)))
			{
				//---------
				State = TaskState.Init;
				Message = "Open storage";
				//-----
				State = TaskState.Run;
				Progress = 0;
				Message = "Change config";
				if (Args.Length != 3)
					throw new System.Exception("Require 3 args");
				//---------
				//---
				var fileName = Environment.ExpandEnvironmentVariables(Args[0]);
				var thisText = Args[1];
				var thatText = Environment.ExpandEnvironmentVariables(Args[2]);
				//---
				var content = File.ReadAllText(fileName);
				// string.Replace is ordinal and case-sensitive and changes every occurrence; the
				// file is rewritten even when nothing matched.
				content = content.Replace(thisText, thatText);
				File.WriteAllText(fileName, content);
				//-----
				Progress = 100;
				State = TaskState.Done;
				Message = "Success";
			}
		}
	}
}
