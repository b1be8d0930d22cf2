/*
 * Polls one FTP folder on a timer and raises DataAvailable for each new file whose name matches a
 * wildcard, alongside helpers that list, check, date, download and delete remote files. Each tick
 * and each helper opens its own connected FtpClient through NewFtpClient and disposes it
 * afterwards, so no connection is held between calls. Between ticks the watcher keeps LastWatch,
 * the newest reported modification time, and lastListed, the name and time pairs of the previous
 * listing; together they decide what counts as new. StartWatching hooks the tick handler and
 * starts the timer, StopWatching unhooks and stops it, and Dispose releases the timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentFTP;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Runtime.Serialization;
using BRADEZA.SolviMex.Extensions;

namespace ReportingService.DataSourceConnector.Channels
{
    /// <summary>
    /// Configure Host, credentials, LocationToWatch and FileNamePattern before StartWatching; these
    /// properties are read afresh on each tick and each helper call, so later changes apply from
    /// the next connection on.
    /// </summary>
    public class FtpFileSystemWatcherCV : IDisposable
    {
        public delegate void FTPFileSystemEventHandler(object sender, FtpFilSystemEventArgs e);
        /// <summary>
        /// Raised once per new matching file, synchronously on the timer thread while the tick
        /// holds lockObject, so a slow handler delays the next tick.
        /// </summary>
        public event FTPFileSystemEventHandler DataAvailable;
        /// <summary>
        /// Raised when a tick throws; that tick ends and the next one starts again from the
        /// LastWatch and lastListed that were in place before it.
        /// </summary>
        public event EventHandler<WatcherErrorEventArgs> ErrorOccurred;



        /// <summary>
        /// Set while a tick is processing; ticks are additionally serialized by lockObject.
        /// </summary>
        private bool isRunning;

        public string UserName { get; set; }

        public string Password { get; set; }

        public string LocationToWatch { get; set; }

        public string Host { get; set; }

        public bool KeepOrignal { get; set; }

        private TimeSpan reCheckInterval;
        /// <summary>
        /// Read by the constructor to size the timer; after construction the running timer's
        /// interval changes only through UpdateInterval, not through this setter.
        /// </summary>
        public TimeSpan ReCheckInterval
        {
            get { return reCheckInterval; }
            set
            {
                reCheckInterval = value;
            }
        }
        public bool KeepAlive { get; set; }
        public bool UseSsl { get; set; }

        /// <summary>
        /// AutoReset is on, so Elapsed fires every interval on a thread-pool thread; firings that
        /// overlap a running tick wait on lockObject.
        /// </summary>
        Timer JobProcessor;

        /// <summary>
        /// Starts at 2000-01-01 and only moves forward, to the newest modification time reported in
        /// a tick; files modified before it are skipped. The public setter changes where the next
        /// tick starts.
        /// </summary>
        public DateTime LastWatch { get; set; }
        /// <summary>
        /// The files of the last check, by name and MLSD time
        /// </summary>
        private HashSet<Tuple<string, DateTime>> lastListed = new HashSet<Tuple<string, DateTime>>();
        /// <summary>
        /// Wildcard pattern (* and ?)
        /// </summary>
        public string FileNamePattern { get; set; }

        /// <summary>
        /// Without reCheckInterval the timer runs every minute; SSL defaults to explicit FTPS and
        /// keep-alive to on. No connection is opened and the timer is not started here.
        /// </summary>
        public FtpFileSystemWatcherCV(string host, string userName = "", string password = "", string locationToWatch = "", TimeSpan? reCheckInterval = null, bool useSsl = true, bool keepOrignal = false)
        {
            Host = host;
            UserName = userName;
            Password = password;
            LocationToWatch = locationToWatch;
            KeepOrignal = keepOrignal;
            if (reCheckInterval.HasValue)
                ReCheckInterval = reCheckInterval.Value;
            else
                ReCheckInterval = new TimeSpan(0, 1, 0);
            UseSsl = useSsl;
            KeepAlive = true;
            LastWatch = new DateTime(2000, 01, 01);
            JobProcessor = new Timer(ReCheckInterval.TotalMilliseconds);
            JobProcessor.AutoReset = true;


        }

        /// <summary>
        /// Serializes tick handlers so two firings never list the folder and update LastWatch and
        /// lastListed at the same time.
        /// </summary>
        object lockObject = new object();
        private void JobProcessor_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockObject)
            {
                try
                {
                    if (!isRunning)//Überprüfung, ob das Ereignis schon verarbeitet wird
                    {
                        ToggleWatching();
                        using (var ftpClient = NewFtpClient())
                        {
                            // Servers without MLSD produce no events and no error.
                            if (ftpClient.HasFeature(FtpCapability.MLSD))
                            {
                                // MLSD times have whole seconds and the server's clock, so LastWatch keeps the newest
                                // reported time, and a file of that second is new unless the last check listed it.
                                var listed = new HashSet<Tuple<string, DateTime>>();
                                // Example: LastWatch 10:00:05 and lastListed holding (a.csv,
                                // 10:00:05); a new b.csv at 10:00:05 passes, a.csv does not, and
                                // c.csv at 09:59:00 is skipped. newest then stays 10:00:05.
                                var newest = LastWatch;
                                foreach (var item in ftpClient.GetListing((LocationToWatch)))
                                {
                                    var entry = Tuple.Create(item.Name, item.Modified);
                                    // Each new file of the pattern raises one event, on the timer thread and still
                                    // inside the lock. On the first tick LastWatch is 2000-01-01, so nearly every
                                    // file is reported.
                                    if (item.Type == FtpFileSystemObjectType.File && (string.IsNullOrEmpty(this.FileNamePattern) || Regex.IsMatch(item.Name, CreateRegex(this.FileNamePattern))) && item.Modified >= LastWatch && !lastListed.Contains(entry))
                                    {
                                        DataAvailable?.Invoke(this, new FtpFilSystemEventArgs(item.Name, LocationToWatch, Host, item.Modified));
                                        // Only reported files advance newest; directories and
                                        // unmatched names never move LastWatch.
                                        newest = item.Modified > newest ? item.Modified : newest;
                                    }
                                    // Every entry, of any type or name, goes into the new set, so
                                    // the next tick compares against the full listing.
                                    listed.Add(entry);
                                }
                                // Replaced only after the whole listing succeeds; an exception
                                // before this point leaves both values as they were, so files
                                // already reported in that tick can be reported again.
                                LastWatch = newest;
                                lastListed = listed;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message text is passed on; the exception type and stack trace are
                    // dropped.
                    ErrorOccurred.Raise(this, new WatcherErrorEventArgs(ex.Message));
                }
                finally
                {
                    // Runs on every path, including when the tick skipped processing.
                    ToggleWatching();
                }
            }

        }
        /// <summary>
        /// Pair each call with StopWatching; every call adds the handler to Elapsed once more.
        /// </summary>
        public void StartWatching()
        {
            if (JobProcessor != null)
            {
                JobProcessor.Elapsed += new ElapsedEventHandler(JobProcessor_Elapsed);
                JobProcessor.Start();
            }
        }
        /// <summary>
        /// A tick already inside the handler is not interrupted.
        /// </summary>
        public void StopWatching()
        {
            if (JobProcessor != null)
            {
                JobProcessor.Elapsed -= new ElapsedEventHandler(JobProcessor_Elapsed);
                JobProcessor.Stop();
                isRunning = false;
            }
        }
        /// <summary>
        /// Takes effect on the running timer; ReCheckInterval keeps its old value.
        /// </summary>
        public void UpdateInterval(TimeSpan ts)
        {
            // -- Intervall updaten --//
            JobProcessor.Interval = ts.TotalMilliseconds;
        }
        private void ToggleWatching()
        {
            isRunning = !isRunning;
        }
        /// <summary>
        /// Turns a wildcard into an expression for the whole name, e.g. "rep*.csv" becomes
        /// "^rep.*\.csv$", which does not match "rep1.csv.bak". "?" matches one character.
        /// </summary>
        private static string CreateRegex(String input)
        {
            // Replace the error-causing characters.
            StringBuilder sb = new StringBuilder();
            sb.Append("^");
            // Example: "a?.txt" becomes "^a.\.txt$". Characters outside the escaped set are copied
            // unchanged.
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (c == '*')
                    sb.Append(".*");
                else if (c == '?')
                    sb.Append(".");

                else if (c == '^' || c == '$' || c == '.' || c == '[' || c == ']' || c == '|' || c == '(' || c == ')' || c == '+' || c == '/' || c == '\\' || c == '{' || c == '}')
                    sb.Append("\\" + input[i]);
                else
                    sb.Append(input[i]);
            }
            return sb.Append("$").ToString();
        }
        /// <summary>
        /// Löscht die Datei im FTP Verzeichnis
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="fileName"></param>
        public void DeleteFile(string remotePath, string fileName)
        {
            using (var ftpClient = NewFtpClient())
            {
                ftpClient.DeleteFile(PathToFile(remotePath, fileName));
            }
        }
        /// <summary>
        /// Holt das letzt geänderte Datum von der Datei im FTP Pfad
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DateTime CallLastModifiedDataTimeStamp(string remotePath, string fileName)
        {
            using (var ftpClient = NewFtpClient())
            {
                return ftpClient.GetModifiedTime(PathToFile(remotePath, fileName));
            }
        }
        /// <summary>
        /// Läd die Datei aus dem FTP-Verzeichnis herunter
        /// </summary>
        /// <param name="remoteFolder"></param>
        /// <param name="remoteFile"></param>
        /// <returns>Dateiinhalt</returns>
        public byte[] DownloadFile(string remoteFolder, string remoteFile)
        {
            // -- Check if file size are bigger then 100 MB --//
            long oneMBytesInBytes = 100;
            // The limit is 100 × 1024 × 1024 = 104,857,600 bytes; only files smaller than this are
            // downloaded.
            oneMBytesInBytes = oneMBytesInBytes * 1024 * 1024;
            using (var ftpClient = NewFtpClient())
            {


                int fileSize = (int)ftpClient.GetFileSize(PathToFile(remoteFolder, remoteFile));
                if (fileSize < oneMBytesInBytes)
                {
                    byte[] buffer = buffer = new byte[fileSize];
                    int read = 0;
                    using (Stream stream = ftpClient.OpenRead(PathToFile(remoteFolder, remoteFile)))
                    {
                        try
                        {
                            // Read may return fewer bytes than requested, so the loop continues at
                            // offset read until the buffer is full or the stream ends.
                            while (read < fileSize)
                            {

                                int n = stream.Read(buffer, read, fileSize - read);
                                if (n <= 0)
                                    break;
                                read += n;
                            }
                        }
                        finally
                        {
                            stream.Close();
                        }
                    }
                    // A stream that ended early leaves read short, and the download fails instead
                    // of returning a partly filled buffer.
                    if (read != fileSize)
                    {
                        ftpClient.Disconnect();
                        throw new Exception("Fehler beim Runterladen der Datei: " + Host + PathToFile(remoteFolder, remoteFile));
                    }
                    return buffer;
                }
                else
                {
                    ftpClient.Disconnect();
                    throw new FileTooBigException(FormatBytes(fileSize));
                }
            }
        }
        /// <summary>
        /// Returns an already connected client, which the caller owns and disposes with using.
        /// UseSsl selects explicit FTPS, otherwise plain FTP.
        /// </summary>
        private FtpClient NewFtpClient()
        {

            var ftpClient = new FtpClient()
            {
                Host = Host,
                Credentials = new System.Net.NetworkCredential(UserName, Password)
            };
            ftpClient.EncryptionMode= (UseSsl == true) ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            ftpClient.SocketKeepAlive = KeepAlive;
            ftpClient.Connect();
            return ftpClient;
        }
        /// <summary>
        /// Returns the names from the server's name listing that match FileNamePattern, or null
        /// when connecting or listing throws, so callers must check for null rather than catch.
        /// </summary>
        public string[] GetFileList(string remotePath)
        {
            var list = new List<string>();
            string[] res;
            try
            {
                using (var ftpClient = NewFtpClient())
                {
                    res = ftpClient.GetNameListing(remotePath);

                    foreach (string item in res)
                    {
                        if (string.IsNullOrEmpty(this.FileNamePattern) || (!string.IsNullOrEmpty(this.FileNamePattern) && Regex.IsMatch(item, CreateRegex(this.FileNamePattern))))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            catch
            {
                res = null;
                return res;
            }
            return list.ToArray();
        }
        /// <summary>
        /// Unlike the watcher tick, this lists directories as well as files, and it throws when the
        /// server lacks MLSD. The result is ordered oldest first by modification time.
        /// </summary>
        public FtpFileInfo[] GetFileInfoList(string remotePath)
        {
            var list = new List<FtpFileInfo>();

            using (var ftpClient = NewFtpClient())
            {
                if (ftpClient.HasFeature(FtpCapability.MLSD))
                {
                    foreach (var item in ftpClient.GetListing((remotePath)))
                    {
                        if (string.IsNullOrEmpty(this.FileNamePattern) || (!string.IsNullOrEmpty(this.FileNamePattern) && Regex.IsMatch(item.Name, CreateRegex(this.FileNamePattern))))
                        {
                            var fi = new FtpFileInfo(item.Name, item.Modified);
                            list.Add(fi);
                        }
                    }
                }
                else
                {
                    throw new Exception("Der Befehl MLSD wird von dem Ftp-Server " + Host + " nicht unterstützt.");
                }
            }

            return list.OrderBy(x => x.FileDate).ToArray();
        }
        public bool FileExists(string remoteFolder, string file)
        {
            using (var ftpClient = NewFtpClient())
            {
                return ftpClient.FileExists(PathToFile(remoteFolder, file));
            }

        }
        /// <summary>
        /// Joins with a slash and collapses a doubled one: "/in/" and "a.csv" give "/in/a.csv", and
        /// an empty folder gives "/a.csv".
        /// </summary>
        private static string PathToFile(string folder, string file)
        {
            string pathToFile = folder + "/" + file;
            return pathToFile.Replace("//", "/");
        }
        /// <summary>
        /// Divides by 1024 while the value exceeds 1024: 157,286,400 becomes 153,600 and then 150,
        /// giving "150 MB"; exactly 1024 stays "1024 B".
        /// </summary>
        private static string FormatBytes(long size)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double formattedSize = size;
            var sizeIndex = 0;

            while (formattedSize > 1024 && sizeIndex < sizes.Length)
            {
                formattedSize /= 1024;
                sizeIndex++;
            }
            return string.Format("{0} {1}", Math.Round(formattedSize, 2), sizes[sizeIndex]);
        }
        #region IDispose
        private bool disposed;

        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The timer is the only resource released; the finalizer path passes false and releases
        /// nothing. The disposed flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    JobProcessor.Dispose();
                }

                // Note disposing has been done.
                disposed = true;
            }
        }
        ~FtpFileSystemWatcherCV()
        {
            Dispose(false); ;
        }
        #endregion
    }

    /// <summary>
    /// A name and modification time pair returned by GetFileInfoList, read-only after construction.
    /// </summary>
    public class FtpFileInfo
    {
        private string fileName;
        private DateTime fileDate;
        public FtpFileInfo(string fileName, DateTime fileDate)
        {
            this.fileName = fileName;
            this.fileDate = fileDate;
        }
        public DateTime FileDate
        {
            get { return fileDate; }
        }
        public string FileName
        {
            get { return fileName; }
        }
    }
    /// <summary>
    /// Carries only the message of the exception caught in a tick.
    /// </summary>
    public class WatcherErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
        public WatcherErrorEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// RemoteFolder is the watcher's LocationToWatch as configured, not joined with the file name;
    /// combine the two to address the file.
    /// </summary>
    public class FtpFilSystemEventArgs : EventArgs
    {
        private string fileName;
        private string path;
        private string host;
        private DateTime lastModified;

        public string RemoteFile { get { return this.fileName; } }
        public string RemoteFolder { get { return this.path; } }
        public string Host { get { return this.host; } }
        public DateTime LastModified { get { return lastModified; } }

        public FtpFilSystemEventArgs(string remoteFile, string remoteFolder, string host, DateTime lastModified)
        {
            this.fileName = remoteFile;
            this.host = host;
            this.path = remoteFolder;
            this.lastModified = lastModified;
        }

    }

    /// <summary>
    /// DownloadFile throws this with the file size, formatted by FormatBytes, as its message; the
    /// protected constructor serves deserialization of the [Serializable] type.
    /// </summary>
    [Serializable]
    public class FileTooBigException : Exception
    {
        public FileTooBigException()
        {
        }

        public FileTooBigException(string message)
            : base(message)
        {
        }

        public FileTooBigException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FileTooBigException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
