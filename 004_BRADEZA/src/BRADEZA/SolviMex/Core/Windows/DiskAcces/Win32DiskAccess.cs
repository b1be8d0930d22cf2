using BRADEZA.SolviMex.Core.DiskAcces;
using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace BRADEZA.SolviMex.Core.Windows.DiskAcces
{
    /// <summary>
    /// Raw access to a disk through Windows' device paths (Windows only, as administrator). A drive root
    /// ("E:\") stands for the whole physical disk that holds it; its volume is locked and dismounted while
    /// the disk is open.
    /// </summary>
    public class Win32DiskAccess : IDiskAccess
    {
        private const int SectorSize = 512;
        private SafeFileHandle volume;
        private SafeFileHandle disk;

        public long GetDriveSize(string drive)
        {
            using (var handle = NativeMethods.Open(PhysicalPath(drive), NativeMethods.GenericRead))
            {
                var length = new byte[8];
                if (!NativeMethods.Control(handle, NativeMethods.IoctlDiskGetLengthInfo, length))
                {
                    throw new Win32Exception();
                }
                return BitConverter.ToInt64(length, 0);
            }
        }

        public void Open(string drive)
        {
            // The disk is looked up first: once dismounted, the volume can't tell it any more.
            string physicalPath = PhysicalPath(drive);
            if (physicalPath != drive)
            {
                this.volume = NativeMethods.Open(NativeMethods.DevicePath(drive), NativeMethods.GenericRead | NativeMethods.GenericWrite);
                new USBEjectHelper().DisMount(this.volume);
            }
            this.disk = NativeMethods.Open(physicalPath, NativeMethods.GenericRead | NativeMethods.GenericWrite);
        }

        /// <summary>
        /// Writes whole sectors: a last block that ends within a sector is filled up with zeros, so the
        /// buffer's length must be a multiple of 512.
        /// </summary>
        public void Write(byte[] buffer, int count)
        {
            int length = (count + SectorSize - 1) / SectorSize * SectorSize;
            Array.Clear(buffer, count, length - count);
            NativeMethods.Write(this.disk, buffer, length);
        }

        public void Close()
        {
            this.disk?.Dispose();
            this.volume?.Dispose();
            this.disk = null;
            this.volume = null;
        }

        /// <summary>
        /// The physical drive string of a drive root; a device path ("\\.\physicaldrive2") stays as it is.
        /// </summary>
        private static string PhysicalPath(string drive)
        {
            if (drive.StartsWith(@"\\.\", StringComparison.Ordinal))
            {
                return drive;
            }
            return VolumeInfo.GetPhysicalDriveStrings(new DriveInfo(drive)).FirstOrDefault()
                ?? throw new IOException(drive + ": kein physisches Laufwerk gefunden");
        }
    }
}
