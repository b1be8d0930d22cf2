using System;

namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// A device task with the settings of its run and a callback for its result.
    /// </summary>
    public class WorkerContext : BasicWorkerContext
    {
        public WorkerContext()
        {
            CloseConnetion = true;
        }

        /// <summary>
        /// The program shows no result of this task.
        /// </summary>
        public bool SilentMode { get; set; }

        /// <summary>
        /// The worker closes the items' connections when it no longer needs them; false leaves them open.
        /// </summary>
        public bool CloseConnetion { get; set; }

        public bool IsIndeterminate { get; set; }

        public bool CanCancel { get; set; }

        /// <summary>
        /// The first value is handed back to <see cref="CallBack"/>.
        /// </summary>
        public object[] Parameters { get; set; }

        /// <summary>
        /// Called after the last item with <c>new object[] { ExecutionState, Parameters[0] }</c>; the state is
        /// Successfull, Aborted or Failed, the second value null when there are no parameters.
        /// </summary>
        public Action<object> CallBack { get; set; }
    }
}
