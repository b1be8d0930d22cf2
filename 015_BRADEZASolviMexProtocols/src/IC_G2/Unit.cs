/*
 * Measurement units 0 to 8 whose EnumMember text is the unit symbol; values are not ordered by
 * size, e.g. MWh is 8 and follows kJ at 7, while Wh is 4.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum Unit
    {
        [EnumMember(Value = "none")]
        none = 0,

        [EnumMember(Value = "ml")]
        ml = 1,

        [EnumMember(Value = "l")]
        l = 2,

        [EnumMember(Value = "m³")]
        m3 = 3,

        [EnumMember(Value = "Wh")]
        Wh = 4,

        [EnumMember(Value = "kWh")]
        kWh = 5,

        [EnumMember(Value = "J")]
        J = 6,

        [EnumMember(Value = "kJ")]
        kJ = 7,

        [EnumMember(Value = "MWh")]
        MWh = 8,
    }
}
