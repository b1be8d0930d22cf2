/*
 * Holds message implementation guideline composite S017, shaped like S016 but with no base class
 * and not marked Serializable.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S017")]
    public class S017
    {
        [StringLength(1, 3)]
        [DataElement("0051")]
        [Position(4)]
        internal string ControllingAgencyCoded { get; set; }

        /// <summary>
        /// The declared order is agency, identification, release, version, while the positions run
        /// identification, version, release, agency; position 1 allows up to 14 characters, and the
        /// others up to 3.
        /// </summary>
        [StringLength(1, 14)]
        [DataElement("0121")]
        [Position(1)]
        internal string MessageImplementationGuidelineIdentification1 { get; set; }

        [StringLength(1, 3)]
        [DataElement("0124")]
        [Position(3)]
        internal string MessageImplementationGuidelineReleaseNumber { get; set; }

        [StringLength(1, 3)]
        [DataElement("0122")]
        [Position(2)]
        internal string MessageImplementationGuidelineVersionNumber { get; set; }
    }
}
