/*
 * Clock sync modes 0 to 3; per their labels the two automatic modes repeat every three months, and
 * nowAuto3Month also syncs at once.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum NtpSync
    {
        [EnumMember(Value = "Keine Synchronisation")]
        noSync = 0,

        [EnumMember(Value = "Manuelle Synchronisation")]
        manuell = 1,

        [EnumMember(Value = "Alle 3 Monate automatisch synchronisieren")]
        auto3Month = 2,

        [EnumMember(Value = "Jetzt synchronisieren, danach alle 3 Monate automatisch")]
        nowAuto3Month = 3
    }
}
