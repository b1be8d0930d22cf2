/*
 * Holds composite C553 as four properties, each tagged with its EDIFACT data element number and
 * its position inside the composite.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C553")]
    public class C553 : FieldElement
    {
        [DataElement("1131")]
        [Position(2)]
        internal string CodeListIdentificationCode { get; set; }

        [DataElement("3055")]
        [Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }

        /// <summary>
        /// Only the two name elements declare length ranges: 1 to 70 here, and 1 to 25 for the code
        /// at position 1.
        /// </summary>
        [StringLength(1, 70)]
        [DataElement("3232")]
        [Position(4)]
        internal string SecondRelatedLocationName { get; set; }

        [StringLength(1, 25)]
        [DataElement("3233")]
        [Position(1)]
        internal string SecondRelatedLocationNameCode { get; set; }
    }
}
