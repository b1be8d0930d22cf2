namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// Where a device task or one of its items stands.
    /// </summary>
    public enum ExecutionState
    {
        Successfull,
        StartNow,
        Queued,
        Running,
        Finished,
        Aborted,
        Failed
    }
}
