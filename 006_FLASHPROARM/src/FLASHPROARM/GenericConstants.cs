/*
 * Holds shared integer constants for selector indices, list kinds, sizes, communication modes and
 * programming opcodes, plus a small class that pairs a numeric communication type with a name. The
 * COMM_ values combine an interface bit (0x10 or 0x20) with a speed in the low bits by bitwise OR.
 */
using System;

namespace FLASHPROARM
{
    public class GenericConstants
    {
        public const int MAX_FPA_INDEX = 64;
        public const int ALL_ACTIVE_FPA = 0;

        public const int CONFSEL_VALIDATE = 0;
        public const int CONFSEL_VALUE = 1;
        public const int CONFSEL_MIN = 2;
        public const int CONFSEL_MAX = 3;
        public const int CONFSEL_DEFAULT = 4;

        public const int MCU_VENDOR_LIST = 0;
        public const int MCU_FAMILY_LIST = 1;
        public const int MCU_GROUP_LIST = 2;
        public const int MCU_NAME_LIST = 3;
        public const int DEVICE_NAME_SIZE = 20;
        public const int MCU_DATA_SIZE = 20;

        public const int COMM_JTAG = 0x00000010;
        public const int COMM_SWD = 0x00000020;
        /// <summary>
        /// COMM_SLOW is zero, so ORing it changes nothing: COMM_JTAG_SLOW equals 0x10 and
        /// COMM_SWD_SLOW equals 0x20.
        /// </summary>
        public const int COMM_SLOW = 0x00000000;
        public const int COMM_MEDIUM = 0x00000001;
        public const int COMM_FAST = 0x00000002;
        public const int COMM_JTAG_SLOW = (COMM_JTAG | COMM_SLOW);
        public const int COMM_JTAG_MED = (COMM_JTAG | COMM_MEDIUM);
        /// <summary>
        /// For example, 0x10 | 0x02 = 0x12. The speed uses bits 0–1 and the interface uses bits
        /// 4–5, so the two never overlap.
        /// </summary>
        public const int COMM_JTAG_FAST = (COMM_JTAG | COMM_FAST);
        public const int COMM_SWD_SLOW = (COMM_SWD | COMM_SLOW);
        public const int COMM_SWD_MED = (COMM_SWD | COMM_MEDIUM);
        public const int COMM_SWD_FAST = (COMM_SWD | COMM_FAST);

        public const int PROG_OPCODE_VERIFY_ACCESS = 1;
        public const int PROG_OPCODE_FLASH_ERASE = 2;
        public const int PROG_OPCODE_FLASH_BLANK_CHECK = 3;
        public const int PROG_OPCODE_FLASH_SELECTED_BLANK_CHECK = 4;
        public const int PROG_OPCODE_FLASH_WRITE = 5;
        public const int PROG_OPCODE_FLASH_VERIFY = 6;
        public const int PROG_OPCODE_FLASH_READ = 7;
        public const int PROG_OPCODE_LOCK_MCU = 8;
        public const int PROG_OPCODE_UNLOCK_MCU = 9;
        public const int PROG_OPCODE_START_APP = 10;
    }
    /// <summary>
    /// The constructor sets both public fields, and they stay writable afterward. Because type is
    /// UInt32 while the COMM_ constants are int, passing one in needs a cast.
    /// </summary>
    public class Communication_type
    {
        public UInt32 type;
        public String name;
        public Communication_type(UInt32 type, String name)
        {
            this.type = type;
            this.name = name;
        }
    }

}
