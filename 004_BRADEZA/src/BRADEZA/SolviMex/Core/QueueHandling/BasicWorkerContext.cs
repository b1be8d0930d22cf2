using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// A device task: its items, run in order.
    /// </summary>
    public class BasicWorkerContext
    {
        public int Step { get; set; }

        public ExecutionState ExexutionState { get; set; }

        public List<QueueItem> WorkerCommands { get; set; } = new List<QueueItem>();
    }
}
