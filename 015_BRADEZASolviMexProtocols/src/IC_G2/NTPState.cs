/*
 * NTP connection states 0 to 3 with German labels; OK is 0, so an unset NtpState reads as
 * error-free.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum NtpState
    {
        [EnumMember(Value = "Kein Fehler mit der Verbindung zum NTP-Server")]
        OK = 0,

        [EnumMember(Value = "Uhrzeit ungültig")]
        invalidTime = 1,

        [EnumMember(Value = "NTP-Server konnte nicht erreicht werden")]
        noConnToNTP = 2,

        [EnumMember(Value = "NTP-Zeit wird abgefragt....")]
        callNTPServer = 3
    }
}
