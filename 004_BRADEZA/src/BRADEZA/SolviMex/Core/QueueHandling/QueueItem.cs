namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// One step of a device task.
    /// </summary>
    public class QueueItem
    {
        /// <summary>
        /// What the step does, as the user reads it.
        /// </summary>
        public string ConfigurationDescription { get; set; }

        public ExecutionState State { get; set; }

        /// <summary>
        /// A step that runs without being listed to the user.
        /// </summary>
        public bool SilentMode { get; set; }
    }
}
