/*
 * Holds composite C601 as three string properties: a status category code at position 1, followed
 * by its code list identifier and responsible agency.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C601")]
    public class C601 : FieldElement
    {
        [DataElement("1131")]
        [Position(2)]
        internal string CodeListIdentificationCode { get; set; }

        [DataElement("3055")]
        [Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }

        /// <summary>
        /// Only positions 1 to 3 are filled; no member has position 4.
        /// </summary>
        [DataElement("9015")]
        [Position(1)]
        internal string StatusCategoryCode { get; set; }
    }
}
