using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// A device task: the items that the <see cref="QueueWorker"/> runs one after another.
    /// </summary>
    public class BasicWorkerContext
    {
        public BasicWorkerContext()
        {
            ExexutionState = ExecutionState.Queued;
            WorkerCommands = new List<QueueItem>();
            FinishedCallBack = new List<Action<ExecutionState>>();
        }

        /// <summary>
        /// Names the task for its pages (the production buttons match it); it does not order the contexts.
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// Queued, Running while the worker runs it, then Finished, Aborted or Failed.
        /// </summary>
        public ExecutionState ExexutionState { get; set; }

        /// <summary>
        /// The items, run in the order of their <see cref="QueueItem.Step"/>.
        /// </summary>
        public List<QueueItem> WorkerCommands { get; set; }

        /// <summary>
        /// Called after the last item with the context's result: Successfull, Aborted or Failed.
        /// </summary>
        public List<Action<ExecutionState>> FinishedCallBack { get; }
    }
}
