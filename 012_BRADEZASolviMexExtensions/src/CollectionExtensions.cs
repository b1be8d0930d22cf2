using System;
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

        /// <summary>
        /// Removes each of the items from the list (the first equal entry of each).
        /// </summary>
        public static void RemoveRange<T>(this List<T> list, IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                list.Remove(item);
            }
        }

        /// <summary>
        /// Runs the action for each item of the array.
        /// </summary>
        public static void ForEach<T>(this T[] array, Action<T> action)
        {
            Array.ForEach(array, action);
        }

        /// <summary>
        /// Index of the first item that matches; -1 when none does.
        /// </summary>
        public static int FindIndex<T>(this T[] array, Predicate<T> match)
        {
            return Array.FindIndex(array, match);
        }

        /// <summary>
        /// Adds the items the collection does not hold yet (by Equals); <paramref name="clear"/>
        /// empties the collection first.
        /// </summary>
        public static void AddNonContainingRange<T>(this ICollection<T> collection, IEnumerable<T> items, bool clear)
        {
            if (clear)
            {
                collection.Clear();
            }
            foreach (T item in items ?? Array.Empty<T>())
            {
                if (!collection.Contains(item))
                {
                    collection.Add(item);
                }
            }
        }

        /// <summary>
        /// The entry of the key, as key and value.
        /// </summary>
        public static KeyValuePair<TKey, TValue> GetEntry<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return new KeyValuePair<TKey, TValue>(key, dictionary[key]);
        }
    }
}
