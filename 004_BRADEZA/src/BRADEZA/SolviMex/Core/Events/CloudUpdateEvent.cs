using Prism.Events;

namespace BRADEZA.SolviMex.Core.Events
{
    /// <summary>
    /// Published with a device's serial number when the production page has given the device a new one.
    /// </summary>
    public class CloudUpdateEvent : PubSubEvent<uint>
    {
    }
}
