using BRADEZA.SolviMex.Core.QueueHandling;
using Prism.Events;

namespace BRADEZA.SolviMex.Core.Events
{
    /// <summary>
    /// Published by the plug-ins with a device task; the program hands it to its QueueWorker.
    /// </summary>
    public class FunctionEvent : PubSubEvent<BasicWorkerContext>
    {
    }
}
