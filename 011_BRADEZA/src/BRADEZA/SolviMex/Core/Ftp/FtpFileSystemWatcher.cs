using BRADEZA.SolviMex.Extensions;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;

namespace BRADEZA.SolviMex.Core.Ftp
{
    /// <summary>
    /// BRADEZA.SolviMex.Core.Ftp
    /// </summary>
    /// <see cref="IDisposable"/>
    /// <seealso cref="IDisposable"/>
    public class FtpFileSystemWatcher : IDisposable
    {
        #region Fields

        /// <summary>
        /// The is running
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// The job processor
        /// </summary>
        private Timer JobProcessor;

        /// <summary>
        /// The re check interval
        /// </summary>
        private TimeSpan reCheckInterval;

        /// <summary>
        /// The request
        /// </summary>
        private FtpWebRequest request;

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The lock object
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// The send buffer size
        /// </summary>
        private int sendBufferSize = 2048;

        /// <summary>
        /// The files of the last check, by name and LIST date
        /// </summary>
        private HashSet<Tuple<string, DateTime>> lastListed = new HashSet<Tuple<string, DateTime>>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpFileSystemWatcher"/> class.
        /// </summary>
        public FtpFileSystemWatcher()
        {
            Host = string.Empty;
            UserName = string.Empty;
            LocationToWatch = string.Empty;
            DownloadTo = string.Empty;
            KeepOrignal = true;
            KeepAlive = false;
            // One minute here, while the other constructor defaults to one second. Password stays
            // null and IsPassivMode false with this constructor.
            reCheckInterval = new TimeSpan(0, 1, 0);
            OverwriteExisting = false;
            LastWatch = new DateTime(2000, 1, 1);
            UseSsl = true;
            request = CreateRequest();
            JobProcessor = new Timer(reCheckInterval.TotalMilliseconds) { AutoReset = true };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpFileSystemWatcher"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="locationToWatch">The location to watch.</param>
        /// <param name="reCheckInterval">The re check interval.</param>
        /// <param name="downloadTo">The download to.</param>
        /// <param name="isPassivMode">if set to <c>true</c> [is passiv mode].</param>
        /// <param name="keepAlive">if set to <c>true</c> [keep alive].</param>
        /// <param name="useSsl">if set to <c>true</c> [use SSL].</param>
        /// <param name="keepOrignal">if set to <c>true</c> [keep orignal].</param>
        /// <param name="overwriteExisting">if set to <c>true</c> [overwrite existing].</param>
        public FtpFileSystemWatcher(string host, string userName = "", string password = "", string locationToWatch = "", TimeSpan? reCheckInterval = null, string downloadTo = "", bool isPassivMode = true, bool keepAlive = true, bool useSsl = true, bool keepOrignal = false, bool overwriteExisting = false)
        {
            Host = host;
            UserName = userName;
            Password = password;
            LocationToWatch = locationToWatch;
            DownloadTo = downloadTo;
            KeepOrignal = keepOrignal;
            KeepAlive = keepAlive;
            if (reCheckInterval.HasValue)
            {
                ReCheckInterval = reCheckInterval.Value;
            }
            else
            {
                ReCheckInterval = new TimeSpan(0, 0, 1);
            }
            OverwriteExisting = overwriteExisting;
            UseSsl = useSsl;
            IsPassivMode = isPassivMode;
            // The starting watermark lets the first check report every file dated from 2000 on.
            LastWatch = new DateTime(2000, 1, 1);
            // System.Timers.Timer throws ArgumentException for an interval of zero or less or
            // above Int32.MaxValue milliseconds, so a zero ReCheckInterval fails here.
            JobProcessor = new Timer(ReCheckInterval.TotalMilliseconds)
            {
                AutoReset = true
            };
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when [data available].
        /// </summary>
        public event FTPFileSystemEventHandler DataAvailable;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets the download to.
        /// </summary>
        /// <value>
        /// The download to.
        /// </value>
        public string DownloadTo { get; set; }

        /// <summary>
        /// Gets or sets the name of the file name pattern.
        /// </summary>
        /// <value>
        /// The name of the file name pattern.
        /// </value>
        public string FileNamePattern { get; set; }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>
        /// The host.
        /// </value>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is binary mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is binary mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsBinaryMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is passiv mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is passiv mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsPassivMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public bool IsRunning
        {
            get
            {
                // True only while a check is executing inside the timer callback, not for the
                // whole time between StartWatching and StopWatching.
                return isRunning;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [keep alive].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [keep alive]; otherwise, <c>false</c>.
        /// </value>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [keep orignal].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [keep orignal]; otherwise, <c>false</c>.
        /// </value>
        public bool KeepOrignal { get; set; }

        /// <summary>
        /// Gets or sets the last watch.
        /// </summary>
        /// <value>
        /// The LIST date (server clock) of the newest file reported; older files are not reported.
        /// </value>
        public DateTime LastWatch { get; set; }

        /// <summary>
        /// Gets or sets the location to watch.
        /// </summary>
        /// <value>
        /// The location to watch.
        /// </value>
        public string LocationToWatch { get; set; }

        /// <summary>
        /// Gets the next watch.
        /// </summary>
        /// <value>
        /// The next watch.
        /// </value>
        public DateTime NextWatch
        {
            get
            {
                var date = LastWatch;
                // LastWatch is a LIST date from the server's clock, so this is a server-side time
                // too. Example: LastWatch 10:05 with a one-minute interval gives 10:06.
                return date.AddSeconds(ReCheckInterval.TotalSeconds);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [overwrite existing].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [overwrite existing]; otherwise, <c>false</c>.
        /// </value>
        public bool OverwriteExisting { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the re check interval.
        /// </summary>
        /// <value>
        /// The re check interval.
        /// </value>
        public TimeSpan ReCheckInterval
        {
            get
            {
                return reCheckInterval;
            }
            set
            {
                // Only the field changes. The timer keeps the interval it was created with until
                // UpdateInterval is called, while NextWatch reads this value.
                reCheckInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use SSL].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use SSL]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSsl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [download inprogress].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download inprogress]; otherwise, <c>false</c>.
        /// </value>
        private bool DownloadInprogress { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Calls the last modified data time stamp.
        /// </summary>
        /// <param name="remotePath">The remote path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public DateTime CallLastModifiedDataTimeStamp(string remotePath, string fileName)
        {
            DateTime lastModified;
            try
            {
                FtpWebRequest request = CreateRequest(remotePath, fileName);
                request.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                using (FtpWebResponse ftpResponse = (FtpWebResponse)request.GetResponse())
                {
                    lastModified = ftpResponse.LastModified;
                    lastModified = lastModified.ToUniversalTime();
                    return lastModified;
                }
            }
            catch (WebException)
            {
                // Any WebException yields 1970-01-01 instead of an exception, so GetFileInfoList
                // can keep listing past a name whose timestamp fails.
                return new DateTime(1970, 1, 1);
            }
        }

        /// <summary>
        /// Checks the connection.
        /// </summary>
        /// <returns></returns>
        public bool CheckConnection()
        {
            // Built outside the try, so a Host that new Uri rejects throws UriFormatException here
            // instead of returning false.
            FtpWebRequest ftpRequest = CreateRequest(LocationToWatch);
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
            try
            {
                using (FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                    return ftpResponse != null;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="baseFolder">The base folder.</param>
        /// <param name="newFolder">The new folder.</param>
        /// <exception cref="System.Net.WebException">Erstellung des Ordners ist fehlgeschlagen!" + Environment.NewLine +
        ///                         "Mögliche Ursachen:" + Environment.NewLine +
        ///                         "Zugriff verweigertOrdner existiert bereits." + Environment.NewLine +
        ///                         "Überprüfen Sie die Seriennummer!", error)</exception>
        public void CreateFolder(string baseFolder, string newFolder)
        {
            // remoteFile is null, so the URL ends in "base/new/". Any WebException, including one
            // for an existing folder, is rethrown with the server's error kept as InnerException.
            FtpWebRequest request = CreateRequest(baseFolder + "/" + newFolder);
            StringBuilder result = new StringBuilder();
            try
            {
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            }
            catch (WebException error)
            {
                FtpWebResponse response = (FtpWebResponse)error.Response;
                throw new WebException("Erstellung des Ordners ist fehlgeschlagen!" + Environment.NewLine +
                        "Mögliche Ursachen:" + Environment.NewLine +
                        "Zugriff verweigertOrdner existiert bereits." + Environment.NewLine +
                        "Überprüfen Sie die Seriennummer!", error);
            }
            finally
            {
                result.Clear();
                result = null;
            }
        }

        /// <summary>
        /// Downloads the file in chunks.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="remoteFile">The remote file.</param>
        /// <returns></returns>
        /// <exception cref="FileTooBigException"></exception>
        public byte[] DownloadChunkFile(string remoteFolder, string remoteFile)
        {
            var fileSize = GetFileSize(remoteFolder, remoteFile);
            long tempStorageSize = 4;
            // 4 * 1024 * 1024 = 4,194,304 bytes.
            tempStorageSize *= (1024 * 1024);//4mb chunks
            var buffersize = 10000;
            // Files of 4,194,304 bytes or more end in FileTooBigException. So does an empty
            // remoteFile, for which GetFileSize returns 0 without a request.
            if (fileSize < tempStorageSize && !string.IsNullOrEmpty(remoteFile))
            {
                var request = CreateRequest(remoteFolder, remoteFile);
                request.Method = WebRequestMethods.Ftp.DownloadFile;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                byte[] buffer = null;
                try
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        buffer = new byte[fileSize];
                        int read = 0;
                        int position = 0;

                        while (position < fileSize)
                        {
                            // The cast cannot overflow below 4 MiB. Reads shrink to what remains:
                            // 25,000 bytes arrive as 10,000, 10,000 and 5,000.
                            int remaining = (int)fileSize - position;
                            if (remaining < buffersize)
                            {
                                buffersize = remaining;
                            }

                            read = responseStream.Read(buffer, position, buffersize);
                            // A stream that ends early leaves the rest of the buffer zero, and the
                            // array keeps the SIZE length.
                            if (read == 0)
                                break;

                            position += read;
                        }
                    }
                    return buffer;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            else
            {
                throw new FileTooBigException(fileSize.ToFileSize());
            }
        }

        /// <summary>
        /// Downloads the file.
        /// </summary>
        /// <param name="fileSystemLocation">The file system location.</param>
        /// <param name="fileName">Name of the file.</param>
        public void DownloadFile(string remoteFolder, string fileSystemLocation, string fileName)
        {
            int overwriteCount = 0;
            try
            {
                string destinition = Path.Combine(fileSystemLocation, fileName);
                if (File.Exists(destinition))
                {
                    if (OverwriteExisting)
                    {
                        // The existing file is deleted before the download starts, so a failed
                        // download leaves no file at that path.
                        File.Delete(destinition);
                    }
                    else
                    {
                        DirectoryInfo localfolder = new DirectoryInfo(fileSystemLocation);
                        FileInfo info = new FileInfo(destinition);
                        // Counts every file in the folder whose name starts with the base name.
                        // Example: report.csv and report (1).csv exist, "report*" counts 2, and
                        // the new file is written as "report (2).csv". Unrelated names such as
                        // "reports.txt" also raise the count.
                        string searchPattern = info.Name.Replace(info.Extension, "") + "*";
                        overwriteCount = localfolder.GetFiles(searchPattern, SearchOption.TopDirectoryOnly).Count();
                    }
                }

                // An empty name downloads nothing. Path.Combine then gives the folder itself, for
                // which File.Exists returns false.
                if (!string.IsNullOrEmpty(fileName))
                {
                    byte[] buffer = DownloadFile(remoteFolder, fileName);
                    if (overwriteCount > 0)
                    {
                        FileInfo info = new FileInfo(destinition);
                        destinition = Path.Combine(info.DirectoryName, info.Name.Replace(info.Extension, "") + " (" + overwriteCount.ToString() + ")" + info.Extension);
                    }
                    // CreateNew throws IOException when the target name already exists, including
                    // a numbered name that is already taken.
                    using (System.IO.FileStream fs = new System.IO.FileStream(destinition, System.IO.FileMode.CreateNew, System.IO.FileAccess.ReadWrite))
                    {
                        for (int i = 0; i < buffer.Length; i++)
                        {
                            fs.WriteByte(buffer[i]);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Downloads the file.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns></returns>
        public byte[] DownloadFile(FtpFileDirectoryInfo info)
        {
            if (!string.IsNullOrEmpty(info.FileName))
            {
                FtpWebRequest request = CreateRequest(info.Folder, info.FileName);
                request.Method = WebRequestMethods.Ftp.DownloadFile;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                try
                {
                    // Sized from the LIST size. Reading stops when the buffer is full or the
                    // stream ends, so a shorter transfer leaves trailing zeros and bytes beyond
                    // info.Size are not read.
                    byte[] buffer = new byte[info.Size];
                    using (Stream ftpStream = response.GetResponseStream())
                    {
                        int position = 0;
                        int read;
                        while (position < buffer.Length && (read = ftpStream.Read(buffer, position, buffer.Length - position)) > 0)
                        {
                            position += read;
                        }
                    }
                    return buffer;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            else
            {
                // An empty name returns an empty array without contacting the server.
                return Array.Empty<byte>();
            }
        }

        /// <summary>
        /// Downloads the file.
        /// </summary>
        /// <param name="remoteFolder">The remote path.</param>
        /// <param name="remoteFile">The remote File.</param>
        /// <returns></returns>
        public byte[] DownloadFile(string remoteFolder, string remoteFile)
        {
            // The size is discarded, but the SIZE request still runs, so a missing remote file
            // throws here before the download starts.
            GetFileSize(remoteFolder, remoteFile);
            if (!string.IsNullOrEmpty(remoteFile))
            {
                FtpWebRequest request = CreateRequest(remoteFolder, remoteFile);
                request.Method = WebRequestMethods.Ftp.DownloadFile;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                byte[] buffer = null;
                try
                {
                    byte[] temp = new byte[4096];
                    int offset = 0;
                    int read;
                    Stream ftpStream = response.GetResponseStream();
                    try
                    {
                        while ((read = ftpStream.Read(temp, offset, temp.Length - offset)) > 0)
                        {
                            offset += read;
                            // double the buffer size if not enough space remains
                            if (offset == temp.Length)
                            {
                                // When the buffer is exactly full, one byte is probed so the
                                // buffer doubles only if more data follows. Example: 5,000 bytes
                                // fill 4,096, the probe reads byte 4,097, and the buffer grows to
                                // 8,192. After 903 more bytes it is trimmed to 5,000. A file of
                                // exactly 4,096 bytes is returned without growing or copying.
                                int nextByte = ftpStream.ReadByte();
                                if (nextByte != -1)
                                {
                                    byte[] larger = new byte[temp.Length * 2];
                                    Buffer.BlockCopy(temp, 0, larger, 0, temp.Length);
                                    Buffer.SetByte(larger, offset, (byte)nextByte);
                                    temp = larger;
                                    offset++;
                                }
                            }
                        }
                        buffer = temp;
                        if (temp.Length != offset)
                        {
                            buffer = new byte[offset];
                            Buffer.BlockCopy(temp, 0, buffer, 0, offset);
                        }
                    }
                    finally
                    {
                        if (ftpStream != null)
                        {
                            ftpStream.Dispose();
                        }
                    }
                    return buffer;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            else
            {
                // An empty name returns an empty array after no download request.
                return new byte[0];
            }
        }

        /// <summary>
        /// Files the exists.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        public bool FileExists(string remoteFolder, string file)
        {
            FtpWebRequest request = CreateRequest(remoteFolder, file);
            request.Method = WebRequestMethods.Ftp.GetFileSize;

            try
            {
                using (FtpWebResponse resp = (FtpWebResponse)request.GetResponse())
                {
                    // Any WebException, including a login failure, reads as false.
                    return resp.ContentLength >= 0;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the detailed file list.
        /// </summary>
        /// <param name="ftpFolderPath">The FTP folder path.</param>
        /// <returns></returns>
        /// <exception cref="System.Net.WebException"></exception>
        public IEnumerable<FtpFileDirectoryInfo> GetDetailedFileList(string ftpFolderPath)
        {
            string files = string.Empty;

            FtpWebRequest request = CreateRequest(ftpFolderPath);
            request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        files = reader.ReadToEnd();
                    }
                }
            }
            catch (WebException)
            {
                throw;
            }
            // CR is removed and blank lines are dropped, so CRLF and LF listings both give one
            // entry per non-empty line.
            string[] allFiles = files.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (allFiles.Length > 0)
            {
                for (int i = 0; i < allFiles.Length; i++)
                {
                    FtpFileDirectoryInfo info = new FtpFileDirectoryInfo(allFiles[i]);
                    // A null FileName is matched as an empty string, so "*" keeps such entries and
                    // "?" drops them. The regex is rebuilt for every entry.
                    if (string.IsNullOrEmpty(FileNamePattern) || (!string.IsNullOrEmpty(FileNamePattern) && Regex.IsMatch(info.FileName ?? string.Empty, CreateRegex(FileNamePattern))))
                    {
                        yield return info;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the detail files list.
        /// </summary>
        /// <param name="ftpFolderPath">The FTP folder path.</param>
        /// <returns></returns>
        /// <exception cref="System.Net.WebException"></exception>
        public string[] GetDetailFilesList(string ftpFolderPath)
        {
            FtpWebRequest request = CreateRequest(ftpFolderPath);
            request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();

            try
            {
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                {
                    // Empty entries are kept here, so a listing ending in a newline yields a
                    // trailing empty string. GetResponse is outside the try, so its WebException
                    // propagates instead of returning null.
                    return streamReader.ReadToEnd().Replace("\r", "").Split('\n');
                }
            }
            catch (WebException)
            {
                return null;
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// Gets the file information list.
        /// </summary>
        /// <param name="remotePath">The remote path.</param>
        /// <param name="ordered">if set to <c>true</c> [ordered].</param>
        /// <returns></returns>
        /// <exception cref="System.Net.WebException"></exception>
        public FtpFileInfo[] GetFileInfoList(string remotePath, bool ordered = false)
        {
            FtpWebRequest request = CreateRequest(remotePath);
            request.Method = WebRequestMethods.Ftp.ListDirectory;
            List<FtpFileInfo> list = new List<FtpFileInfo>();
            try
            {
                string result = string.Empty;
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }
                }
                string[] allFiles = result.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (allFiles.Length > 0)
                {
                    for (int i = 0; i < allFiles.Length; i++)
                    {
                        if (string.IsNullOrEmpty(FileNamePattern) || (!string.IsNullOrEmpty(FileNamePattern) && Regex.IsMatch(allFiles[i], CreateRegex(FileNamePattern))))
                        {
                            // One extra MDTM request per matched name. A failed timestamp becomes
                            // 1970-01-01 and so sorts first when ordered.
                            FtpFileInfo info = new FtpFileInfo(allFiles[i]) { FileDate = CallLastModifiedDataTimeStamp(remotePath, allFiles[i]) };

                            list.Add(info);
                        }
                    }
                }
                if (ordered)
                {
                    return list.OrderBy(x => x.FileDate).ToArray();
                }
                return list.ToArray();
            }
            catch (WebException)
            {
                // null marks a failed listing; an empty folder yields an empty array.
                return null;
            }
        }

        /// <summary>
        /// Gets the file list.
        /// </summary>
        /// <param name="remotePath">The remote path.</param>
        /// <returns></returns>
        /// <exception cref="System.Net.WebException"></exception>
        public string[] GetFileList(string remotePath)
        {
            FtpWebRequest request = CreateRequest(remotePath);
            request.Method = WebRequestMethods.Ftp.ListDirectory;

            try
            {
                string result = string.Empty;
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }
                }
                List<string> list = new List<string>();
                string[] allFiles = result.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (allFiles.Length > 0)
                {
                    for (int i = 0; i < allFiles.Length; i++)
                    {
                        if (string.IsNullOrEmpty(FileNamePattern) || (!string.IsNullOrEmpty(FileNamePattern) && Regex.IsMatch(allFiles[i], CreateRegex(FileNamePattern))))
                        {
                            list.Add(allFiles[i]);
                        }
                    }
                }
                return list.ToArray();
            }
            catch (WebException)
            {
                // null marks a failed listing; an empty folder yields an empty array.
                return null;
            }
        }

        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="remoteFile">The remote file.</param>
        /// <returns></returns>
        public long GetFileSize(string remoteFolder, string remoteFile)
        {
            long fileSize = 0;
            // An empty name returns 0 with no request.
            if (!string.IsNullOrEmpty(remoteFile))
            {
                FtpWebRequest request = CreateRequest(remoteFolder, remoteFile);
                request.Method = WebRequestMethods.Ftp.GetFileSize;
                try
                {
                    using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                    {
                        fileSize = response.ContentLength;
                    }
                }
                catch
                {
                    throw;
                }
            }
            return fileSize;
        }

        /// <summary>
        /// Job Processor_s the elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void JobProcessor_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on pool threads, and with AutoReset it fires
            // again even while a check is still running. The lock makes checks run one at a time.
            // DataAvailable handlers run while the lock is held, so a slow handler delays the
            // following checks.
            lock (lockObject)
            {
                try
                {
                    if (!isRunning)
                    {
                        // Sets isRunning for the duration of the check. The finally below flips it
                        // back on every exit path, including the early return on an empty listing.
                        ToggleWatching();
                        // One LIST a check: the list is counted and then walked.
                        var fileInfo = GetDetailedFileList(LocationToWatch).ToList();
                        if (fileInfo == null || fileInfo.Count() < 1)
                        {
                            // An empty listing leaves LastWatch and lastListed unchanged.
                            return;
                        }
                        // LIST dates have minute resolution and the server's clock, so LastWatch keeps the newest
                        // reported date, and a file of that minute is new unless the last check listed it.
                        var listed = new HashSet<Tuple<string, DateTime>>();
                        var newest = LastWatch;
                        foreach (FtpFileDirectoryInfo info in fileInfo)
                        {
                            var fileDate = info.FileDate;
                            var entry = Tuple.Create(info.FileName, fileDate);
                            // A file is reported when it is not a directory, its LIST date is not
                            // older than LastWatch, and the same name and date were not in the
                            // previous listing. Example: LastWatch is 10:05 and the last check
                            // listed a.csv at 10:05. Now a.csv and b.csv are both listed at 10:05,
                            // so only b.csv is reported. A file rewritten within the same minute
                            // keeps its name and date, so it is not reported again.
                            if (!info.IsDirectory && fileDate >= LastWatch && !lastListed.Contains(entry))
                            {
                                FtpFilSystemEventArgs args = new FtpFilSystemEventArgs(info.FileName, LocationToWatch, Host);
                                OnDataAvailable(args);
                                // Only reported files can advance the watermark; directories and
                                // skipped entries never move it.
                                newest = fileDate > newest ? fileDate : newest;
                            }
                            // Every entry goes into the new set, directories and older files
                            // included. lastListed therefore mirrors exactly the preceding
                            // listing, and only entries absent from that listing can be reported
                            // again at the same date.
                            listed.Add(entry);
                        }
                        // LastWatch and lastListed are replaced only after the whole loop. If a
                        // handler throws, both keep their old values, so the next check raises the
                        // event again for files already reported in this one.
                        LastWatch = newest;
                        lastListed = listed;
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    ToggleWatching();
                }
            }
        }

        /// <summary>
        /// Called when [data available].
        /// </summary>
        /// <param name="e">The <see cref="FtpFilSystemEventArgs" /> instance containing the event data.</param>
        private void OnDataAvailable(FtpFilSystemEventArgs e)
        {
            // Copying the delegate first means an unsubscribe on another thread between the null
            // check and the call cannot cause a NullReferenceException.
            FTPFileSystemEventHandler temp = DataAvailable;
            if (temp != null)
                temp(this, e);
        }

        /// <summary>
        /// Starts the watching.
        /// </summary>
        public void StartWatching()
        {
            if (JobProcessor != null)
            {
                // Each call adds another subscription. Calling this twice without StopWatching
                // runs the check twice per tick.
                JobProcessor.Elapsed += JobProcessor_Elapsed;
                JobProcessor.Start();
            }
        }

        /// <summary>
        /// Stops the watching.
        /// </summary>
        public void StopWatching()
        {
            if (JobProcessor != null)
            {
                JobProcessor.Elapsed -= JobProcessor_Elapsed;
                JobProcessor.Stop();
                isRunning = false;
            }
        }

        /// <summary>
        /// Updates the interval.
        /// </summary>
        /// <param name="timeValue">The time value.</param>
        /// <param name="interval">The interval.</param>
        public void UpdateInterval(int timeValue, UpdateIntervals interval)
        {
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, 0);
            // Any value other than Day, Hour or Minute is taken as seconds. Example: 90 with
            // Minute gives 90 minutes, applied as 5,400,000 ms.
            switch (interval)
            {
                case UpdateIntervals.Day:
                    ts = ts.Add(new TimeSpan(timeValue, 0, 0, 0));
                    break;

                case UpdateIntervals.Hour:
                    ts = ts.Add(new TimeSpan(timeValue, 0, 0));
                    break;

                case UpdateIntervals.Minute:
                    ts = ts.Add(new TimeSpan(0, timeValue, 0));
                    break;

                default:
                    ts = ts.Add(new TimeSpan(0, 0, timeValue));
                    break;
            }
            UpdateInterval(ts);
        }

        /// <summary>
        /// Updates the interval.
        /// </summary>
        /// <param name="ts">The ts.</param>
        public void UpdateInterval(TimeSpan ts)
        {
            // Only the timer changes; ReCheckInterval, and so NextWatch, keeps its old value.
            // Setting Interval on a started timer restarts the count, and a value of zero or less
            // throws ArgumentException.
            JobProcessor.Interval = ts.TotalMilliseconds;
        }

        /// <summary>
        /// Creates the regex.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        private string CreateRegex(string input)
        {
            // Turns a wildcard pattern into an anchored, case-sensitive regex: '?' is one
            // character, '*' any run, and the listed metacharacters are escaped. Example:
            // "inv_*.c?v" becomes "^inv_.*\.c.v$", which matches "inv_01.csv" but not
            // "INV_01.csv".
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("^");
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                switch (c)
                {
                    case '?':
                        stringBuilder.Append(".");
                        break;

                    case '*':
                        stringBuilder.Append(".*");
                        break;

                    case '\\':
                    case '^':
                    case '$':
                    case '.':
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                    case '|':
                    case '{':
                    case '}':
                    case '+':
                    case '/':
                        stringBuilder.Append("\\" + input[i].ToString());
                        break;

                    default:
                        stringBuilder.Append(input[i]);
                        break;
                }
            }
            return stringBuilder.Append("$").ToString();
        }

        /// <summary>
        /// Toggles the watching.
        /// </summary>
        private void ToggleWatching()
        {
            // Flips rather than sets, so calls must stay paired. An unpaired call inverts
            // IsRunning for every later check.
            isRunning = !isRunning;
        }

        /// <summary>
        /// Removes the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="moveFilesToRoot">if set to <c>true</c> [move files to root].</param>
        public void RemoveFolder(string folder, bool moveFilesToRoot = false)
        {
            if (moveFilesToRoot)
            {
                var fileList = GetFileList(folder);
                for (int i = 0; i < fileList.Length; i++)
                {
                    DownloadFile(folder, DownloadTo, fileList[i]);
                    UploadFile(string.Empty, Path.Combine(DownloadTo, fileList[i]), fileList[i]);
                }
            }
            // The empty file name leaves a trailing slash, so the request addresses the folder
            // itself.
            FtpWebRequest request = CreateRequest(folder, string.Empty);
            request.Method = WebRequestMethods.Ftp.RemoveDirectory;

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }

        /// <summary>
        /// Removes the folder.
        /// </summary>
        /// <param name="moveFilesToRoot">if set to <c>true</c> [move files to root].</param>
        public void RemoveFolder(bool moveFilesToRoot = false)
        {
            RemoveFolder(LocationToWatch, moveFilesToRoot);
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="remotePath">The remote path.</param>
        /// <param name="fileName">Name of the file.</param>
        public void DeleteFile(string remotePath, string fileName)
        {
            FtpWebRequest request = CreateRequest(remotePath, fileName);
            request.Method = WebRequestMethods.Ftp.DeleteFile;
            FtpWebResponse respone = null;
            try
            {
                respone = (FtpWebResponse)request.GetResponse();
            }
            finally
            {
                if (respone != null)
                {
                    respone.Dispose();
                }
            }
        }

        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="localFile">The local file.</param>
        /// <param name="remoteFile">The remote file.</param>
        public void UploadFile(string remoteFolder, string localFile, string remoteFile = null)
        {
            if (string.IsNullOrEmpty(remoteFile))
            {
                // With no remote name, the whole local path, not just its file name, becomes the
                // remote name.
                remoteFile = localFile;
            }
            // Every WebException is swallowed and write errors only reach the console, so the
            // caller gets no signal when an upload fails.
            try
            {
                FtpWebRequest request = CreateRequest(remoteFolder, remoteFile);
                request.Method = WebRequestMethods.Ftp.UploadFile;

                Stream requestStream = request.GetRequestStream();

                FileStream stream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
                byte[] buffer = new byte[sendBufferSize];

                // Copies in chunks of sendBufferSize, 2,048 bytes.
                int read = stream.Read(buffer, 0, sendBufferSize);
                try
                {
                    while (read != 0)
                    {
                        requestStream.Write(buffer, 0, read);
                        read = stream.Read(buffer, 0, sendBufferSize);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }

                stream.Close();
                requestStream.Close();
            }
            catch (WebException)
            {
            }
        }

        /// <summary>
        /// Uploads the file v2.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="localFile">The local file.</param>
        /// <param name="remoteFile">The remote file.</param>
        public void UploadFileV2(string remoteFolder, string localFile, string remoteFile = null)
        {
            if (string.IsNullOrEmpty(remoteFile))
            {
                remoteFile = localFile;
            }
            try
            {
                FtpWebRequest request = CreateRequest(remoteFolder, remoteFile);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                StreamReader sourceStream = new StreamReader(localFile);
                // The file is decoded as text and re-encoded as UTF-8, so the bytes sent equal the
                // file's only for UTF-8 text. StreamReader also drops a byte-order mark.
                byte[] fileContents = Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
                request.ContentLength = fileContents.Length;

                Stream requestStream = request.GetRequestStream();
                requestStream.Write(fileContents, 0, fileContents.Length);

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                response.Close();
                requestStream.Close();
                sourceStream.Close();
            }
            catch (WebException)
            {
            }
        }

        /// <summary>
        /// Creates the remote connction.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="remoteFile">The remote file.</param>
        /// <returns></returns>
        private string CreateRemoteConnction(string remoteFolder, string remoteFile)
        {
            Regex regex = new Regex("ftp://");
            StringBuilder sb = new StringBuilder();
            if (!regex.IsMatch(Host))
            {
                sb.Append(regex.ToString());
            }
            sb.Append(Host + "/");
            if (!string.IsNullOrEmpty(remoteFolder))
            {
                sb.Append(remoteFolder + "/");
            }
            sb.Append(remoteFile);

            return sb.ToString();
        }

        /// <summary>
        /// Creates the remote connction.
        /// </summary>
        /// <returns></returns>
        private string CreateRemoteConnction()
        {
            Regex regex = new Regex("ftp://");
            StringBuilder sb = new StringBuilder();
            try
            {
                // This overload always prepends the scheme, even when Host already carries it.
                sb.Append(regex.ToString());
                sb.Append(Host + "/");

                return sb.ToString();
            }
            finally
            {
                regex = null;
                sb = null;
            }
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        /// <param name="remoteFolder">The remote folder.</param>
        /// <param name="remoteFile">The remote file.</param>
        /// <returns></returns>
        private FtpWebRequest CreateRequest(string remoteFolder, string remoteFile = null)
        {
            FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(CreateRemoteConnction(remoteFolder, remoteFile)));
            if (string.IsNullOrEmpty(UserName))
            {
                // Empty credentials are replaced with fixed defaults that are written back to the
                // properties, so UserName and Password read non-empty after the first request.
                UserName = "anonymous";
            }
            if (string.IsNullOrEmpty(Password))
            {
                Password = "guest@mail.example";
            }
            request.Credentials = new NetworkCredential(UserName, Password);
            // The ServicePoint is shared per host across the process, so this limit applies to
            // every request to the same host.
            request.ServicePoint.ConnectionLimit = 100;
            // Every instance uses the same group name, so all of them draw from one connection
            // pool per host.
            request.ConnectionGroupName = "TEST";
            // Transfers are always binary, whatever IsBinaryMode holds.
            request.UseBinary = true;
            request.UsePassive = IsPassivMode;
            request.KeepAlive = KeepAlive;
            if (UseSsl)
            {
                request.EnableSsl = UseSsl;
                // ServerCertificateValidationCallback is static and process-wide. Setting it here
                // replaces the callback for every TLS connection the process opens through
                // ServicePointManager, not only this watcher's, and the instance that set it last
                // supplies the delegate.
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
            }
            return request;
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        /// <returns></returns>
        private FtpWebRequest CreateRequest()
        {
            FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(CreateRemoteConnction()));
            request.Credentials = new NetworkCredential(UserName, Password);
            request.ServicePoint.ConnectionLimit = 100;
            request.ConnectionGroupName = "TEST";
            request.UseBinary = true;
            request.UsePassive = IsPassivMode;
            request.KeepAlive = KeepAlive;
            if (UseSsl)
            {
                request.EnableSsl = UseSsl;
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
            }
            return request;
        }

        /// <summary>
        /// Validates the server certificate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="chain">The chain.</param>
        /// <param name="sslPolicyErrors">The SSL policy errors.</param>
        /// <returns></returns>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only when there is no policy error, or when chain errors
            // are the sole error and every chain status is NoError or UntrustedRoot on a presented
            // certificate whose subject equals its issuer. The flags are compared for equality, so
            // a name mismatch or missing certificate is refused, alone or combined with chain
            // errors.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // With no chain or no status entries, chain errors alone are accepted.
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) && (status.Status == X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are valid. 
                            continue;
                        }
                        else
                        {
                            if (status.Status != X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }
                }

                // When processing reaches this line, the only errors in the certificate chain are 
                // untrusted root errors for self-signed certificates, so return true.
                return true;
            }
            else
            {
                // In all other cases, return false.
                return false;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Finalizes this instance.
        /// </summary>
        ~FtpFileSystemWatcher()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true)
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c>
        /// to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only the timer is released here; the finalizer path releases nothing. A
                    // check already running continues until it finishes.
                    JobProcessor.Dispose();
                }

                disposed = true;
            }
        }

        #endregion IDisposable Support

        #endregion Methods

        /// <summary>
        /// Delegate FTPFileSystemEventHandler
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FtpFilSystemEventArgs"/> instance containing the event data.</param>
        public delegate void FTPFileSystemEventHandler(object sender, FtpFilSystemEventArgs e);
    }
}
