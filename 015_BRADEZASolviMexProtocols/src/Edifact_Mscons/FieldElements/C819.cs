/*
 * Holds composite C819: a country subdivision identifier at position 1, code list identifier and
 * agency at 2 and 3, and the subdivision name at 4.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C819")]
    public class C819 : FieldElement
    {
        [DataElement("1131")]
        [Position(2)]
        internal string CodeListIdentificationCode { get; set; }

        [DataElement("3055")]
        [Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }

        [DataElement("3229")]
        [Position(1)]
        internal string CountrySubdevisionIdentifier { get; set; }

        /// <summary>
        /// Unlike C553, neither the identifier nor the name declares a length range.
        /// </summary>
        [DataElement("3228")]
        [Position(4)]
        internal string CountrySubdevisionName { get; set; }
    }
}
