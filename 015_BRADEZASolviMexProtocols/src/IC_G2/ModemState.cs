/*
 * Modem and network states with explicit values 0 to 16, declared from power and SIM through PIN
 * checks to GSM and then GPRS. The error states 3, 5, 7 to 10, 13 and 16 reappear in LogBook at
 * 2000 plus the value.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum ModemState
    {
        /// <summary>
        /// ModemOK is 0, so an unset ModemState field reads as a working modem.
        /// </summary>
        [EnumMember(Value = "Modem funktionsfähig")]
        ModemOK = 0,

        [EnumMember(Value = "Modem resettet")]
        ModemReset = 1,

        [EnumMember(Value = "Power einschalten...")]
        SwitchPowerOn = 2,

        [EnumMember(Value = "Keine SIM-Karte eingelegt")]
        NoSIM = 3,

        [EnumMember(Value = "Modem Initialisierung")]
        ModemInit = 4,

        [EnumMember(Value = "Modem, Fehler bei der Initialisierung")]
        ModemInitError = 5,

        [EnumMember(Value = "Überprüfung PIN")]
        VerifyPIN = 6,

        [EnumMember(Value = "PIN ungültig")]
        PINError = 7,

        [EnumMember(Value = "SIM gesperrt, PIN2")]
        SIMLockedPIN2 = 8,

        [EnumMember(Value = "SIM gesperrt, PUK")]
        SIMLockedPUK = 9,

        [EnumMember(Value = "SIM gesperrt, PUK2")]
        SIMLockedPUK2 = 10,

        /// <summary>
        /// Each network stage has a start, success and failure member: GSM uses 11 to 13, GPRS uses
        /// 14 to 16.
        /// </summary>
        [EnumMember(Value = "Verbindungsaufbau ins GSM-Netz")]
        GSMInit = 11,

        [EnumMember(Value = "GSM-Verbindung aufgebaut und funktionsfähig")]
        GSMOK = 12,

        [EnumMember(Value = "Keine GSM-Verbindung")]
        NoGSM = 13,

        [EnumMember(Value = "Verbindungsaufbau ins GPRS-Netz")]
        GPRSInit = 14,

        [EnumMember(Value = "GPRS-Verbindung aufgebaut und funktionsfähig")]
        GPRSOK = 15,

        [EnumMember(Value = "GPRS-Profil ungültig")]
        NoGPRS = 16,
    }
}
