/*
 * Four alarm settings for an input, each with German EnumMember text; implicit values run 0 to 3,
 * so AlarmOpenBypass's 3 numerically equals AlarmBypass | AlarmOpen even though no Flags attribute
 * is declared.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum AlarmState
    {
        [EnumMember(Value = "Keine Alarmmeldung")]
        NoAlarm,

        [EnumMember(Value = "Alarm bei Brücken des Eingangs")]
        AlarmBypass,

        [EnumMember(Value = "Alarm beim Öffnen des Eingangs")]
        AlarmOpen,

        [EnumMember(Value = "Alarm beim Öffnen und Brücken des Eingangs")]
        AlarmOpenBypass
    }
}
