/*
 * Bit masks for fields of M-Bus DIF, DIFE and VIF bytes, plus a single-space string constant.
 */
namespace BRADEZA.SolviMex.Protocols
{
    public static class MBusConstants
    {
        #region -- Public Constants --

        public const int DifExtensiionMaskTariff = 0x30;
        
        public const int DifExtensionMaskDevice = 0x40;
        
        public const int DifExtensionMaskStorageNumber = 0x0F;
        
        public const int DifMaskData = 0x0F;
        
        public const int DifMaskFunction = 0x30;
        
        public const int DifMaskStorageNumber = 0x40;
        
        public const int ManufactureMask = 0x1F;
        
        public const string WhiteSpace = " ";
        
        /// <summary>
        /// Bit 7 marks that an extension byte follows: 0x84 &amp; WithExtention is 0x80, and 0x84
        /// &amp; WithoutExtention leaves 0x04.
        /// </summary>
        public const int WithExtention = 0x80;
        
        public const int WithoutExtention = 0x7F;

        #endregion
    }
}
