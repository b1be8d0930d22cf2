/*
 * Enumerations of byte codes for a long- and short-frame master/slave protocol. They cover
 * control-field functions, control-information codes, the length encodings and functions of a data
 * information field, and data, application and extension error codes. They also hold extension
 * indicators. Values are written in hex, so a code byte can be cast to the matching enum and
 * compared. Several enums attach German System.ComponentModel Description texts, which reflection
 * can read as labels; ControlInformationField has none. No enum carries the Flags attribute, so a
 * value that names no member prints as a number.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Steuerfeld C von LongFrame und ShortFrame
    /// </summary>
    public enum ControlFieldFunctions
    {
        /// <summary>
        /// None (0x00) is the only member of this enum without a Description.
        /// </summary>
        None = 0x00,

        [Description("Initialisierung des Slaves")]
        SndNke = 0x40,                      //Initialisierung des Slaves

        /// <summary>
        /// Each request pair here differs only in bit 0x20: 0x53 and 0x73 here, then 0x5B/0x7B and
        /// 0x5A/0x7A below, and the lower value carries the "Erfolgreiche" description.
        /// </summary>
        [Description("Erfolgreiches Senden von Benutzerdaten zum Slave")]
        SndUDLong = 0x53,
        [Description("Senden von Benutzerdaten zum Slave")]
        SndUDControl = 0x73,

        [Description("Erfolgreiche Anfrage von Klasse 2 Daten")]
        ReqUDClass25B = 0x5B,
        [Description("Anfrage von Klasse 2 Daten")]
        ReqUDClass27B = 0x7B,

        [Description("Erfolgreiche Anfrage von Klasse 1 Daten")]
        ReqUDClass15A = 0x5A,
        [Description("Anfrage von Klasse 1 Daten")]
        ReqUDClass17A = 0x7A,

        /// <summary>
        /// RspUD and the three members after it share the SndNke Description text, so a label
        /// lookup cannot tell these five apart; their values are 0x08 plus 0x10 times 0 to 3.
        /// </summary>
        [Description("Initialisierung des Slaves")]
        RspUD = 0x08,
        [Description("Initialisierung des Slaves")]
        RspUDNoFurtherData = 0x18,
        [Description("Initialisierung des Slaves")]
        RspUDTransmitClass1 = 0x28,         //Bit C Flag
        [Description("Initialisierung des Slaves")]
        RspUDTransmitClass1NoData = 0x38,   //Bit C Flag
    }

    //Steuerbyte im Long- und Shortframe
    public enum ControlInformationField
    {
        None = 0x00,

        AppReset = 0x50,

        //Daten- übertragung an Slave
        DataSendM1 = 0x51,
        /// <summary>
        /// Each M2 code is its M1 code plus 0x04, as with SelectSlaveM1/M2 (0x52/0x56) and the
        /// respond pairs (0x72/0x76, 0x73/0x77).
        /// </summary>
        DataSendM2 = 0x55,

        //Message an Slave
        SelectSlaveM1 = 0x52,
        SyncronizeAction = 0x54,
        SelectSlaveM2 = 0x56,

        //Datenübergabe vom Slave
        ReportGeneralError = 0x70,
        ReportAlarm = 0x71,

        RespondVariableDataMode1 = 0x72,
        RespondVariableDataMode2 = 0x76,
        RespondFixDataMode1 = 0x73,
        RespondFixDataMode2 = 0x77,

        // Names the header interpreter reads: the variable data carry the 12-byte long header
        // (an encryption shows in its signature), the fixed data the fixed header.
        VariableDataTelegram = 0x72,
        /// <summary>
        /// This shares 0x72 with VariableDataTelegram and RespondVariableDataMode1, so C# allows
        /// only one of the three as a case label in a switch, and ToString on 0x72 may return any
        /// of these names.
        /// </summary>
        VariableEncryptedDataTelegram = 0x72,
        VariableEncryptedData3TelegramAlternative = 0x76,
        FixedDateAndDataTelegram = 0x73,
        FixedDateEncryptedDataTelegram1 = 0x77,

        //UserDataHeader
        NoDataHeader = 0x78,
        /// <summary>
        /// ShortDataHeader and NoDataHeader sit at 0x7A and 0x78, inside the same 0x7x range as the
        /// respond codes above.
        /// </summary>
        ShortDataHeader = 0x7A,

        // Extended Link Reset, Communication Control
        Set300Baud = 0xB8,
        /// <summary>
        /// Each baud step doubles the rate and adds one to the code, so 0xB8 + n selects 300 × 2^n
        /// baud; for example, Set2400Baud is 0xB8 + 3 = 0xBB.
        /// </summary>
        Set600Baud = 0xB9,
        Set1200Baud = 0xBA,
        Set2400Baud = 0xBB,
        Set4800Baud = 0xBC,
        Set9600Baud = 0xBD,
        Set19200Baud = 0xBE,
        Set38400Baud = 0xBF,

        //Extended Link Reset, Application Control
        ReqReadOut = 0xB1,
        /// <summary>
        /// Application-control codes run from 0xB1 to 0xB5, just below the baud-rate block that
        /// starts at 0xB8.
        /// </summary>
        SendUserData = 0xB2,
        InitTestCalibration = 0xB3,
        ReadEeprom = 0xB4,
        SoftwareTest = 0xB5,
    }

    /// <summary>
    /// DIF Länge
    /// </summary>
    public enum DifLengthEncodings
    {
        /// <summary>
        /// Each value from 0x00 to 0x0F appears exactly once, so any value masked to its low four
        /// bits maps to a member.
        /// </summary>
        [Description("Keine Daten")]
        NoData = 0x00,
        [Description("8 Bit")]
        Value8Bit = 0x01,
        [Description("16 Bit")]
        Value16Bit = 0x02,
        [Description("24 Bit")]
        Value24Bit = 0x03,
        [Description("32 Bit")]
        Value32Bit = 0x04,
        /// <summary>
        /// Real32Bit is the only member of this enum without a Description.
        /// </summary>
        Real32Bit = 0x05,
        [Description("48 Bit")]
        Value48Bit = 0x06,
        [Description("64 Bit")]
        Value64Bit = 0x07,
        [Description("Auslesung")]
        Readout = 0x08,
        [Description("BCD 2")]
        Bcd2Digit = 0x09,
        [Description("BCD 4")]
        Bcd4Digit = 0X0A,
        [Description("BCD 6")]
        Bcd6Digit = 0X0B,
        [Description("BCD 8")]
        Bcd8Digit = 0X0C,
        [Description("Variable Länge")]
        VarLength = 0X0D,
        [Description("BCD 12")]
        Bcd12Digit = 0X0E,
        [Description("Sonderfunktion")]
        SpecialFunction = 0X0F,
    }

    /// <summary>
    /// Datenexception in den Nutzdaten
    /// </summary>
    public enum DataErrors
    {
        /// <summary>
        /// The codes run from 0x15 to 0x18 beside None at 0x00, so a value from 0x01 to 0x14 cast
        /// to this type names no member.
        /// </summary>
        [Description("Es ist kein Fehler aufgetreten.")]
        None = 0x00,
        [Description("Keine Daten verfügbar oder undefinierter Wert.")]
        NoData = 0x15,
        [Description("Mehr Daten als Speicherplatz vorhanden.")]
        DataOverflow = 0x16,
        [Description("Zu wenig Daten verfügbar.")]
        DataUnderflow = 0x17,
        [Description("Fehlerhafte Daten vorhanden.")]
        DataError = 0x18,
    }

    /// <summary>
    /// Applikations-Fehler
    /// </summary>
    public enum ApplicationFaults
    {
        /// <summary>
        /// Four consecutive codes, 0x00 to 0x03, with NoError as the zero value.
        /// </summary>
        [Description("Kein Fehler.")]
        NoError = 0x00,
        [Description("Anwendung beschäftigt.")]
        ApplicationBusy = 0x01,
        [Description("Beliebiger Anwendungsfehler.")]
        AnyAppError = 0x02,
        [Description("Ungewöhnlicher Zustand/Alarm.")]
        UnusualCondition = 0x03
    }

    /// <summary>
    /// DIF-Funktion
    /// </summary>
    public enum DifFunctions
    {
        /// <summary>
        /// These four codes, 0x00 to 0x03, fill every value that two bits can hold.
        /// </summary>
        [Description("Momentanwert")]
        InstantaneousValue = 0x00,
        [Description("Maximumwert")]
        MaximumValue = 0x01,
        [Description("Minimalwert")]
        MinimumValue = 0x02,
        [Description("Fehlerwertwert")]
        ValueDuringError = 0x03
    }

    /// <summary>
    /// DIFE Exceptions
    /// </summary>
    public enum DifErrors
    {
        /// <summary>
        /// Codes run in sequence from 0x00 to 0x07, with None as the zero value.
        /// </summary>
        [Description("Es ist kein Fehler aufgetreten.")]
        None = 0x00,
        [Description("Zu viele Dif-Erweiterungen implementiert.")]
        TooManyDifE = 0x01,
        [Description("Die Storagenummer ist nicht implementiert.")]
        NotStorageNumber = 0x02,
        [Description("Die Unitnummer ist nicht implementiert.")]
        NotUnitNumber = 0x03,
        [Description("Die Tarifnummer ist nicht implementiert.")]
        NotTarifNumber = 0x04,
        [Description("Die Funktion ist nicht implementiert.")]
        NotFunction = 0x05,
        [Description("Die Daten-Klasse ist nicht implementiert.")]
        NotDataClass = 0x06,
        [Description("Die Datengröße ist nicht implementiert.")]
        NotDataSize = 0x07,
    }

    /// <summary>
    /// FIB-Erweiterungsbits
    /// </summary>
    public enum FBExtensionIndicators
    {
        /// <summary>
        /// Values are sparse (0x00, 0x04, 0x0A, and so on), so a cast from an arbitrary byte can
        /// give a value with no named member; Enum.IsDefined tells whether the value is one.
        /// </summary>
        [Description("Energie")]
        Energie = 0x00,
        [Description("Blindenergie")]
        ReactiveEnergy = 0x04,
        [Description("Scheinenergie")]
        ApparentEnergy = 0x0A,
        [Description("Setze Identifikationsparameter")]
        IdentificationParameter = 0x0B,
        [Description("Modell / Version")]
        ModelVersion = 0x0C,
        [Description("Hardwareversion")]
        HardwareVersion = 0x0D,
        [Description("Firmwareversion")]
        FirmwareVersion = 0x0E,
        [Description("Softwareversion")]
        SoftwareVersion = 0x0F,
        [Description("Kundenstandort")]
        CustomerAdress = 0x10,
        [Description("Kunde")]
        Customer = 0x11,
        [Description("Passwort")]
        Passwort = 0x16,
        [Description("Fehlerflags")]
        Error = 0x17,
        [Description("Digitaler Ausgang")]
        DigitalOutput = 0x1A,
        [Description("Digitaler Eingang")]
        DigitalInput = 0x1B,
        [Description("Baudrate")]
        Baudrate = 0x1C,
        [Description("Antwortzeit")]
        AknowledgeTime = 0x1D,
        [Description("Spannung")]
        Ampere = 0x40,
        [Description("Strom")]
        Volts = 0x50,
        [Description("Zählerreste")]
        CounterRest = 0x60,
        [Description("Zähler Kumulativ")]
        CounterKumulativew = 0x61,
        [Description("Kontrollsignal")]
        ControlSignal = 0x62,
        [Description("Wochentag")]
        DayOfWeek = 0x63,
        [Description("Wochennummer")]
        NumberOfWeek = 0x64,
        [Description("Tageswechsel um")]
        DayChange = 0x65,
        [Description("Zustand Parameteraktivierung")]
        ParameterActivation = 0x66,
        [Description("Lieferanteninfo")]
        CustomerInfo = 0x67,
        [Description("Datum/Zeit des Bastteriewechsels")]
        BatteryChangedDate = 0x70
    }

}
