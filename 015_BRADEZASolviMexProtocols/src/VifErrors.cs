using System.ComponentModel;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// The XML names are the German texts, so renaming them breaks reading stored XML. MESZ is
    /// the summer time, MEZ the standard time; their numbers stay as stored.
    /// </summary>
    public enum TimeBase
    {
        [Description("Weltzeit")]
        [XmlEnum(Name = "Weltzeit")]
        UTC,

        [Description("Mitteleuropäische Sommerzeit")]
        [XmlEnum(Name = "Mitteleuropäische Sommerzeit")]
        MESZ,

        [Description("Mitteleuropäische Zeit")]
        [XmlEnum(Name = "Mitteleuropäische Zeit")]
        MEZ,
    }

    /// <summary>
    /// Verschiedene Inkrementmethoden
    /// </summary>
    public enum IncrementMode
    {
        /// <summary>
        /// Values 0 to 3 are fixed so stored modes keep their meaning.
        /// </summary>
        Absolute = 0,

        Increment = 1,

        Decrement = 2,

        Difference = 3
    }
}
