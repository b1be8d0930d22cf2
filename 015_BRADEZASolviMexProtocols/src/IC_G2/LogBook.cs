/*
 * Logbook event codes with German EnumMember text, grouped by thousands: 1xxx counter, 2xxx modem,
 * 3xxx FTP, 4xxx email, 5xxx battery, 6xxx clock sync, 7xxx device. Within some blocks the last
 * digits repeat the code of a matching status enum: ModemState for 2xxx, FtpState for 3xxx,
 * EmailErrorcode for 4xxx. Values are sparse, so an int cast from an unlisted number such as 3001
 * gives an unnamed value that Enum.IsDefined rejects; the underlying type is the default int.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum LogBook
    {
        /// <summary>
        /// Empty is 0, the default of an unset LogBook field, and lies outside every thousands
        /// block.
        /// </summary>
        [EnumMember(Value = "")]
        Empty = 0,

        [EnumMember(Value = "Zähler Überlauf")]
        CounterOneOverflow = 1001,

        /// <summary>
        /// 2003 to 2016 equal 2000 plus the ModemState value, e.g. NoSIM 3 becomes 2003 and NoGPRS
        /// 16 becomes 2016.
        /// </summary>
        [EnumMember(Value = "Keine SIM-Karte eingelegt")]
        NoSIM = 2003,

        [EnumMember(Value = "Modem Initialisierungsfehler")]
        ModemInitialError = 2005,

        [EnumMember(Value = "PIN ungültig")]
        PINInvalid = 2007,

        [EnumMember(Value = "SIM gesperrt PIN2")]
        PIN2Invalid = 2008,

        [EnumMember(Value = "SIM gesperrt PUK")]
        PUKInvalid = 2009,

        [EnumMember(Value = "SIM gesperrt PUK2")]
        PUK2Invalid = 2010,

        [EnumMember(Value = "Keine GSM-Verbindung")]
        NoGSM = 2013,

        [EnumMember(Value = "GPRS-Profil ungültig")]
        GprsInvalid = 2016,

        /// <summary>
        /// 2020 and 2021 have no ModemState counterpart, since ModemState ends at 16.
        /// </summary>
        [EnumMember(Value = "Keine Verbindung. Signalstärke zu gering.")]
        GprsNoConnectiondB = 2020,

        [EnumMember(Value = "Verbindungsaufbau. Signalstärke ausreichend.")]
        GprsConnectiondB = 2021,

        /// <summary>
        /// 3000 to 3008 equal 3000 plus the FtpState value; FtpState members 1, 3, 7 and 9 have no
        /// entry here.
        /// </summary>
        [EnumMember(Value = "Upload auf FTP-Server erfolgreich")]
        FTPUploadSuccess = 3000,

        [EnumMember(Value = "FTP Initialisierung Fehler")]
        FtpInitFailure = 3002,

        [EnumMember(Value = "Keine Verbindung zum FTP-Server")]
        NoFtpConnection = 3004,

        [EnumMember(Value = "FTP-Server: Benutzer unbekannt")]
        FtpInvaldUser = 3005,

        [EnumMember(Value = "FTP-Server: Passwort falsch")]
        FtpInvalidPassword = 3006,

        [EnumMember(Value = "FTP-Server: Dateifehler")]
        DataError = 3008,

        /// <summary>
        /// 4000 to 4055 equal 4000 plus the EmailErrorcode value for every member of that enum,
        /// e.g. SMTPFailTimeout 43 becomes SMTPTimeout 4043.
        /// </summary>
        [EnumMember(Value = "Ungültiger SMTP-Servername")]
        InvalidSMTPServer = 4000,

        [EnumMember(Value = "Email-Server: Ungültige Adress-Identifikation")]
        InvalidAdress = 4001,

        [EnumMember(Value = "Email-Server: Ungültige Konfiguration, Parameter fehlt")]
        InvalidSMTPConfig = 4002,

        [EnumMember(Value = "Ungültige Datengröße")]
        InvalidDataSize = 4003,

        [EnumMember(Value = "Alarmmeldung erfolgreich versandt")]
        AlarmSendSuccess = 4004,

        [EnumMember(Value = "Email-Server: Benutzer oder Passwort ungültig")]
        InvalidUserPassword = 4010,

        [EnumMember(Value = "Email-Server: Ungültige Identifikationsmethode")]
        InvalidIdentification = 4011,

        [EnumMember(Value = "Ungültige Email-Senderadresse")]
        InvalidSender = 4012,

        [EnumMember(Value = "Ungültige Email-Empfängeradresse 1")]
        InvalidReceiver1 = 4020,

        [EnumMember(Value = "Ungültige Email-Empfängeradresse 2")]
        InvalidReceiver2 = 4021,

        [EnumMember(Value = "Ungültige Email-CC-Empfängeradresse 1")]
        InvalidCC1 = 4022,

        [EnumMember(Value = "Ungültige Email-CC-Empfängeradresse 2")]
        InvalidCC2 = 4023,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, überprüfen Sie die GSM- und GPRS-Verbindung")]
        CheckGSMGPRS = 4040,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, überprüfen Sie die TCP-Verbindung")]
        CheckTCP = 4041,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, überprüfen Sie die Verbindung zum SMTP-Server")]
        CheckSMTPConnection = 4042,

        [EnumMember(Value = "Timeout bei der SMTP Übertragung")]
        SMTPTimeout = 4043,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, fehlerhaftes Protokoll")]
        SMTPConnectionProtocol = 4044,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, Signaländerung an DTR Steuerleitung")]
        SMTPConnectionDTR = 4045,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, Interner Fehler")]
        SMTPConnectionInternalError = 4049,

        [EnumMember(Value = "SMTP-Server Problem")]
        SMTPServerFail = 4050,

        [EnumMember(Value = "SMTP Übertragung fehlgeschlagen, nicht genug interene Speicher verfügbar")]
        SMTPConnectionInternalMemory = 4051,

        [EnumMember(Value = "Timeout bei SMTP-Verbindung")]
        SMTPConnectionTimeout = 4052,

        [EnumMember(Value = "SMTP-Rohdaten Übertragungstimeout")]
        SMTPRareDataTimeout = 4053,

        [EnumMember(Value = "DNS-Adressfehler oder Fehler bei der Adressauflösung")]
        DNSError = 4054,

        [EnumMember(Value = "Hardware Handshake mit dem SMTP-Client benötigt")]
        HWHandshakeNeeded = 4055,

        /// <summary>
        /// 5001 to 5003 are not offsets of BatteryState: ChargingStarted 5001 does not equal 5000
        /// plus BatteryLoadRun 2.
        /// </summary>
        [EnumMember(Value = "Ladevorgang gestartet")]
        ChargingStarted = 5001,

        [EnumMember(Value = "Ladevorgang beendet")]
        ChargingEnded = 5002,

        [EnumMember(Value = "Primärzellenspannung < 3V")]
        PrimeCellLower3V = 5003,

        /// <summary>
        /// 6001 to 6004 log NTP and service clock synchronisation; they are not offsets of
        /// NtpState, whose noConnToNTP is 2 while the matching entry here is 6002.
        /// </summary>
        [EnumMember(Value = "NTP-Synchronisation gestartet")]
        NTPSyncStarted = 6001,

        [EnumMember(Value = "NTP-Server nicht erreicht")]
        NoNTPServerReached = 6002,

        [EnumMember(Value = "Uhr über NTP-Service synchronisiert")]
        ClockSyncNTP = 6003,

        [EnumMember(Value = "Uhr über Service-Schnittstelle synchronisiert")]
        ClockSyncService = 6004,

        /// <summary>
        /// The 7xxx block holds device events from 7000 to 7005 and has no status enum counterpart.
        /// </summary>
        [EnumMember(Value = "PowerUp.")]
        PowerUp = 7000,

        [EnumMember(Value = "Konfiguration geändert.")]
        ConfigDeleted = 7001,

        [EnumMember(Value = "Logbuch gelöscht.")]
        LogDeleted = 7002,

        [EnumMember(Value = "Lastgang gelöscht.")]
        LoadProfilDeleted = 7003,

        [EnumMember(Value = "Stichtagswerte gelöscht.")]
        DueDateDeleted = 7004,

        [EnumMember(Value = "Daten konnten nicht aus dem EEPROM geladen werden.")]
        ErrorOnEEPROM = 7005,
    }
}
