namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// What the worker does when a queued item fails.
    /// </summary>
    public enum TreatmentOnFail
    {
        /// <summary>
        /// The context ends at this item, aborted.
        /// </summary>
        Stop,

        /// <summary>
        /// The item is tried again up to <see cref="QueueItem.Repetition"/> times; then the context ends failed.
        /// </summary>
        Repeat,

        /// <summary>
        /// The item stays failed and the next item runs.
        /// </summary>
        Skip,

        /// <summary>
        /// The context ends at this item, failed.
        /// </summary>
        RaiseError
    }
}
