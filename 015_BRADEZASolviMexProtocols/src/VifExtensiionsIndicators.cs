/*
 * Lookup values for M-Bus value information: VifIntegralValues holds primary VIF group start
 * codes, VifEOrthogonal the combinable extension codes, VifEOrthogonalEnhanced the codes of the
 * byte after the 0x7C extension, VifErrors the parse failures, plus two unit lists. Every code
 * stays below 0x80, so bit 7, the extension flag selected by MBusConstants.WithExtention, must be
 * cleared, as WithoutExtention does, before a byte can match a member.
 */
using System.ComponentModel;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Hour through Year take 0 to 3 by position; Description holds the German singular and plural
    /// label.
    /// </summary>
    public enum VifDateTimeUnits
    {
        [Description("Stunde(-n)")]
        Hour,

        [Description("Tag(-e)")]
        Day,

        [Description("Monat(-e)")]
        Month,

        [Description("Jahr(-e)")]
        Year
    }

    /// <summary>
    /// Orthogonal VIF extension codes; a raw extension byte matches only after clearing bit 7, e.g.
    /// 0xA2 &amp; 0x7F = 0x22, PerHour.
    /// </summary>
    public enum VifEOrthogonal
    {
        /// <summary>
        /// None is 0, so it is the default value of this type.
        /// </summary>
        [Description("Objektvorgang")]
        None = 0x00,

        [Description("Relative Abweichung")]
        Deviation = 0x14,

        [Description("Normgerechter Dateninhalt")]
        DataContentWithStandard = 0x1D,

        [Description("Kompaktes Profil mit Register")]
        CompactProfileWithRegister = 0x1E,

        [Description("Kompaktes Profil ohne Register")]
        CompactProfileWithoutRegister = 0x1F,

        [Description("/ Sekunde")]
        PerSecond = 0x20,

        [Description("/ Minute")]
        PerMinute = 0x21,

        [Description(" / Stunde")]
        PerHour = 0x22,

        [Description("/ Tag")]
        PerDay = 0x23,

        [Description("/ Woche")]
        PerWeek = 0x24,

        [Description("/ Monat")]
        PerMonth = 0x25,

        [Description("/ Jahr")]
        PerYear = 0x26,

        [Description("/ Umdrehung/Messung")]
        PerRevolutionMeasurement = 0x27,

        /// <summary>
        /// IncrementInput 0x28 and IncrementOutput 0x2A are two apart; in M-Bus the low bit selects
        /// the channel, which the trailing "Kanal:" text leaves room for, so 0x29 is input channel
        /// 1.
        /// </summary>
        [Description("Erhöhung pro Eingangsimpuls Kanal:")]
        IncrementInput = 0x28,

        [Description("Erhöhung pro Ausgangsimpuls Kanal:")]
        IncrementOutput = 0x2A,

        [Description("/ Liter")]
        PerLiter = 0x2C,

        [Description("/ m³")]
        PerM3 = 0x2D,

        [Description("/ kg")]
        PerKg = 0x2E,

        [Description("/ K (Kelvin)")]
        PerK = 0x2F,

        [Description("/ kWh")]
        PerkWh = 0x30,

        [Description("/ GJ")]
        PerGj = 0x31,

        [Description("/ kW")]
        PerkW = 0x32,

        [Description("/ (K * l)")]
        PerKl = 0x33,

        [Description("/ V")]
        PerVolt = 0x34,

        [Description("/ A")]
        PerAmpere = 0x35,

        [Description("* s")]
        MultipliedS = 0x36,

        [Description("* s/V")]
        MultipliedsV = 0x37,

        [Description("* s/A")]
        MultipliedsA = 0x38,

        [Description("Startdatum (/-uhrzeit)")]
        StartDate = 0x39,

        [Description("Unkorrigierte Einheit oder Messbedingung")]
        UncorrectedUnit = 0x3A,

        [Description("Summierung nur bei positiven Beiträgen")]
        SumOnPositive = 0x3B,

        [Description("Summierung der Werte als Betrag")]
        SumOnNegative = 0x3C,

        [Description("nicht metrisches System")]
        NonMetric = 0x3D,

        [Description("Wert bei Referenzbedingungen")]
        ReferenceValue = 0x3E,

        [Description("OBIS-Deklaration")]
        ObisDeclaration = 0x3F,

        /// <summary>
        /// Limit codes encode their meaning in bits: 0x08 separates lower from upper, 0x04 first
        /// from last and 0x01 begin from end, e.g. 0x42 | 0x08 | 0x04 | 0x01 = 0x4F,
        /// LastDateHighDischargEnd.
        /// </summary>
        [Description("unterer Grenzwert")]
        LowDischarge = 0x40,

        [Description("oberer Grenzwert")]
        HighDischarge = 0x48,

        [Description("Anzahl der Grenzwertunterschreitungen.")]
        CountLowDischarg = 0x41,

        [Description("Anzahl der Grenzwertüberschreitungen.")]
        CountHighDischarge = 0x49,

        [Description("Beginn der ersten Grenzwertunterschreitung")]
        FirstDateLowDischargBegin = 0x42,

        [Description("Ende der ersten Grenzwertunterschreitung")]
        FirstDateLowDischargEnd = 0x43,

        [Description("Beginn der letzte Grenzwertunterschreitung")]
        LastDateLowDischargBegin = 0x46,

        [Description("Ende der letzte Grenzwertunterschreitung")]
        LastDateLowDischargEnd = 0x47,

        [Description("Beginn der ersten Grenzwertüberschreitung")]
        FirstDateHighischargBegin = 0x4A,

        [Description("Ende der ersten Grenzwertüberschreitung")]
        FirstDateHighDischargEnd = 0x4B,

        [Description("Beginn der letzte Grenzwertüberschreitung")]
        LastDateHighDischargBegin = 0x4E,

        [Description("Ende der letzte Grenzwertüberschreitung")]
        LastDateHighDischargEnd = 0x4F,

        /// <summary>
        /// Duration codes step by four; the two low bits carry the time unit in the order of
        /// VifTimeUnits, so 0x52 is the first lower-limit duration in hours.
        /// </summary>
        [Description("Dauer der ersten Grenzwertunterschreitung")]
        PeriodeFirstLowDischarg = 0x50,

        [Description("Dauer der letzten Grenzwertunterschreitung")]
        PeriodeLastLowDischarg = 0x54,

        [Description("Dauer der ersten Grenzwertüberschreitung")]
        PeriodeFirstHighDischarg = 0x58,

        [Description("Dauer der letzten Grenzwertüberschreitung")]
        PeriodeLastHighDischarg = 0x5C,

        /// <summary>
        /// FirstDuration and LastDuration also take a two-bit unit, covering 0x60 to 0x63 and 0x64
        /// to 0x67.
        /// </summary>
        [Description("Dauer der ersten Über-/Unterschreitung von")]
        FirstDuration = 0x60,

        [Description("Dauer der letzten Über-/Unterschreitung von")]
        LastDuration = 0x64,

        /// <summary>
        /// Members here pair up four apart: 0x68/0x6C, 0x69/0x6D, 0x6A/0x6E and 0x6B/0x6F.
        /// </summary>
        [Description("Wert während der Unterschreitung")]
        ValueUnderflow = 0x68,

        [Description("Wert während der Überschreitung")]
        ValueOverflow = 0x6C,

        [Description("Lackagewert")]
        Lackage = 0x69,

        [Description("Überlaufwert")]
        Overflow = 0x6D,

        [Description("erster Beginn")]
        FirstBeginning = 0x6A,

        [Description("letzter Beginn")]
        LasBeginning = 0x6B,

        [Description("erstes Ende")]
        FirstEnd = 0x6E,

        [Description("letztes Ende")]
        LastEnd = 0x6F,

        /// <summary>
        /// The next member is 0x78, so this code spans 0x70 to 0x77; in M-Bus the three low bits n
        /// give the factor 10^(n-6), e.g. 0x73 means 0.001.
        /// </summary>
        [Description("Multiplikative Korrekturkonstante: ")]
        MultipliedCorrection = 0x70,

        /// <summary>
        /// Spans 0x78 to 0x7B; the two low bits n give 10^(n-3), so 0x78 is 0.001 and 0x7B is 1.
        /// </summary>
        [Description("Additive Korrekturkonstante: 10³")]
        AdditionalCorrectionUnit = 0x78,

        /// <summary>
        /// In M-Bus the byte following 0x7C carries a second-level code, the values listed in
        /// VifEOrthogonalEnhanced.
        /// </summary>
        [Description("Erweiterung der orthogonalen Vif-Erweiterung")]
        EnhancedOrthogonal = 0x7C,

        [Description("Multiplikative Korrektur des Wertes um 10³")]
        MultipliedCorrectionValue = 0x7D,

        [Description("Zukünftiger Wert")]
        FutureValue = 0x7E,

        [Description("Herstellerspezifisch")]
        ManufacturerSpecific = 0x7F
    }

    /// <summary>
    /// Phase and sum codes for that second-level byte; 0x08 to 0x0F have no member, so they stay
    /// unnamed when cast.
    /// </summary>
    public enum VifEOrthogonalEnhanced
    {
        [Description("Reserviert")]
        Dummy = 0x00,

        [Description("Phase L1")]
        PhaseL1 = 0x01,

        [Description("Phase L2")]
        PhaseL2 = 0x02,

        [Description("Phase L3")]
        PhaseL3 = 0x03,

        [Description("Neutral")]
        Neutral = 0x04,

        [Description("Zwischen Phase L1 und L2")]
        BetweenL1L2 = 0x05,

        [Description("Zwischen Phase L2 und L3")]
        BetweenL2L3 = 0x06,

        [Description("Zwischen Phase L3 und L1")]
        BetweenL3L1 = 0x07,

        [Description("Summierung des Absolutwerts für positive und negative Beträge")]
        SumAbsolute = 0x10
    }

    /// <summary>
    /// Fehlerbeschreibung für Zusatzparameter
    /// </summary>
    public enum VifErrors
    {
        /// <summary>
        /// Kein Fehler
        /// </summary>
        [Description("Es ist kein Fehler aufgetreten.")]
        None = 0x0,

        /// <summary>
        /// Codes start at 0xB; 0x1 to 0xA have no member.
        /// </summary>
        [Description("Zu viele Vif-Erweiterungen implementiert.")]
        TooManyVifE = 0xB,

        [Description("Unzulässige Vif-Gruppe.")]
        VifGroupe = 0xC,

        [Description("Unzulässiger Vif-Exponent..")]
        VifExponent = 0xD,

        [Description("Dif und Vif stimmen nicht überein..")]
        VifDifMis = 0xE,

        [Description("Aktion nicht implementiert.")]
        NotAction = 0xF,
    }

    /// <summary>
    /// Primary VIF groups keyed by their first code; a group runs up to the next member and its low
    /// bits carry the exponent or unit, e.g. 0x06 &amp; ~0x07 = 0x00, EnergyWH, with n = 6 meaning
    /// 10^(6-3) Wh, i.e. 1 kWh.
    /// </summary>
    public enum VifIntegralValues
    {
        /// <summary>
        /// EnergyWH and EnergyJ share the text "Energie", as do the two power members, so only the
        /// number tells them apart.
        /// </summary>
        [Description("Energie")]
        EnergyWH = 0x00,

        [Description("Energie")]
        EnergyJ = 0x08,

        [Description("Volumen")]
        Volumem3 = 0x10,

        [Description("Masse")]
        MassKg = 0x18,

        /// <summary>
        /// OnTime and OperatingTime each span four codes; the two low bits follow VifTimeUnits, so
        /// 0x23 is on time in days.
        /// </summary>
        [Description("Laufzeit")]
        OnTime = 0x20,

        [Description("Betriebsdauer")]
        OperatingTime = 0x24,

        [Description("Leistung")]
        PowerW = 0x28,

        [Description("Leistung")]
        PowerJH = 0x30,

        [Description("Durchfluss pro Stunde")]
        VolumeFlowm3H = 0x38,

        [Description("Durchfluss pro Minute")]
        VolumeFlowm3Min = 0x40,

        [Description("Durchfluss pro Sekunde")]
        VolumeFlowm3S = 0x48,

        [Description("Massestrom")]
        MassFlowkgh = 0x50,
        
        /// <summary>
        /// The temperature and pressure groups each span four codes, together covering 0x58 through
        /// 0x6B.
        /// </summary>
        [Description("Vorlauftemperatur")]
        TemperaturFlow = 0x58,

        [Description("Rücklauftemperatur")]
        TemperaturReturn = 0x5C,

        /// <summary>
        /// Temperaturdifferenz
        /// </summary>
        [Description("Temperaturdifferenz")]
        TemperatureDifference = 0x60,

        [Description("Außentemperatur")]
        TemperatureExternal = 0x64,

        [Description("Druck")]
        Pressurebar = 0x68,

        /// <summary>
        /// Zeitpunkt
        /// </summary>
        [Description("Zeitpunkt (Datum)")]
        TimePointDate = 0x6C,

        /// <summary>
        /// Zeitpunkt
        /// </summary>
        [Description("Zeitpunkt (Datum+Zeit)")]
        TimePointDateTime = 0x6D,

        /// <summary>
        /// Heizkosten
        /// </summary>
        [Description("Heizkosten")]
        HcaUnit = 0x6E,

        /// <summary>
        /// Reserviert
        /// </summary>
        [Description("Reserviert")]
        Dummy = 0x6F,

        /// <summary>
        /// Mittlungsdauer
        /// </summary>
        [Description("Mittlungsdauer")]
        Averaging = 0x70,

        [Description("Aktualitätsdauer")]
        Actuality = 0x74,

        /// <summary>
        /// From 0x78 on, each member is a single code with no low bits to decode.
        /// </summary>
        [Description("Fabrikationnummer")]
        FabricationNumber = 0x78,

        [Description("Erweiterte Identifikation")]
        Enhanced = 0x79,

        [Description("Busadresse")]
        BusAdress = 0x7A,

        /// <summary>
        /// Erweiterung FB
        /// </summary>
        [Description("Erste Erweiterung des Vif")]
        LinearExtensionFB = 0x7B,

        [Description("Klartext")]
        PlainText = 0x7C,

        /// <summary>
        /// Erweiterung FD
        /// </summary>
        [Description("Zweite Erweiterung des Vif")]
        LinearExtensionFD = 0x7D,

        [Description("Beliebiges Vif")]
        AnyVif = 0x7E,

        [Description("Herstellerspezifisch")]
        ManufacturerVif = 0x7F
    }

    /// <summary>
    /// Second to Day take 0 to 3, the same order as the two-bit unit field in OnTime, OperatingTime
    /// and the duration codes of VifEOrthogonal.
    /// </summary>
    public enum VifTimeUnits
    {
        [Description("Sekunde(-n)")]
        Second,

        [Description("Minute(-n)")]
        Minute,

        [Description("Stunde(-n)")]
        Hour,

        [Description("Tag(-e)")]
        Day
    }
}
