using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The program's one event aggregator: every part that asks for an event type gets the same event.
    /// </summary>
    public class EventAggregatorHelper
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        private EventAggregatorHelper()
        {
        }

        public static EventAggregatorHelper Current { get; } = new EventAggregatorHelper();

        /// <summary>
        /// The event of this type, created on the first request.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : class, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out object found))
                {
                    found = new TEventType();
                    events.Add(typeof(TEventType), found);
                }
                return (TEventType)found;
            }
        }
    }
}
