/*
 * Two medium lists: FixedDataMedium, numbered by declaration order with German serialization
 * names, and VariableDataMediums, whose explicit values are medium codes with German display text.
 * The explicit codes have gaps, so a byte cast to VariableDataMediums may have no member.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Alle Flüssigkeiten, die im MBus aufgelistet sind.
    /// </summary>
    public enum FixedDataMedium
    {
        /// <summary>
        /// Other is 0, so default(FixedDataMedium) is Other.
        /// </summary>
        [EnumMember(Value = "Andere")]
        Other,

        [EnumMember(Value = "Öl")]
        Oil,

        [EnumMember(Value = "Elektrizität")]
        Electricity,

        [EnumMember(Value = "Gas")]
        Gas,

        [EnumMember(Value = "Wärme")]
        Heat,

        [EnumMember(Value = "Dampf")]
        Steam,

        [EnumMember(Value = "Heißwasser (30°C - 90°C)")]
        HotWater,

        [EnumMember(Value = "Wasser")]
        Water,

        [Description("H.C.A")]
        Hca,

        /// <summary>
        /// Values continue by position: Hca is 8, Unknown 9, and GasMode2 through UnknownMode2 take
        /// 10 to 15, so inserting a member above shifts every later number.
        /// </summary>
        Unknown,

        GasMode2,
        
        HeatMode2,

        HotWaterMode2,

        WaterMode2,

        HcaMode2,

        UnknownMode2,
    }

    /// <summary>
    /// Alle Datenspeichervarianten.
    /// </summary>
    public enum VariableDataMediums
    {
        /// <summary>
        /// None is 0xFF, above every other code here, while Other is 0x00 and is therefore the
        /// default value of this type.
        /// </summary>
        [Description("Kein Medium")]
        None = 0xFF,

        [Description("Sonstige")]
        Other = 0x00,

        [Description("Öl")]
        Oil = 0x01,

        [Description("Elektrizität")]
        Electricity = 0x02,

        [Description("Gas")]
        Gas = 0x03,

        [Description("Wärme")]
        HeatOutlet = 0x04,

        [Description("Dampf")]
        Steam = 0x05,

        [Description("Heißwasser (30°C - 90°C)")]
        HotWater = 0x06,

        [Description("Wasser")]
        Water = 0x07,

        [Description("Heizkosten")]
        HeatCostAllocator = 0x08,

        [Description("Druckluft")]
        CompressedAir = 0x09,

        [Description("Kälte - Rücklauf")]
        CoolingLoadMeterOutlet = 0x0A,

        [Description("Kälte - Vorlauf")]
        CoolingLoadMeterInlet = 0x0B,

        [Description("Wärme - Vorlauf")]
        HeatInlet = 0x0C,

        [Description("Kälte-Wärme kombiniert")]
        HeatCooling = 0x0D,

        [Description("Bus-Systemkomponente")]
        BusSys = 0xE,

        /// <summary>
        /// 0x0F is named Unknown and is distinct from None (0xFF).
        /// </summary>
        [Description("Unbekannt")]
        Unknown = 0xF,

        /// <summary>
        /// Reserviert
        /// </summary>
        Undefined1 = 0x10,

        /// <summary>
        /// Reserviert
        /// </summary>
        Undefined2 = 0x11,

        /// <summary>
        /// Reserviert
        /// </summary>
        Undefined3 = 0x12,

        /// <summary>
        /// Reserviert
        /// </summary>
        Undefined4 = 0x13,

        /// <summary>
        /// After the reserved 0x10 to 0x13 the list skips codes such as 0x1D to 0x1F and 0x22 to
        /// 0x24; casting such a byte gives an unnamed value, for which Enum.IsDefined returns false
        /// and ToString returns the number.
        /// </summary>
        [Description("Heiz-Brennwert")]
        UsefulHeat = 0x14,

        [Description("Heißwasser > 90°C")]
        HotWaterBigger90 = 0x15,

        [Description("Kaltwasser")]
        ColdWater = 0x16,

        [Description("Doppelregisterwasserzähler")]
        DualWater = 0x17,

        [Description("Druck")]
        Pressure = 0x18,

        [Description("A-D-Umsetzer")]
        ADConverter = 0x19,

        [Description("Rauchmelder")]
        SmokeDetector = 0x1A,

        [Description("Raumsensor")]
        RoomSensor = 0x1B,

        [Description("Gasdetektor")]
        GasAlarmDevice = 0x1C,

        [Description("Unterbrecher (Elektrizität)")]
        BreakerElectrical = 0x20,

        [Description("Ventil")]
        Valve = 0x21,

        [Description("Kundeneinheit (Anzeigegerät)")]
        CustomerUnit = 0x25,

        [Description("Abwasser")]
        WasteWater = 0x28,

        [Description("Abfall")]
        Waste = 0x29,

        [Description("Kohlendioxid")]
        CarbonDioxide = 0x2A,

        /// <summary>
        /// 0x30 to 0x37 cover system and communication devices, with 0x34 and 0x35 unnamed.
        /// </summary>
        [Description("Systemgeräte")]
        SystemDevices = 0x30,

        [Description("Kommunikationssteuergeräte (Gateway)")]
        Gateway = 0x31,

        [Description("Unidirektionaler Repeater")]
        UnidirectionalRepeater = 0x32,

        [Description("Bidirektionaler Repeater")]
        BidirectionalRepeater = 0x33,

        [Description("Funkumsetzer (systemseitig)")]
        RadioConverterSystem = 0x36,

        [Description("Funkumsetzer (zählerseitig)")]
        RadioConverterMeter = 0x37
    }
}
