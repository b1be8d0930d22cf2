using BRADEZA.SolviMex.Core.QueueHandling;
using Prism.Events;

namespace BRADEZA.SolviMex.Core.Events
{
    /// <summary>
    /// Published by the QueueWorker when a context starts to run.
    /// </summary>
    public class WorkerContextChangedEvent : PubSubEvent<BasicWorkerContext>
    {
    }
}
