using System.ComponentModel;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Kennzeichnet die Daten der Extensionsdaten.
    /// </summary>
    public enum FDExtensionIndicators
    {
        /// <summary>
        /// Kundenabhängig die Information
        /// </summary>
        [Description("Guthaben")]
        Credit = 0x00,

        /// <summary>
        /// Kundenabhängig die Information
        /// </summary>
        [Description("Soll")]
        Debit = 0x04,

        /// <summary>
        /// Values are codes after the first extension byte; gaps such as 0x23 or 0x32 have no
        /// member, so casting an unlisted code gives an undefined value.
        /// </summary>
        [Description("Zugriffsnummer")]
        AccessNumber = 0x08,

        /// <summary>
        /// Gerätetyp
        /// </summary>
        [Description("Gerätetyp")]
        Medium = 0x09,

        /// <summary>
        /// Manufacturer
        /// </summary>
        [Description("Hersteller")]
        Manufacturer = 0x0A,

        /// <summary>
        /// IdentificationParameter
        /// </summary>
        [Description("Identifikation Parametersatz")]
        IdentificationParameter = 0x0B,

        /// <summary>
        /// ModelVersion
        /// </summary>
        [Description("Modell / Version")]
        ModelVersion = 0x0C,

        /// <summary>
        /// HardwareVersion
        /// </summary>
        [Description("Hardwareversion")]
        HardwareVersion = 0x0D,

        /// <summary>
        /// FirmwareVersion
        /// </summary>
        [Description("Firmwareversion")]
        FirmwareVersion = 0x0E,

        /// <summary>
        /// SoftwareVersion
        /// </summary>
        [Description("Softwareversion")]
        SoftwareVersion = 0x0F,

        /// <summary>
        /// Kundenstandort
        /// </summary>
        [Description("Kundenstandort")]
        CustomerAdress = 0x10,

        /// <summary>
        /// Customer and the access codes from 0x11 to 0x16 have only their Description text, which
        /// is what is shown.
        /// </summary>
        [Description("Kunde")]
        Customer = 0x11,

        [Description("Zugabgscode Nutzer")]
        AccessCodeUser = 0x12,

        [Description("Zugangscode Betreiber")]
        AccessCodeCarrier = 0x13,

        [Description("Zugangscode Systembetreiber")]
        AccessCodeOperator = 0x14,

        [Description("Zugangscode Entwickler")]
        AccessCodeDeveloper = 0x15,

        [Description("Passwort")]
        Passwort = 0x16,

        /// <summary>
        /// Fehlerflags
        /// </summary>
        [Description("Fehlerflags")]
        Error = 0x17,

        /// <summary>
        /// Fehlermaske
        /// </summary>
        [Description("Fehlermaske")]
        ErrorMask = 0x18,

        /// <summary>
        /// SecurityKey
        /// </summary>
        [Description("Sicherheitsschlüssel")]
        SecurityKey = 0x19,

        /// <summary>
        /// DigitalOutput
        /// </summary>
        [Description("Digitaler Ausgang")]
        DigitalOutput = 0x1A,

        /// <summary>
        /// DigitalInput
        /// </summary>
        [Description("Digitaler Eingang")]
        DigitalInput = 0x1B,

        /// <summary>
        /// BaudRate
        /// </summary>
        [Description("Baudrate")]
        Baudrate = 0x1C,

        /// <summary>
        /// AknowledgeTime
        /// </summary>
        [Description("Antwortzeit")]
        AknowledgeTime = 0x1D,

        /// <summary>
        /// RevivalTray
        /// </summary>
        [Description("Erneuter Versuch")]
        RevivalTray = 0x1E,

        /// <summary>
        /// RemoteControl
        /// </summary>
        [Description("Fernsteuerung")]
        RemoteControl = 0x1F,

        /// <summary>
        /// FirstStorageNumberCyling
        /// </summary>
        [Description("1. Speichernummer für zyklische Speicherung")]
        FirstStorageNumberCyling = 0x20,

        /// <summary>
        /// LastStorageNumberCyling
        /// </summary>
        [Description("Letzte Speichernummer für zyklische Speicherung")]
        LastStorageNumberCyling = 0x21,

        /// <summary>
        /// MemoryStackSize
        /// </summary>
        [Description("Größe des Speicherblocks")]
        MemoryStackSize = 0x22,

        /// <summary>
        /// StorageInterval
        /// </summary>
        [Description("Speicherintervall")]
        StorageInteval = 0x24,

        /// <summary>
        /// OperatingIndicator
        /// </summary>
        [Description("Betriebsspezifische Daten")]
        OperatindData = 0x2A,

        /// <summary>
        /// InstantOfTimeSecond
        /// </summary>
        [Description("Zeitpunkt Sekunde (0 - 59)")]
        InstantOfTimeSecond = 0x2B,

        /// <summary>
        /// TimeSinceLastReadOut
        /// </summary>
        [Description("Zeit seit letzter Auslesung")]
        TimeSinceLastReadOut = 0x2C,

        /// <summary>
        /// BeginTarif
        /// </summary>
        [Description("Beginn des Tarifs")]
        BeginTarif = 0x30,

        /// <summary>
        /// DurationOfTarif
        /// </summary>
        [Description("Dauer des Tarifs")]
        DurationOfTarif = 0x31,

        /// <summary>
        /// PeriodOfTarif
        /// </summary>
        [Description("Tarifzeitraum")]
        PeriodOfTarif = 0x34,

        /// <summary>
        /// DimensionlessNoVif
        /// </summary>
        [Description("Kein Vif")]
        DimensionlessNoVif = 0x3A,

        /// <summary>
        /// WirelessMBus
        /// </summary>
        [Description("Datencontainer Wireless M-Bus")]
        WirelessMBus = 0x3B,

        /// <summary>
        /// RatedIntervallCommunication
        /// </summary>
        [Description("Nennintervall der Datenübertragung")]
        RatedIntervallCommunication = 0x3C,

        /// <summary>
        /// Ampere
        /// </summary>
        [Description("Strom")]
        Ampere = 0x40,

        /// <summary>
        /// Volts
        /// </summary>
        [Description("Spannung")]
        Volts = 0x50,

        /// <summary>
        /// CounterReset
        /// </summary>
        [Description("Resetzähler")]
        CounterRest = 0x60,

        /// <summary>
        /// CounterKumulative
        /// </summary>
        [Description("Mengenzähler")]
        CounterKumulativew = 0x61,

        /// <summary>
        /// ControlSignal
        /// </summary>
        [Description("Kontroll-Steuersignal")]
        ControlSignal = 0x62,

        /// <summary>
        /// DayOfWeek
        /// </summary>
        [Description("Wochentag")]
        DayOfWeek = 0x63,

        /// <summary>
        /// NumberOfWeek
        /// </summary>
        [Description("Wochennummer")]
        NumberOfWeek = 0x64,

        /// <summary>
        /// DayChange
        /// </summary>
        [Description("Tageswechsel um")]
        DayChange = 0x65,

        /// <summary>
        /// ParameterActivation
        /// </summary>
        [Description("Zustand Parameteraktivierung")]
        ParameterActivation = 0x66,

        /// <summary>
        /// CustomerInfo
        /// </summary>
        [Description("Lieferanteninfo")]
        CustomerInfo = 0x67,

        /// <summary>
        /// DurationLastKumulation
        /// </summary>
        [Description("Dauer der letzten Kumulierung")]
        DurationLastKumulation = 0x68,

        /// <summary>
        /// BatteryPowerOnTime
        /// </summary>
        [Description("Betriebszeit der Batterie")]
        BatteryPowerOnTime = 0x6C,

        /// <summary>
        /// BatteryChangedDate
        /// </summary>
        [Description("Datum/Zeit des Bastteriewechsels")]
        BatteryChangedDate = 0x70,

        /// <summary>
        /// SignalStrenght
        /// </summary>
        [Description("Empfangspegel")]
        SignalStrenght = 0x71,

        /// <summary>
        /// DaylightSavingTime
        /// </summary>
        [Description("Sommerzeit (Beginn, Ende, Abweichung")]
        DaylightSavingTime = 0x72,

        /// <summary>
        /// ManagementReceive
        /// </summary>
        [Description("Verwaltung des Empfangsfenster")]
        ManagementReceive = 0x73,

        /// <summary>
        /// BatteryLife
        /// </summary>
        [Description("Vebleibende Lebensdauer der Batterie")]
        BatteryLife = 0x74,

        /// <summary>
        /// MeterStopCouter
        /// </summary>
        [Description("Anzahl der Zähler Stopps")]
        MeterStopCouter = 0x75,

        /// <summary>
        /// DataContainerManufacturer
        /// </summary>
        [Description("Datencontainer für herstellerspezifisches Protokoll")]
        DataContainerManufacturer = 0x76,

        /// <summary>
        /// Dummy
        /// </summary>
        [Description("Reserviert")]
        Dummy = 0x77
    }
}
