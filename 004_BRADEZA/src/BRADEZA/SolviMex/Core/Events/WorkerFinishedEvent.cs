using BRADEZA.SolviMex.Core.QueueHandling;
using Prism.Events;

namespace BRADEZA.SolviMex.Core.Events
{
    /// <summary>
    /// Published by the QueueWorker when a context has ended, with its final state.
    /// </summary>
    public class WorkerFinishedEvent : PubSubEvent<BasicWorkerContext>
    {
    }
}
