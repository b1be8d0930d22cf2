using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    /// <summary>
    /// Load profile intervals stored as uint, where each nonzero value is the interval length in
    /// minutes and divides 60 evenly, e.g. TwelveMinutes gives 60 / 12 = 5 records per hour.
    /// </summary>
    public enum LogIntervall : uint
    {
        /// <summary>
        /// NoLoadProfile is 0, so code that divides by the value as minutes must handle it first.
        /// </summary>
        [EnumMember(Value = "Kein Lastprofil")]
        NoLoadProfile = 0,

        [EnumMember(Value = "1 Minuten")]
        OneMinute = 1,

        [EnumMember(Value = "2 Minuten")]
        TwoMinutes = 2,

        [EnumMember(Value = "3 Minuten")]
        ThreeMinutes = 3,

        [EnumMember(Value = "4 Minuten")]
        FourMinutes = 4,

        [EnumMember(Value = "5 Minuten")]
        FiveMinutes = 5,

        [EnumMember(Value = "6 Minuten")]
        SixMinutes = 6,

        [EnumMember(Value = "10 Minuten")]
        TenMinutes = 10,

        [EnumMember(Value = "12 Minuten")]
        TwelveMinutes = 12,

        [EnumMember(Value = "15 Minuten")]
        FifthteenMinutes = 15,

        [EnumMember(Value = "20 Minuten")]
        TwentyMinutes = 20,

        [EnumMember(Value = "30 Minuten")]
        ThirtyMinutes = 30,

        [EnumMember(Value = "60 Minuten")]
        SixtyMinutes = 60,
    }
}
