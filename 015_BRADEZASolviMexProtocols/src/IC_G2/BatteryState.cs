/*
 * Three charging states with German EnumMember text; values are implicit, 0 to 2 in declaration
 * order, so inserting a member shifts the numbers of later ones.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum BatteryState
    {
        [EnumMember(Value = "Kein Status abrufbar")]
        BatteryNoState,

        [EnumMember(Value = "Ladevorgang gestoppt")]
        BatteryLoadStopped,

        [EnumMember(Value = "Ladevorgang wird ausgeführt")]
        BatteryLoadRun,
    }
}
