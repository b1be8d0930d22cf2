using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace BRADEZA.SolviMex.Core.Controller.Segger
{
    /// <summary>
    /// Drives a SEGGER J-Link probe through the vendor's JLinkARM library, loaded at run time by
    /// <see cref="NativeMethods"/>. Each method calls the export of the same name (without the
    /// leading underscore). While the library or an export is missing, the calls throw a
    /// <see cref="Win32Exception"/>; <see cref="_JLINKARM_IsOpen"/> then reports false.
    /// </summary>
    public class SeggerProgrammer : IDisposable
    {
        /// <summary>
        /// The vendor's library for the process (JLink_x64.dll in a 64-bit one, JLinkARM.dll otherwise),
        /// found beside the program or on the search path.
        /// </summary>
        public static readonly string LibraryName = Environment.Is64BitProcess ? "JLink_x64.dll" : "JLinkARM.dll";

        private IntPtr library;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int IntCall();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int IntArgCall(int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VoidCall();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void VoidArgCall(int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr OpenCall();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetListCall(int hostIFs, ref JLINKARM_EMU_CONNECT_INFO info, int maxInfos);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int ExecCommandCall(string command, StringBuilder error, int errorSize);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int DownloadFileCall(string fileName, uint address);

        public SeggerProgrammer()
        {
            library = NativeMethods.LoadLibrary(LibraryName);
        }

        ~SeggerProgrammer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Lists the probes on the host interface; returns the number found (negative on error).
        /// </summary>
        public int _JLINKARM_EMU_GetList(JLINKARM_HostIFs hostIFs, ref JLINKARM_EMU_CONNECT_INFO info, int maxInfos)
        {
            return Export<GetListCall>("JLINKARM_EMU_GetList")((int)hostIFs, ref info, maxInfos);
        }

        /// <summary>
        /// Selects the USB probe with the serial number; negative when there is none.
        /// </summary>
        public int _JLINKARM_EMU_SelectByUSBSN(int serialNumber)
        {
            return Export<IntArgCall>("JLINKARM_EMU_SelectByUSBSN")(serialNumber);
        }

        public bool _JLINKARM_IsOpen()
        {
            return library != IntPtr.Zero && Export<IntCall>("JLINKARM_IsOpen")() != 0;
        }

        /// <summary>
        /// Opens the selected probe; the library answers null on success, else its error text.
        /// </summary>
        public bool _JLINKARM_Open()
        {
            return Export<OpenCall>("JLINKARM_Open")() == IntPtr.Zero;
        }

        /// <summary>
        /// Tells the probe the target controller by its device name ("device = name").
        /// </summary>
        public bool _JLINKARM_SelectDevice(string device)
        {
            var error = new StringBuilder(256);
            int result = Export<ExecCommandCall>("JLINKARM_ExecCommand")("device = " + device, error, error.Capacity);
            return result >= 0 && error.Length == 0;
        }

        /// <summary>
        /// Selects the target interface (0 JTAG, 1 SWD); 0 on success.
        /// </summary>
        public int _JLINKARM_TIF_Select(int targetInterface)
        {
            return Export<IntArgCall>("JLINKARM_TIF_Select")(targetInterface);
        }

        /// <summary>
        /// The interface speed in kHz.
        /// </summary>
        public void _JLINKARM_SetSpeed(int speed)
        {
            Export<VoidArgCall>("JLINKARM_SetSpeed")(speed);
        }

        public bool _JLINKARM_IsHalted()
        {
            return Export<IntCall>("JLINKARM_IsHalted")() > 0;
        }

        /// <summary>
        /// Halts the core; the library answers 0 on success.
        /// </summary>
        public bool _JLINKARM_Halt()
        {
            return Export<IntCall>("JLINKARM_Halt")() == 0;
        }

        public bool _JLINK_EMU_IsConnected()
        {
            return Export<IntCall>("JLINKARM_EMU_IsConnected")() != 0;
        }

        /// <summary>
        /// Connects to the target; negative on error.
        /// </summary>
        public int _JLINKARM_Connect()
        {
            return Export<IntCall>("JLINKARM_Connect")();
        }

        public int _JLINKARM_Reset()
        {
            return Export<IntCall>("JLINKARM_Reset")();
        }

        /// <summary>
        /// Erases the whole flash; negative on error.
        /// </summary>
        public int _JLINKARM_Erase()
        {
            return Export<IntCall>("JLINK_EraseChip")();
        }

        /// <summary>
        /// Writes the file (bin, hex, elf) to the target at the address.
        /// </summary>
        public bool _JLINK_DownloadFile(string fileName, uint address)
        {
            return Export<DownloadFileCall>("JLINK_DownloadFile")(fileName, address) >= 0;
        }

        public void _JLINKARM_Go()
        {
            Export<VoidCall>("JLINKARM_Go")();
        }

        public void _JLINKARM_Close()
        {
            Export<VoidCall>("JLINKARM_Close")();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (library != IntPtr.Zero)
            {
                NativeMethods.FreeLibrary(library);
                library = IntPtr.Zero;
            }
        }

        private T Export<T>(string name) where T : Delegate
        {
            if (library == IntPtr.Zero)
            {
                throw new Win32Exception($"{LibraryName} konnte nicht geladen werden.");
            }

            IntPtr function = NativeMethods.GetProcAddress(library, name);
            if (function == IntPtr.Zero)
            {
                throw new Win32Exception($"{LibraryName} enthält {name} nicht.");
            }

            return Marshal.GetDelegateForFunctionPointer<T>(function);
        }
    }
}
