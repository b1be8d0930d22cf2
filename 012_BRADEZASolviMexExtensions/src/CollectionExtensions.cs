using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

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

        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int RemoveAll<T>(this ICollection<T> collection, Predicate<T> match)
        {
            List<T> matches = collection.Where(x => match(x)).ToList();
            foreach (T item in matches)
            {
                collection.Remove(item);
            }
            return matches.Count;
        }

        /// <summary>
        /// Runs the action for each item.
        /// </summary>
        public static void Iterate<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The first item with the largest key; the default when there is none.
        /// </summary>
        public static T WhereMax<T>(this IEnumerable<T> items, Func<T, int> key)
        {
            return items.OrderByDescending(key).FirstOrDefault();
        }

        /// <summary>
        /// The list in the binary XML form of the data contract serializer ([Serializable] types
        /// keep their fields); read back by <see cref="ByteArrayExtensions.FormatBinaryToObject{T}"/>.
        /// </summary>
        public static byte[] FormatBinary<T>(this List<T> list)
        {
            using (var stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                {
                    new DataContractSerializer(typeof(List<T>)).WriteObject(writer, list);
                }
                return stream.ToArray();
            }
        }
    }
}
