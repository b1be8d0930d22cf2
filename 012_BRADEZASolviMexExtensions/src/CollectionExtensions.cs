using System.Collections.Generic;

namespace BRADEZA.SolviMex.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Replaces the items of the collection by the given ones.
        /// </summary>
        public static void ClearAndAddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            collection.Clear();
            collection.AddRange(items);
        }

        /// <summary>
        /// Adds the items one by one, so that an observable collection reports each of them.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
