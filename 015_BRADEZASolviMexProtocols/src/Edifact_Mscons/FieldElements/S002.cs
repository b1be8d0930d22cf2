/*
 * Holds service composite S002, the interchange sender: its identification at position 1, a code
 * qualifier at 2, and two internal identifications at 3 and 4.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S002")]
    public class S002 : FieldElement
    {

        /// <summary>
        /// No member has a length range or a DataElement number.
        /// </summary>
        [Position(2)]
        internal string IdentificationCodeQualifier { get; set; }

        [Position(1)]
        internal string InterchangeSenderIdentification { get; set; }

        [Position(3)]
        internal string InterchangeSenderInternalIdentification { get; set; }

        [Position(4)]
        internal string InterchangeSenderInternalSubIdentification { get; set; }
    }
}
