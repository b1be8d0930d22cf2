using System;
namespace BRADEZA.SolviMex.Core.Controller.Segger
{
    #region CPU BOARD
    public enum JLINKARM_HostIFs : uint
    {
        JLINKARM_HOSTIF_IP = 0,    ///< Connection via IP
        JLINKARM_HOSTIF_USB = 1    ///< Connection via USB
    }

    /// <summary>
    /// Pack = 1 removes all alignment padding, so the field order and widths here must match the
    /// native record byte for byte. For example, the 8-byte Time_us follows the 4-byte Time with no
    /// gap.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public unsafe struct JLINKARM_EMU_CONNECT_INFO
    {
        public uint Serialnumber;    ///< Serial number of the probe
        /// <summary>
        /// This is kept as uint rather than the enum so the field width stays fixed at 4 bytes;
        /// cast it to JLINKARM_HostIFs to compare.
        /// </summary>
        public uint Connection;      ///< Connection is JLINKARM_HOSTIF_USB or JLINKARM_HOSTIF_IP
        public uint USBAdress;

        public JLINKARM_EMU_CONNECT_INFO_aIPAddr aIPAddr;       ///< IP address of the probe if connected (Connection == JLINKARM_HOSTIF_IP)

        public int Time;  ///< The time [s] since pc time 1.1.1970 (UTC)
        public ulong Time_us;    ///< Expands Time in us

        public uint HWVersion;    ///< HW version of the probe in BCD format. Example: 
                          ///  - 0x30407 => 3.04g
                          ///  - 0x60000 => 6.00a

        public JLINKARM_EMU_CONNECT_INFO_abMACAddr abMACAddr;  ///< MAC address. Array of 6 bytes

        public JLINKARM_EMU_CONNECT_INFO_acProduct acProduct; ///< Name of probe (e.g. "J-Link", "J-Trace" , "J-Trace Cortex-M", "EDU PRO")
        public JLINKARM_EMU_CONNECT_INFO_acNickName acNickName;  ///< Name of probe (e.g. "J-Link #42 w/IP")
        public JLINKARM_EMU_CONNECT_INFO_acFWString acFWString;  ///< Firmware version and all additional information (e.g.: IP address  ) of the probe
        /// <summary>
        /// Under the struct's default ANSI charset, these char fields marshal as one byte each even
        /// though char is two bytes in managed memory. Changing the CharSet would shift every later
        /// field.
        /// </summary>
        public char IsDHCPAssignedIP;       ///!< Obsolete! 
        public char IsDHCPAssignedIPIsValid;///!< DEPRECATED! IP address was assigned via 0: static IP, 1: DHCP
        public char NumIPConnections;       ///!< DEPRECATED! Number of established connections to probe
        public char NumIPConnectionsIsValid;///!< DEPRECATED! Validity of NumIPConnections (#(Connections) at the time of Probe Data fetch)
        public JLINKARM_EMU_CONNECT_INFO_aPadding aPadding; ///< 34 bytes padding. Set 0!

        /// <summary>
        /// Only Size reserves the whole buffer. The single field is the first element, and the rest
        /// must be reached through its address.
        /// </summary>
        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
        public struct JLINKARM_EMU_CONNECT_INFO_aIPAddr
        {
            public byte FixedElementField;
        }

        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 34)]
        public struct JLINKARM_EMU_CONNECT_INFO_aPadding
        {
            public byte FixedElementField;
        }

        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 6)]
        public struct JLINKARM_EMU_CONNECT_INFO_abMACAddr
        {
            public byte FixedElementField;
        }

        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 224)]
        public struct JLINKARM_EMU_CONNECT_INFO_acFWString
        {
            /// <summary>
            /// Size here counts bytes, not characters, so the marshaled text length follows the
            /// charset.
            /// </summary>
            public char FixedElementField;
        }

        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
        public struct JLINKARM_EMU_CONNECT_INFO_acNickName
        {
            public char FixedElementField;
        }

        [System.Runtime.CompilerServices.UnsafeValueType]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
        public struct JLINKARM_EMU_CONNECT_INFO_acProduct
        {
            public char FixedElementField;
        }
    }
    #endregion

    #region CPU BOARD　Segger プリント基板
    public static class NativeMethods
    {
        //----WinAPI系--

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// GetProcAddress takes an ANSI name, which the default string marshaling supplies. It
        /// returns IntPtr.Zero when the export is absent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);
    }

    #endregion
}
