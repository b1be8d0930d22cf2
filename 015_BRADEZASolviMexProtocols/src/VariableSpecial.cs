/*
 * Small code sets for error reasons, spacing units and special DIF functions; SpacingUnit values 0
 * to 3 fit in two bits.
 */
using System.ComponentModel;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Alle anderen Fehler
    /// </summary>
    public enum OtherErrors
    {
        [Description("Es ist kein Fehler aufgetreten.")]
        None,

        [Description("Vorzeitiges Ende des Protokolls.")]
        Premature = 0x1C,
    }
    
    /// <summary>
    /// List der Einheiten
    /// </summary>
    public enum SpacingUnit
    {
        Second = 0,
        Minute = 1,
        Hour = 2,
        DayMonth = 3,
    }

    /// <summary>
    /// Alle speziellen Funktionen
    /// </summary>
    public enum SpecialFunctions
    {
        /// <summary>
        /// Every nonzero code ends in low nibble 0xF, so masking with DifMaskData (0x0F) gives 0x0F
        /// for each; e.g. 0x2F &amp; 0x0F = 0x0F, and only the upper bits tell them apart.
        /// </summary>
        None = 0x0,
        
        [Description("Herstellerspezifisch")]
        ManufactureData = 0x0F,
        
        ManufactureDataMoreRecords = 0x1F,
        
        IdleFilter = 0x2F,
        
        GlobalReadout = 0x7F
    }
}
