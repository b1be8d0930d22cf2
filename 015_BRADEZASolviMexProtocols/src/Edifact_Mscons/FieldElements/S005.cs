/*
 * Holds service composite S005: the recipient reference password at position 1 and its qualifier
 * at position 2, both plain strings with no declared length.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S005")]
    public class S005 : FieldElement
    {
        [Position(1)]
        internal string RecipientReferencePassword { get; set; }

        [Position(2)]
        internal string RecipientReferencePasswordQualifier { get; set; }
    }
}
