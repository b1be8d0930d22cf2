/*
 * Two alarm reporting choices with German EnumMember text; values follow declaration order, so
 * OnceADay is 0 and EveryEvent is 1.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum AlarmFrequency
    {
        [EnumMember(Value = "Eine Alarmmeldung / Tag")]
        OnceADay,
        [EnumMember(Value = "Alarmmeldung bei jedem Ereignis")]
        EveryEvent
    }
}
