// Stand-in for Prism's Prism.Events.ThreadOption (the package is not served): the members the code calls.
namespace Prism.Events
{
    /// <summary>
    /// The thread a subscriber of a <see cref="PubSubEvent{TPayload}"/> is called on.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The thread that publishes.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The thread that subscribed, through its synchronization context; the publishing thread when it had none.
        /// </summary>
        UIThread
    }
}
