using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BRADEZA.SolviMex.Core.Windows.DiskAcces
{
    /// <summary>
    /// The kernel32 calls for raw volume and disk access (Windows only).
    /// </summary>
    internal static class NativeMethods
    {
        internal const uint GenericRead = 0x80000000;
        internal const uint GenericWrite = 0x40000000;
        internal const uint FsctlLockVolume = 0x00090018;
        internal const uint FsctlDismountVolume = 0x00090020;
        internal const uint IoctlDiskGetLengthInfo = 0x0007405C;
        internal const uint IoctlVolumeGetVolumeDiskExtents = 0x00560000;
        private const uint FileShareReadWrite = 0x00000003;
        private const uint OpenExisting = 3;
        private const uint FileFlagWriteThrough = 0x80000000;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
            uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, IntPtr inBuffer, int inBufferSize,
            byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool WriteFile(SafeFileHandle file, byte[] buffer, int numberOfBytesToWrite, out int numberOfBytesWritten, IntPtr overlapped);

        /// <summary>
        /// "E:\" or "e:" gives the volume's device path "\\.\E:"; a device path stays as it is.
        /// </summary>
        internal static string DevicePath(string drive)
        {
            return drive.StartsWith(@"\\.\", StringComparison.Ordinal) ? drive : @"\\.\" + drive.TrimEnd('\\');
        }

        /// <summary>
        /// Opens a volume or disk by its device path; throws when Windows refuses.
        /// </summary>
        internal static SafeFileHandle Open(string devicePath, uint access)
        {
            var handle = CreateFile(devicePath, access, FileShareReadWrite, IntPtr.Zero, OpenExisting, FileFlagWriteThrough, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                var error = new Win32Exception(Marshal.GetLastWin32Error());
                throw new Win32Exception(error.NativeErrorCode, devicePath + ": " + error.Message);
            }
            return handle;
        }

        /// <summary>
        /// Sends a control code without input; the output lands in <paramref name="output"/>. False when it fails.
        /// </summary>
        internal static bool Control(SafeFileHandle device, uint code, byte[] output)
        {
            return DeviceIoControl(device, code, IntPtr.Zero, 0, output, output?.Length ?? 0, out _, IntPtr.Zero);
        }

        /// <summary>
        /// Writes the bytes at the handle's position; throws when Windows refuses.
        /// </summary>
        internal static void Write(SafeFileHandle file, byte[] buffer, int count)
        {
            if (!WriteFile(file, buffer, count, out int written, IntPtr.Zero) || written != count)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
