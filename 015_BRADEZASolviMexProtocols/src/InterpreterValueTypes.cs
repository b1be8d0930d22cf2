/*
 * Kinds of interpreted measurement values, each with a German display text and an XmlEnum name
 * equal to its declaration position as a digit, so XmlSerializer stores "0" to "9" rather than the
 * member names.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols
{
    public enum InterpreterValueTypes
    {
        [Description("Zählerstand")]
        [XmlEnum(Name = "0")]
        CounterReading,

        [Description("Menge/Zeitraum (Rückwärts)")]
        [XmlEnum(Name = "1")]
        PeriodQuantityBackward,

        [Description("Menge/Zeitraum (Vorwärts)")]
        [XmlEnum(Name = "2")]
        PeriodQuantityForward,

        [Description("Zustandsgröße")]
        [XmlEnum(Name = "3")]
        StateVariable,

        [Description("Zustandsgröße (Minimum)")]
        [XmlEnum(Name = "4")]
        StateVariableMin,

        [Description("Zustandsgröße (Maximum)")]
        [XmlEnum(Name = "5")]
        StateVariableMax,

        [Description("Zustandsgröße (Durchschnitt)")]
        [XmlEnum(Name = "6")]
        StateVariableAvg,

        [Description("Lastprofil")]
        [XmlEnum(Name = "7")]
        LoadProfile,

        /// <summary>
        /// None is 8, not 0, so default(InterpreterValueTypes) is CounterReading; moving a member
        /// changes its integer value but not its stored XML name.
        /// </summary>
        [Description("None")]
        [XmlEnum(Name = "8")]
        None,

        [Description("Momentanwert")]
        [XmlEnum(Name = "9")]
        Current,
    }
}
