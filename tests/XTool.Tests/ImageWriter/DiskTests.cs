using BRADEZA.SolviMex.Core.DiskAcces;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace XTool.Tests.ImageWriter
{
    /// <summary>
    /// ImageWriter's write path through <see cref="Disk"/>, with a plain file standing in for the USB drive.
    /// </summary>
    public class DiskTests : IDisposable
    {
        /// <summary>
        /// The only stand-in here: a drive of a fixed size that is a plain file; like a disk, it refuses
        /// writes past its end.
        /// </summary>
        private sealed class FileDiskAccess : IDiskAccess
        {
            private readonly string path;
            private readonly long size;
            private FileStream stream;

            public FileDiskAccess(string path, long size)
            {
                this.path = path;
                this.size = size;
            }

            public bool IsOpen => stream != null;

            public long GetDriveSize(string drive) => size;

            public void Open(string drive) => stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);

            public void Write(byte[] buffer, int count)
            {
                if (stream.Position + count > size)
                {
                    throw new IOException("Das Laufwerk ist voll.");
                }
                stream.Write(buffer, 0, count);
            }

            public void Close()
            {
                stream?.Dispose();
                stream = null;
            }
        }

        private const int Block = 1024 * 1024;
        private readonly string folder = Directory.CreateTempSubdirectory("imagewriter").FullName;
        private readonly byte[] content = new byte[Block * 2 + Block / 2];
        private readonly string drivePath;

        public DiskTests()
        {
            new Random(14).NextBytes(content);
            drivePath = Path.Combine(folder, "drive.bin");
        }

        public void Dispose() => Directory.Delete(folder, true);

        private string Image(string kind)
        {
            string file = Path.Combine(folder, "image." + kind);
            using (var stream = File.Create(file))
            {
                if (kind == "gz")
                {
                    using (var gzip = new GZipStream(stream, CompressionLevel.Fastest))
                    {
                        gzip.Write(content);
                    }
                }
                else if (kind == "zip")
                {
                    using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                    using (var entry = zip.CreateEntry("sdcard.img").Open())
                    {
                        entry.Write(content);
                    }
                }
                else
                {
                    stream.Write(content);
                }
            }
            return file;
        }

        [Theory]
        [InlineData("img")]
        [InlineData("gz")]
        [InlineData("zip")]
        public void WriteDriveCopiesTheUnpackedImageInBlocksWithProgress(string kind)
        {
            var disk = new Disk(new FileDiskAccess(drivePath, content.Length));
            var progress = new List<TaskProgressChangedEventArgs>();
            disk.OnProgress += (s, e) => progress.Add(e);

            Assert.True(disk.WriteDrive("E:\\", Image(kind), EnumCompressionType.Auto, DateTime.Now));

            Assert.Equal(content, File.ReadAllBytes(drivePath));
            Assert.Equal(new long[] { Block, Block * 2, content.Length }, progress.ConvertAll(p => p.Processed));
            Assert.All(progress, p => Assert.Equal(content.Length, p.Total));
            Assert.Equal(100, progress[2].PercentDone);
            Assert.Equal(40, progress[0].PercentDone);
        }

        [Theory]
        [InlineData("img")]
        [InlineData("gz")]
        [InlineData("zip")]
        public void FileFitsOnDriveComparesTheUnpackedSizeWithTheDrive(string kind)
        {
            string image = Image(kind);

            Assert.True(new Disk(new FileDiskAccess(drivePath, content.Length)).FileFitsOnDrive("E:\\", image));
            Assert.False(new Disk(new FileDiskAccess(drivePath, content.Length - 1)).FileFitsOnDrive("E:\\", image));
        }

        [Fact]
        public void AnImageTooLargeForTheDriveFailsWithTheReasonAndClosesTheDrive()
        {
            var access = new FileDiskAccess(drivePath, Block * 2);
            var disk = new Disk(access);
            var log = new List<string>();
            disk.OnLogMsg += (s, m) => log.Add(m);

            Assert.False(disk.WriteDrive("E:\\", Image("img"), EnumCompressionType.Auto, DateTime.Now));

            Assert.Contains("Das Laufwerk ist voll.", log[^1]);
            Assert.False(access.IsOpen);
            Assert.Equal(Block * 2, new FileInfo(drivePath).Length);
        }

        [Fact]
        public void CancelStopsTheWriteAndTheNextWriteRunsToTheEnd()
        {
            var access = new FileDiskAccess(drivePath, content.Length);
            var disk = new Disk(access);
            string image = Image("gz");
            EventHandler<TaskProgressChangedEventArgs> cancel = (s, e) => disk.IsCancelling = true;
            disk.OnProgress += cancel;

            Assert.False(disk.WriteDrive("E:\\", image, EnumCompressionType.Auto, DateTime.Now));
            Assert.Equal(Block, new FileInfo(drivePath).Length);
            Assert.False(access.IsOpen);

            File.Delete(drivePath);
            disk.OnProgress -= cancel;
            // The window's cancel button leaves the flag set.
            Assert.True(disk.IsCancelling);
            Assert.True(disk.WriteDrive("E:\\", image, EnumCompressionType.Auto, DateTime.Now));
            Assert.Equal(content, File.ReadAllBytes(drivePath));
        }
    }
}
