/*
 * Defines integer status codes as public constants so that callers can compare a returned code
 * against a name. The class has no state and no methods. ERR_NONE is zero, and every other code
 * falls in the unbroken range 519 to 554, one distinct value per name.
 */
namespace FLASHPROARM
{
    public class ARMErrorList
    {
        /// <summary>
        /// Written in hex but equal to decimal 0. It is the only constant here outside the 519
        /// block.
        /// </summary>
        public const int ERR_NONE = 0x0000;
        /// <summary>
        /// Each value is written out by hand, not derived, and each one is one higher than the line
        /// before it. Adding a code means picking an unused number, and the next free one after
        /// this block is 555.
        /// </summary>
        public const int STATUS_SELECTED_MCU_METADATA_ERROR = 519;
        public const int STATUS_SELECTED_WRONG_MCU_ERROR = 520;
        public const int STATUS_UNKNOWN_MCU_ERROR = 521;
        public const int STATUS_JTAG_INIT_ERROR = 522;
        public const int STATUS_JTAG_COMM_ERROR = 523;
        public const int STATUS_TESTED_CLK_FREQ_ERROR = 524;
        public const int STATUS_FW_TYPE_ERR = 525;
        public const int STATUS_FW_VERIFICATION_ERROR = 526;
        public const int STATUS_CHUNK_SIZE_ERROR = 527;
        public const int STATUS_RD_LONG_BLOCK_ERROR = 528;
        public const int STATUS_OTP_WORD_NOT_EMPTY_ERROR = 529;
        public const int STATUS_OTP_BIT_NOT_EMPTY_ERROR = 530;
        public const int STATUS_OTP_ADDR_SIZE_ERROR = 531;
        public const int STATUS_OTP_DATA_VERIFY_ERROR = 532;
        public const int STATUS_OTP_PRG_VERIFY_ERROR = 533;
        public const int STATUS_ADDRESS_OUT_OF_FLASH_SPACE_ERR = 534;
        public const int STATUS_OPEN_FILE_ERROR = 535;
        public const int STATUS_FILE_NAME_ERROR = 536;
        public const int STATUS_WORD_SIZE_ERROR = 537;
        public const int STATUS_TAR_VERIFICATION_ERROR = 538;
        public const int STATUS_TAR_INC_VERIFICATION_ERROR = 539;
        public const int STATUS_SET_PC_ERROR = 540;
        public const int STATUS_FLASH_VIOLATION_ERROR = 541;
        public const int STATUS_FLASH_ADDR_SIZE_ERROR = 542;
        public const int STATUS_ADDR_ALIGNMENT_ERROR = 543;
        public const int STATUS_SIZE_ALIGNMENT_ERROR = 544;
        public const int STATUS_FLASH_WORD_NOT_EMPTY_ERROR = 545;
        public const int STATUS_FLASH_PRG_VERIFY_ERROR = 546;
        public const int STATUS_FLASH_PAGE_ADDR_ERROR = 547;
        public const int STATUS_FLASH_READ_CS_PSA_ERROR = 548;
        public const int STATUS_ERASE_SEGMENT_FAILED = 549;
        public const int STATUS_SET_OPTION_BYTES_FAILED = 550;
        public const int STATUS_LOCKED_DEVICE = 551;
        public const int STATUS_JTAG_NOT_SUPPORTED = 552;
        public const int STATUS_SWD_NOT_SUPPORTED = 553;
        /// <summary>
        /// This is the last and highest code in the block.
        /// </summary>
        public const int STATUS_CORRUPT_CONFIG_ERROR = 554;
    }
}
