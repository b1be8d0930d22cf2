using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using BRADEZA.SolviMex.Extensions.ValueTypes;

namespace BRADEZA.SolviMex.Controls.WPF.Collections
{
    /// <summary>
    /// An observable collection that may be changed from any thread, such as the thread of a serial port: a
    /// change from another thread is made on the thread that created the collection (the UI thread) through
    /// its synchronization context, so the views bound to it are told there.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object sync = new object();
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly Thread owner = Thread.CurrentThread;

        public ThreadSafeObservableCollection()
        {
        }

        public ThreadSafeObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>
        /// A new collection with copies of the items (<see cref="ValueTypeExtensions.DeepCopy{T}"/>), so that
        /// changes to the items of one do not reach the other.
        /// </summary>
        public ThreadSafeObservableCollection<T> Clone()
        {
            lock (sync)
            {
                return new ThreadSafeObservableCollection<T>(this.Select(item => item == null ? item : item.DeepCopy()).ToList());
            }
        }

        protected override void InsertItem(int index, T item)
        {
            OnOwnerThread(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            OnOwnerThread(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            OnOwnerThread(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            OnOwnerThread(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            OnOwnerThread(() => base.ClearItems());
        }

        private void OnOwnerThread(System.Action change)
        {
            if (context == null || Thread.CurrentThread == owner)
            {
                lock (sync)
                {
                    change();
                }
                return;
            }
            context.Send(state =>
            {
                lock (sync)
                {
                    change();
                }
            }, null);
        }
    }
}
