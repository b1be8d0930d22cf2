using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace BRADEZA.SolviMex.Core.Windows.DiskAcces
{
    /// <summary>
    /// Where a volume lies on the physical disks (Windows only).
    /// </summary>
    public static class VolumeInfo
    {
        /// <summary>
        /// The physical drive strings ("\\.\PHYSICALDRIVE2") of the disks that hold the volume; none when
        /// Windows can't tell, for example for a card reader without a card.
        /// </summary>
        public static IEnumerable<string> GetPhysicalDriveStrings(DriveInfo drive)
        {
            var result = new List<string>();
            // VOLUME_DISK_EXTENTS: the count, then 24 bytes per extent starting at 8, each beginning with the disk number.
            var extents = new byte[8 + 24 * 16];
            try
            {
                using (var volume = NativeMethods.Open(NativeMethods.DevicePath(drive.Name), 0))
                {
                    if (NativeMethods.Control(volume, NativeMethods.IoctlVolumeGetVolumeDiskExtents, extents))
                    {
                        for (int i = 0; i < BitConverter.ToInt32(extents, 0); i++)
                        {
                            result.Add(@"\\.\PHYSICALDRIVE" + BitConverter.ToInt32(extents, 8 + 24 * i));
                        }
                    }
                }
            }
            catch (Win32Exception)
            {
            }
            return result;
        }
    }
}
