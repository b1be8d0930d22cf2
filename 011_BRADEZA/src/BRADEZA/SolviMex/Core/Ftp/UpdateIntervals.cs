namespace BRADEZA.SolviMex.Core.Ftp
{
    /// <summary>
    /// Unit of the value given to <see cref="FtpFileSystemWatcher.UpdateInterval(int, UpdateIntervals)"/>.
    /// </summary>
    public enum UpdateIntervals
    {
        Second,
        Minute,
        Hour,
        Day
    }
}
