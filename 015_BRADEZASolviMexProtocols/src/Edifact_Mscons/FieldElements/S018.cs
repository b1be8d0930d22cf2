/*
 * Holds scenario composite S018 with the same layout as S017: an identification at position 1,
 * version and release at 2 and 3, and the controlling agency at 4.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S018")]
    public class S018
    {
        [StringLength(1, 3)]
        [DataElement("0051")]
        [Position(4)]
        internal string ControllingAgencyCoded { get; set; }

        /// <summary>
        /// The identification allows up to 14 characters; the other three members allow up to 3.
        /// </summary>
        [StringLength(1, 14)]
        [DataElement("0127")]
        [Position(1)]
        internal string ScenarioIdentification { get; set; }

        [StringLength(1, 3)]
        [DataElement("0130")]
        [Position(3)]
        internal string ScenarioReleaseNumber { get; set; }

        [StringLength(1, 3)]
        [DataElement("0128")]
        [Position(2)]
        internal string ScenarioVersionNumber { get; set; }
    }
}
