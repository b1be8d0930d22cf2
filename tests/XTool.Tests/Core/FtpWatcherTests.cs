using BRADEZA.SolviMex.Core.Ftp;
using Cv = ReportingService.DataSourceConnector.Channels;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace XTool.Tests.Core
{
    /// <summary>
    /// The two FTP folder watchers against pyftpdlib (ftpserver.py) on 127.0.0.1, over a temporary root
    /// holding in/a.csv and the empty folder watch/.
    /// </summary>
    public class FtpWatcherTests : IDisposable
    {
        private const string User = "xtool";
        private static readonly byte[] content = "1;2;3\n"u8.ToArray();
        private static readonly DateTime modified = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        private readonly string root = Path.Combine(Path.GetTempPath(), "xtool-ftp-" + Guid.NewGuid().ToString("N"));
        private readonly string password = Guid.NewGuid().ToString("N");

        public FtpWatcherTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "watch"));
            string file = Path.Combine(root, "in", "a.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, content);
            File.SetLastWriteTimeUtc(file, modified);
        }

        private LocalPeer StartServer(int port)
        {
            return new LocalPeer(port, "/usr/bin/python3", Path.Combine(AppContext.BaseDirectory, "Core", "ftpserver.py"), port.ToString(), root, User, password);
        }

        /// <summary>
        /// Puts a file into watch/ at once (written beside it, then moved in).
        /// </summary>
        private void PutNewFile()
        {
            string temp = Path.Combine(root, "new.tmp");
            File.WriteAllBytes(temp, content);
            File.Move(temp, Path.Combine(root, "watch", "new.csv"));
        }

        [Fact]
        public void FtpFileSystemWatcherListsLoadsStoresAndWatches()
        {
            int port = LocalPeer.FreePort();
            string local = Path.Combine(root, "upload.csv");
            File.WriteAllBytes(local, content);
            using var server = StartServer(port);
            using var watcher = new FtpFileSystemWatcher("127.0.0.1:" + port, User, password, "watch", useSsl: false);

            FtpFileDirectoryInfo listed = Assert.Single(watcher.GetDetailedFileList("in"));
            Assert.Equal(("a.csv", content.Length, false), (listed.FileName, listed.Size, listed.IsDirectory));
            Assert.Equal(content, watcher.DownloadFile("in", "a.csv"));
            Assert.Equal(modified, watcher.CallLastModifiedDataTimeStamp("in", "a.csv"));
            watcher.UploadFile("in", local, "b.csv");
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(root, "in", "b.csv")));
            watcher.CreateFolder("in", "12345");
            Assert.True(Directory.Exists(Path.Combine(root, "in", "12345")));

            using var raised = new ManualResetEventSlim();
            FtpFilSystemEventArgs args = null;
            watcher.DataAvailable += (s, e) => { args = e; raised.Set(); };
            watcher.StartWatching();
            Thread.Sleep(1500);
            PutNewFile();

            Assert.True(raised.Wait(TimeSpan.FromSeconds(10)));
            watcher.StopWatching();
            Assert.Equal(("new.csv", "watch", "127.0.0.1:" + port), (args.RemoteFile, args.RemoteFolder, args.Host));

            watcher.FileNamePattern = "a*";
            Assert.Equal("a.csv", Assert.Single(watcher.GetDetailedFileList("in")).FileName);
        }

        /// <summary>
        /// In a folder that holds a file, the files that come in are each reported once, though they come
        /// within the minute (the LIST dates' resolution) of the check before them.
        /// </summary>
        [Fact]
        public void FtpFileSystemWatcherReportsEachNewFileOnce()
        {
            int port = LocalPeer.FreePort();
            using var server = StartServer(port);
            using var watcher = new FtpFileSystemWatcher("127.0.0.1:" + port, User, password, "watch", useSsl: false);
            var reported = new ConcurrentQueue<string>();
            watcher.DataAvailable += (s, e) => reported.Enqueue(e.RemoteFile);
            // Early in a minute, so that the checks (every second) and the files below share it.
            SpinWait.SpinUntil(() => DateTime.UtcNow.Second is >= 1 and < 50);
            File.WriteAllBytes(Path.Combine(root, "watch", "old.csv"), content);
            watcher.StartWatching();

            Assert.True(SpinWait.SpinUntil(() => reported.Contains("old.csv"), TimeSpan.FromSeconds(10)));
            PutNewFile();
            Assert.True(SpinWait.SpinUntil(() => reported.Contains("new.csv"), TimeSpan.FromSeconds(10)));
            File.WriteAllBytes(Path.Combine(root, "watch", "later.csv"), content);
            Assert.True(SpinWait.SpinUntil(() => reported.Contains("later.csv"), TimeSpan.FromSeconds(10)));
            watcher.StopWatching();
            Assert.Equal(new[] { "old.csv", "new.csv", "later.csv" }, reported);
        }

        /// <summary>
        /// A date without a year (the last six months) lies in the past: two days ahead it is of the year
        /// before. Owner and group may hold a "-". A line that is no entry has no date. Sizes of 2 GB and more
        /// are kept.
        /// </summary>
        [Fact]
        public void ListLinesGiveNameSizeKindAndDate()
        {
            DateTime ahead = DateTime.UtcNow.Date.AddDays(2).AddHours(8).AddMinutes(43);
            var file = new FtpFileDirectoryInfo(ahead.ToString("'-rw-r--r--   1 root     root            8 'MMM dd HH:mm' a b.csv'", CultureInfo.InvariantCulture));
            var folder = new FtpFileDirectoryInfo("drwxr-xr-x   2 www-data www-data     4096 Jan 05 2019 sub");

            Assert.Equal(("a b.csv", 8, false), (file.FileName, file.Size, file.IsDirectory));
            Assert.Equal(ahead.AddYears(-1), file.FileDate);
            Assert.Equal(ahead.AddYears(-1), ((FtpFileInfo)file).FileDate);
            Assert.Equal(("sub", true, new DateTime(2019, 1, 5)), (folder.FileName, folder.IsDirectory, folder.FileDate));
            Assert.Equal(DateTime.MinValue, new FtpFileDirectoryInfo("total 8").FileDate);
            Assert.Equal(3000000000L, new FtpFileDirectoryInfo("-rw-r--r--   1 root root 3000000000 Jan 05 2019 big.img").Size);
        }

        [Fact]
        public void NamePatternsMatchWholeNames()
        {
            foreach (string name in new[] { "data.csv", "data1.csv", "data.csv.part" })
            {
                File.WriteAllBytes(Path.Combine(root, "watch", name), content);
            }
            using var server = StartServer(21);
            using var watcher = new FtpFileSystemWatcher("127.0.0.1:21", User, password, useSsl: false);
            using var watcherCV = new Cv.FtpFileSystemWatcherCV("127.0.0.1", User, password, useSsl: false);

            foreach (var (pattern, names) in new[] { ("*.csv", "data.csv data1.csv"), ("data?.csv", "data1.csv") })
            {
                watcher.FileNamePattern = watcherCV.FileNamePattern = pattern;
                Assert.Equal(names, string.Join(" ", watcher.GetDetailedFileList("watch").Select(f => f.FileName).Order()));
                Assert.Equal(names, string.Join(" ", watcherCV.GetFileInfoList("watch").Select(f => f.FileName).Order()));
            }
        }

        [Fact]
        public void FtpFileSystemWatcherCVListsLoadsAndWatchesOverMlsd()
        {
            using var server = StartServer(21);
            using var watcher = new Cv.FtpFileSystemWatcherCV("127.0.0.1", User, password, "watch", TimeSpan.FromSeconds(1), useSsl: false) { FileNamePattern = "*.csv" };

            Cv.FtpFileInfo listed = Assert.Single(watcher.GetFileInfoList("in"));
            Assert.Equal("a.csv", listed.FileName);
            Assert.Equal(content, watcher.DownloadFile("in", "a.csv"));
            Assert.True(watcher.FileExists("in", "a.csv"));
            Assert.False(watcher.FileExists("in", "b.csv"));

            // Each new file of the pattern is reported once, no folder (sub.csv): new.csv comes in while the
            // check that reports old.csv runs, after its listing, dated in old.csv's second (MLSD times have
            // whole seconds), as a file written in the second of that listing would be.
            Directory.CreateDirectory(Path.Combine(root, "watch", "sub.csv"));
            File.WriteAllBytes(Path.Combine(root, "watch", "note.txt"), content);
            string old = Path.Combine(root, "watch", "old.csv");
            File.WriteAllBytes(old, content);
            var reported = new ConcurrentQueue<Cv.FtpFilSystemEventArgs>();
            watcher.DataAvailable += (s, e) =>
            {
                reported.Enqueue(e);
                if (e.RemoteFile == "old.csv")
                {
                    PutNewFile();
                    File.SetLastWriteTimeUtc(Path.Combine(root, "watch", "new.csv"), File.GetLastWriteTimeUtc(old));
                }
            };
            watcher.StartWatching();

            Assert.True(SpinWait.SpinUntil(() => reported.Any(e => e.RemoteFile == "new.csv"), TimeSpan.FromSeconds(10)));
            watcher.StopWatching();
            Assert.Equal(new[] { "old.csv", "new.csv" }, reported.Select(e => e.RemoteFile));
            Assert.Equal(("watch", "127.0.0.1"), (reported.Last().RemoteFolder, reported.Last().Host));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }
    }
}
