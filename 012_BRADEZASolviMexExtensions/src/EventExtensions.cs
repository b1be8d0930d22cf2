using System;

namespace BRADEZA.SolviMex.Extensions
{
    public static class EventExtensions
    {
        /// <summary>
        /// Raises the event when it has subscribers; an event without any is skipped.
        /// </summary>
        public static void Raise<T>(this EventHandler<T> handler, object sender, T e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
