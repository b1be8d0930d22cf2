namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// The state of a queued item or of a whole worker context.
    /// </summary>
    public enum ExecutionState
    {
        /// <summary>
        /// The item (or the context, in its <see cref="WorkerContext.CallBack"/>) ended without error.
        /// </summary>
        Successfull,
        StartNow,
        Queued,
        Running,

        /// <summary>
        /// The context has run all its items.
        /// </summary>
        Finished,

        /// <summary>
        /// The context stopped at an item that failed with <see cref="TreatmentOnFail.Stop"/>.
        /// </summary>
        Aborted,
        Failed
    }
}
