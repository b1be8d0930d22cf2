/*
 * Result codes of sending an alarm email, each with German EnumMember text. Values are explicit
 * and grouped: 0 to 4 for configuration checks and success, 10 to 12 for login and sender, 20 to
 * 23 for recipients, and 40 to 55 for transfer failures. Every member has a LogBook counterpart at
 * 4000 plus its value, e.g. InvalidLogin 10 matches InvalidUserPassword 4010.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum EmailErrorcode
    {
        /// <summary>
        /// Zero is the default of an unset EmailErrorcode, so an uninitialized field reads as
        /// InvalidSMTPName rather than as success.
        /// </summary>
        [EnumMember(Value = "Ungültiger SMTP-Servername")]
        InvalidSMTPName = 0,

        [EnumMember(Value = "Ungültiger Adresskonfiguration")]
        InvalidAdress = 1,

        [EnumMember(Value = "Ungültiger Konfiguration - Parameter fehlt")]
        InvalidConfig = 2,

        [EnumMember(Value = "Ungültiger Datengröße")]
        InvalidPacketSize = 3,

        /// <summary>
        /// AlarmSendSuccess sits at 4 between failure codes, so success cannot be told apart by a
        /// range check such as value &lt; 10.
        /// </summary>
        [EnumMember(Value = "Alarmmeldung erfolgreich versandt")]
        AlarmSendSuccess = 4,

        [EnumMember(Value = "Benutzern oder Passwort ungültig")]
        InvalidLogin = 10,

        [EnumMember(Value = "Ungültige Identifikationsmethode")]
        InvalidIdentification = 11,

        [EnumMember(Value = "Ungültige Senderadresse")]
        InvalidSendAdress = 12,

        [EnumMember(Value = "Ungültige Empfängeradresse für Alarm 1")]
        InvalidReceiveAlarmOne = 20,

        [EnumMember(Value = "Ungültige Empfängeradresse für Alarm 2")]
        InvalidReceiveAlarmTwo = 21,

        [EnumMember(Value = "Ungültige CC-Empfängeradresse für Alarm 1")]
        InvalidCCAlarmOne = 22,

        [EnumMember(Value = "Ungültige CC-Empfängeradresse für Alarm 2")]
        InvalidCCAlarmTwo = 23,

        /// <summary>
        /// Transfer failures run 40 to 45 and 49 to 55; 46 to 48 have no member, so casting such an
        /// int yields an unnamed value that Enum.IsDefined rejects.
        /// </summary>
        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Bitte prüfen Sie die GSM- oder GPRS-Verbindung")]
        SMTPFailGSM = 40,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Bitte prüfen Sie die TCP-Verbindung")]
        SMTPFailTCP = 41,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Bitte prüfen Sie die TCP-Verbindung zum Server")]
        SMTPFailServerTCP = 42,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Die Sendezeit wurde überschritten")]
        SMTPFailTimeout = 43,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Das Protokoll ist fehlerhaft")]
        SMTPFailProtocol = 44,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Es ist eine Signaländerung auf der DTR-Steuerleitung aufgetreten")]
        SMTPFailDTR = 45,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Es ist ein interner Fehler aufgetreten")]
        SMTPTFailInternalFail = 49,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Beim SMTP-Server ist ein Problem aufgetreten")]
        SMTPFailServer = 50,

        [EnumMember(Value = "SMTP-Übertragung fehlgeschlagen. Es ist zu wenig interner Speicher vorhanden")]
        SMTPFailLowMem = 51,

        [EnumMember(Value = "Timeout der SMTP-Verbindung")]
        SMTPConnTimeout = 52,

        [EnumMember(Value = "Timeout bei der Übertragung der Rohdaten")]
        SMTPRawTimeout = 53,

        [EnumMember(Value = "DNS-Server konnte nicht erreicht werden.")]
        DNSConnFail = 54,

        [EnumMember(Value = "SMTP-Client benötigt Handshake")]
        SMTPHandshake = 55,
    }
}
