using BRADEZA.SolviMex.Extensions;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace BRADEZA.SolviMex.Core.DiskAcces
{
    /// <summary>
    /// Writes an image file raw onto a drive through an <see cref="IDiskAccess"/>, unpacking a gzip or
    /// zip image on the way.
    /// </summary>
    public class Disk
    {
        /// <summary>
        /// Bytes per write; a multiple of the sector size.
        /// </summary>
        private const int BlockSize = 1024 * 1024;

        private readonly IDiskAccess diskAccess;

        public Disk(IDiskAccess diskAccess)
        {
            this.diskAccess = diskAccess;
        }

        /// <summary>
        /// A running write stops before its next block when this is set.
        /// </summary>
        public bool IsCancelling { get; set; }

        public event EventHandler<string> OnLogMsg;

        public event EventHandler<TaskProgressChangedEventArgs> OnProgress;

        /// <summary>
        /// True when the unpacked image is not larger than the disk that holds the drive.
        /// </summary>
        public bool FileFitsOnDrive(string drive, string file)
        {
            using (var stream = File.OpenRead(file))
            using (OpenImage(stream, EnumCompressionType.Auto, out long length))
            {
                return length <= this.diskAccess.GetDriveSize(drive);
            }
        }

        /// <summary>
        /// Copies the image block by block onto the drive and reports the progress after each block.
        /// False when the write fails or is cancelled; the reason goes to <see cref="OnLogMsg"/>.
        /// </summary>
        /// <param name="start">The start of the write, for the duration in the closing message.</param>
        public bool WriteDrive(string drive, string file, EnumCompressionType compressionType, DateTime start)
        {
            // A cancel belongs to the write it was given for; a new write starts uncancelled.
            this.IsCancelling = false;
            long processed = 0;
            try
            {
                using (var stream = File.OpenRead(file))
                using (var image = OpenImage(stream, compressionType, out long total))
                {
                    this.OnLogMsg.Raise(this, $"Schreibe {Path.GetFileName(file)} auf {drive}");
                    this.diskAccess.Open(drive);
                    try
                    {
                        var buffer = new byte[BlockSize];
                        int read;
                        while ((read = image.ReadAtLeast(buffer, BlockSize, false)) > 0)
                        {
                            if (this.IsCancelling)
                            {
                                this.OnLogMsg.Raise(this, $"Abgebrochen nach {processed.ToFileSize()}");
                                return false;
                            }
                            this.diskAccess.Write(buffer, read);
                            processed += read;
                            this.OnProgress.Raise(this, new TaskProgressChangedEventArgs(processed, total));
                        }
                    }
                    finally
                    {
                        this.diskAccess.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                this.OnLogMsg.Raise(this, $"Fehler nach {processed.ToFileSize()}: {ex.Message}");
                return false;
            }
            this.OnLogMsg.Raise(this, $"{processed.ToFileSize()} geschrieben in {DateTime.Now - start:hh\\:mm\\:ss}");
            return true;
        }

        /// <summary>
        /// The image inside the file stream and its unpacked length. A gzip file gives its length
        /// modulo 4 GiB (its last four bytes); a zip file gives its first file.
        /// </summary>
        private static Stream OpenImage(Stream stream, EnumCompressionType compressionType, out long length)
        {
            if (compressionType == EnumCompressionType.Auto)
            {
                var magic = new byte[4];
                int count = stream.ReadAtLeast(magic, magic.Length, false);
                stream.Position = 0;
                compressionType = count >= 2 && magic[0] == 0x1F && magic[1] == 0x8B ? EnumCompressionType.Gzip
                    : count == 4 && magic[0] == 'P' && magic[1] == 'K' && magic[2] == 3 && magic[3] == 4 ? EnumCompressionType.Zip
                    : EnumCompressionType.None;
            }
            switch (compressionType)
            {
                case EnumCompressionType.Gzip:
                    var size = new byte[4];
                    stream.Seek(-4, SeekOrigin.End);
                    stream.ReadExactly(size);
                    stream.Position = 0;
                    length = BitConverter.ToUInt32(size, 0);
                    return new GZipStream(stream, CompressionMode.Decompress, true);
                case EnumCompressionType.Zip:
                    var entry = new ZipArchive(stream, ZipArchiveMode.Read, true).Entries.First(e => !e.FullName.EndsWith("/"));
                    length = entry.Length;
                    return entry.Open();
                default:
                    length = stream.Length;
                    return stream;
            }
        }
    }
}
