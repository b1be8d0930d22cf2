using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// One task of the program's start, shown by its text on the splash screen.
    /// </summary>
    public class StartupHelper
    {
        public Action StartAction { get; set; }

        public string Text { get; set; }

        public StartupTask TaskType { get; set; }

        /// <summary>
        /// Runs the tasks in their order on the calling thread, each after <paramref name="showText"/> has shown
        /// its text. After a <see cref="StartupTask.WebRequestTask"/> the run waits, without blocking the calling
        /// thread, until <paramref name="webRequestDone"/> is set. Null entries are left out.
        /// </summary>
        public static async Task RunAll(IEnumerable<StartupHelper> tasks, Func<string, Task> showText, EventWaitHandle webRequestDone)
        {
            foreach (StartupHelper task in tasks.Where(x => x != null))
            {
                await showText(task.Text);
                bool webRequest = task.TaskType == StartupTask.WebRequestTask;
                if (webRequest)
                {
                    webRequestDone.Reset();
                }
                task.StartAction?.Invoke();
                if (webRequest)
                {
                    await Task.Run(() => webRequestDone.WaitOne());
                }
            }
        }
    }
}
