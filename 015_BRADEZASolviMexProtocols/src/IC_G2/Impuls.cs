/*
 * Pulse weightings for a meter input: each value is the number of liters per pulse, so 12 pulses
 * at TwentyFiveLiter give 12 × 25 = 300 liters.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum Impuls
    {
        /// <summary>
        /// None is 0 and labelled user-defined, so multiplying pulses by it yields 0 rather than a
        /// volume.
        /// </summary>
        [EnumMember(Value = "Benutzerdefiniert")]
        None = 0,

        [EnumMember(Value = "1 Liter = 1 Impuls")]
        OneLiter = 1,

        [EnumMember(Value = "10 Liter = 1 Impuls")]
        TenLiter = 10,

        [EnumMember(Value = "25 Liter = 1 Impuls")]
        TwentyFiveLiter = 25,

        [EnumMember(Value = "50 Liter = 1 Impuls")]
        FiftyLiter = 50,

        [EnumMember(Value = "100 Liter = 1 Impuls")]
        HundredLiter = 100,

        [EnumMember(Value = "250 Liter = 1 Impuls")]
        TwoHundredFiftyLiter = 250,

        [EnumMember(Value = "500 Liter = 1 Impuls")]
        FiveHundredLiter = 500,

        [EnumMember(Value = "1000 Liter = 1 Impuls")]
        ThusendLiter = 1000,
    }
}
