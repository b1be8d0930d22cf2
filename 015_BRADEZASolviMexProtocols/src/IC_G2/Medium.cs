using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    /// <summary>
    /// Metered media as uint values 0 to 7 with German EnumMember text; Miscellaneous is 0 and
    /// therefore also the default of an unset Medium field.
    /// </summary>
    public enum Medium : uint
    {
        [EnumMember(Value = "diverse")]
        Miscellaneous = 0,

        [EnumMember(Value = "Öl")]
        Oil = 1,

        [EnumMember(Value = "elekt. Strom")]
        Electricity = 2,

        [EnumMember(Value = "Gas")]
        Gas = 3,

        [EnumMember(Value = "Wärme")]
        Heat = 4,

        [EnumMember(Value = "Dampf")]
        Steam = 5,

        [EnumMember(Value = "Wasser (warm)")]
        Warmwater = 6,

        [EnumMember(Value = "Wasser (kalt)")]
        Coldwater = 7,
    }
}
