/*
 * Holds composite C556: a status reason code at position 1, its code list identifier and
 * responsible agency at 2 and 3, and a free-text description at 4.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C556")]
    public class C556 : FieldElement
    {
        [DataElement("1131")]
        [Position(2)]
        internal string CodeListIdentificationCode { get; set; }

        [DataElement("3055")]
        [Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }

        /// <summary>
        /// No member of this composite declares a length range.
        /// </summary>
        [DataElement("9012")]
        [Position(4)]
        internal string StatusReasonDescription { get; set; }

        [DataElement("9015")]
        [Position(1)]
        internal string StatusReasonDescriptionCode { get; set; }
    }
}
