using System;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.QueueHandling;

namespace BRADEZA.SolviMex.Core
{
    /// <summary>
    /// One step of a <see cref="BasicWorkerContext"/>. It stands in BRADEZA.SolviMex.Core, beside the queue's
    /// namespace, because every file that uses it imports this namespace and not always Core.QueueHandling.
    /// </summary>
    public class QueueItem
    {
        public QueueItem()
            : this(0, ExecutionState.Queued)
        {
        }

        public QueueItem(int step, ExecutionState state)
        {
            Step = step;
            State = state;
            ExpectResult = true;
        }

        /// <summary>
        /// The items of a context run in the order of this value.
        /// </summary>
        public int Step { get; set; }

        public ExecutionState State { get; set; }

        /// <summary>
        /// The link that carries <see cref="Transmission"/> or serves <see cref="ExecuteSending"/>; the worker
        /// connects it when it is not open.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        /// Written on <see cref="Connection"/> when the item has neither <see cref="Execute"/> nor
        /// <see cref="ExecuteSending"/>.
        /// </summary>
        public byte[] Transmission { get; set; }

        /// <summary>
        /// After writing <see cref="Transmission"/>, wait for the answer and hand it to <see cref="CallBackSending"/>.
        /// </summary>
        public bool ExpectResult { get; set; }

        /// <summary>
        /// Runs in place of the transmission; true when the item succeeded.
        /// </summary>
        public Func<bool> Execute { get; set; }

        /// <summary>
        /// Runs in place of the transmission, writing on the connection it is given; while it runs, every answer
        /// goes to <see cref="CallBackSending"/>.
        /// </summary>
        public Func<IConnection, bool> ExecuteSending { get; set; }

        /// <summary>
        /// Takes the data received on <see cref="Connection"/> while the item runs (unless the connection is
        /// tunnelled to its owner); false makes the item fail.
        /// </summary>
        public Func<byte[], bool> CallBackSending { get; set; }

        /// <summary>
        /// Called with the item's state when it has run.
        /// </summary>
        public Action<ExecutionState> Callback { get; set; }

        public TreatmentOnFail BehaviourOnFail { get; set; }

        /// <summary>
        /// How often a failed item with <see cref="TreatmentOnFail.Repeat"/> is tried again.
        /// </summary>
        public int Repetition { get; set; }

        /// <summary>
        /// Milliseconds to wait after this item before the next one (or the next try) runs.
        /// </summary>
        public int WaitTimeForNextItem { get; set; }

        public string ConfigurationDescription { get; set; }

        /// <summary>
        /// The program lists no result of this item.
        /// </summary>
        public bool SilentMode { get; set; }

        public bool CanCancel { get; set; }
    }
}
