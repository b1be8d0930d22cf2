/*
 * Holds service composite S003, the interchange recipient, laid out like S002: identification at
 * position 1, qualifier at 2, internal identification and sub-identification at 3 and 4.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S003")]
    public class S003 : FieldElement
    {

        /// <summary>
        /// This member is declared first but placed second by its Position.
        /// </summary>
        [Position(2)]
        internal string IdentificationCodeQualifier { get; set; }

        [Position(1)]
        internal string InterchangeRecipientIdentification { get; set; }

        [Position(3)]
        internal string InterchangeRecipientInternalIdentification { get; set; }

        [Position(4)]
        internal string InterchangeRecipientInternalSubIdentification { get; set; }
    }
}
