namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The kind of a start-up task: whether the splash screen waits for an answer from outside after it ran.
    /// </summary>
    public enum StartupTask
    {
        /// <summary>
        /// The task is done when its action returns.
        /// </summary>
        LocalTask,

        /// <summary>
        /// The action sends a request; the task is done when the receiver of the answer sets the splash screen's
        /// wait handle.
        /// </summary>
        WebRequestTask
    }
}
