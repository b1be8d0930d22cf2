/*
 * Holds composite C555 as four string properties tagged with EDIFACT data element numbers and
 * positions; none declares a length range.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C555")]
    public class C555 : FieldElement
    {
        /// <summary>
        /// Declaration order differs from the Position numbers, which run code, list identifier,
        /// agency, then description.
        /// </summary>
        [DataElement("1131")]
        [Position(2)]
        internal string CodeListIdentificationCode { get; set; }

        [DataElement("3055")]
        [Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }

        [DataElement("4404")]
        [Position(4)]
        internal string StatusDescription { get; set; }

        [DataElement("4405")]
        [Position(1)]
        internal string StatusDescriptionCode { get; set; }
    }
}
