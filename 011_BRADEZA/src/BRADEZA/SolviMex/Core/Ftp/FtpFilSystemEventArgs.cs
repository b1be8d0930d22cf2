using System;

namespace BRADEZA.SolviMex.Core.Ftp
{
    /// <summary>
    /// Event data of <see cref="FtpFileSystemWatcher.DataAvailable"/>: the new file, its folder and the host.
    /// The same data as the event of the FluentFTP watcher, which it extends; the LIST line gives no
    /// modification time, so <c>LastModified</c> stays unset.
    /// </summary>
    public class FtpFilSystemEventArgs : ReportingService.DataSourceConnector.Channels.FtpFilSystemEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FtpFilSystemEventArgs"/> class.
        /// </summary>
        /// <param name="remoteFile">The remote file.</param>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="host">The host.</param>
        public FtpFilSystemEventArgs(string remoteFile, string remoteFolder, string host)
            : base(remoteFile, remoteFolder, host, default(DateTime))
        {
        }
    }
}
