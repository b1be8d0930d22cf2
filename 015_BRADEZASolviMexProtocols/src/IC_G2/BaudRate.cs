/*
 * Three serial speeds whose numeric values are indexes 0 to 2, not the rates themselves:
 * (int)Baud19200 is 1.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum BaudRate
    {
        [EnumMember(Value = "2400 Baud")]
        Baud2400,

        [EnumMember(Value = "19200 Baud")]
        Baud19200,

        [EnumMember(Value = "115200 Baud")]
        Baud115200,
    }
}
