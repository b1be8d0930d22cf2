namespace BRADEZA.SolviMex.Core.Ftp
{
    /// <summary>
    /// Thrown when a file is too big to be downloaded at once; the message carries its formatted size.
    /// A catch of the FluentFTP watcher's exception of the same name catches this one too.
    /// </summary>
    public class FileTooBigException : ReportingService.DataSourceConnector.Channels.FileTooBigException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileTooBigException"/> class.
        /// </summary>
        /// <param name="message">The formatted size of the file.</param>
        public FileTooBigException(string message)
            : base(message)
        {
        }
    }
}
