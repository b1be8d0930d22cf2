// Stand-in for Prism's Prism.Events.PubSubEvent<TPayload> (the package is not served): an in-process event with
// the members the code calls.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// An event that hands each published payload to every subscriber.
    /// </summary>
    public class PubSubEvent<TPayload>
    {
        private readonly List<(SubscriptionToken Token, Action<TPayload> Action, SynchronizationContext Context)> subscriptions =
            new List<(SubscriptionToken, Action<TPayload>, SynchronizationContext)>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// With <see cref="ThreadOption.UIThread"/> the subscriber runs through the synchronization context of the
        /// subscribing thread (a WPF window's dispatcher); without one it runs on the publishing thread.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            var token = new SubscriptionToken();
            var context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null;
            lock (subscriptions)
            {
                subscriptions.Add((token, action, context));
            }
            return token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            (SubscriptionToken Token, Action<TPayload> Action, SynchronizationContext Context)[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var subscription in current)
            {
                if (subscription.Context != null)
                {
                    subscription.Context.Post(_ => subscription.Action(payload), null);
                }
                else
                {
                    subscription.Action(payload);
                }
            }
        }
    }
}
