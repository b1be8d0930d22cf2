// Stand-in for Prism's Prism.Events.SubscriptionToken (the package is not served): the members the code calls.
namespace Prism.Events
{
    /// <summary>
    /// Names one subscription of a <see cref="PubSubEvent{TPayload}"/>, so that it can be ended again.
    /// </summary>
    public sealed class SubscriptionToken
    {
        internal SubscriptionToken()
        {
        }
    }
}
