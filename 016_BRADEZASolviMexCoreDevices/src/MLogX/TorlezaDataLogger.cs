/*
 * Enumerations for logger configuration. Baud rates and log intervals use the real number as their
 * value, so (int)LogIntervals.FifteenMinute is 15, and None is 0 in both. EnumMember values give
 * the serialized labels.
 */
using System;
using System.Runtime.Serialization;


namespace BRADEZA.SolviMex.Core.Devices.MLogX
{
    [Serializable]
    public enum Baudrates
    {
        [EnumMember(Value = "Unbekannt")]
        None = 0,

        [EnumMember(Value = "300 Baud")]
        ThreeHundredBaud = 300,

        [EnumMember(Value = "2400 Baud")]
        TwoThousendFourHundredBaud = 2400,

        [EnumMember(Value = "9600 Baud")]
        NineThousendSixHundredBaud = 9600

    };

    [Serializable]
    public enum LogIntervals
    {
        [EnumMember(Value = "Kein Logging")]
        None = 0,

        [EnumMember(Value = "5 Minuten")]
        FiveMinute = 5,

        [EnumMember(Value = "15 Minuten")]
        FifteenMinute = 15,

        [EnumMember(Value = "60 Minuten")]
        SixtyMinute = 60
    };

    [Serializable]
    public enum Confirmations
    {

            /// <summary>
            /// Values 0 to 4 are set explicitly, so the stored numbers stay the same if members are
            /// reordered.
            /// </summary>
            OK = 0,
            CONF = 1,
            UNCONF = 2,
            READ_ERR = 3,

            /// <summary>
            /// The meter is not read (a new or reset entry).
            /// </summary>
            Disabled = 4

    }

    /// <summary>
    /// Flags combine bitwise: Level | Baudrate is 3, marking which settings are set.
    /// </summary>
    [Serializable]
    [Flags]
    public enum SettingsSet
    {
        None        = 0,
        Level       = 1,
        Baudrate    = 2
    }
    

}
