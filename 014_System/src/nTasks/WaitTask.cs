/*
 * Runs a timed wait in 100 ms steps, updating progress and message each step, then marks itself
 * done.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace nTasks
{
    public class WaitTask : Task
    {
        protected override void Exec()
        {
            Trace.WriteLine($"[WaitTask.Exec] \"{this.Title}\"");

            this.State = TaskState.Init;
            this.Message = "...";
            this.Progress = 0;

            this.State = TaskState.Run;
            this.Message = string.Empty;

            long s = 0;
            // With a limit of 250, the loop runs for s = 0, 100 and 200, which is 300 ms in total;
            // a limit of zero or less skips the loop.
            long limit = this.Args.Length > 0 ? this.Args[0].As(1000L) : 1000L;
            while (s < limit)
            {
                this.Progress = Percents(limit, s);
                this.Message = $"Waiting {s} of {limit}";
                Thread.Sleep(100);
                s += 100;
            }

            // Set explicitly because the loop only ever reports s values below the limit.
            this.Progress = 100;
            this.State = TaskState.Done;
            this.Message = "Success";
        }
    }
}
