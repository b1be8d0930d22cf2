using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRADEZA.SolviMex.Core.Windows.DiskAcces
{
    /// <summary>
    /// Takes a volume of a USB disk away from Windows, so that its physical disk can be written raw
    /// (Windows only).
    /// </summary>
    public class USBEjectHelper
    {
        /// <summary>
        /// The volume handles stay open until the program ends: closing one would unlock its volume, and
        /// Windows would mount it again while the disk is written.
        /// </summary>
        private static readonly List<SafeFileHandle> volumes = new List<SafeFileHandle>();

        /// <summary>
        /// Opens the volume of a drive root ("e:\") for <see cref="DisMount"/>.
        /// </summary>
        public SafeFileHandle USBEject(string driveRoot)
        {
            var volume = NativeMethods.Open(NativeMethods.DevicePath(driveRoot), NativeMethods.GenericRead | NativeMethods.GenericWrite);
            lock (volumes)
            {
                volumes.Add(volume);
            }
            return volume;
        }

        /// <summary>
        /// Locks and dismounts the opened volume; throws when Windows refuses.
        /// </summary>
        public void DisMount(SafeFileHandle volume)
        {
            if (!NativeMethods.Control(volume, NativeMethods.FsctlLockVolume, null)
                || !NativeMethods.Control(volume, NativeMethods.FsctlDismountVolume, null))
            {
                throw new Win32Exception();
            }
        }
    }
}
