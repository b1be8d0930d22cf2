/*
 * Holds composite C829: a subline indicator code at position 1 and a line item identifier at
 * position 2.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("C829")]
    public class C829 : FieldElement
    {
        /// <summary>
        /// The declared length range is 1 to 6 characters.
        /// </summary>
        [StringLength(1, 6)]
        [DataElement("1082")]
        [Position(2)]
        internal string LineItemIdentifier { get; set; }

        [DataElement("5495")]
        [Position(1)]
        internal string SublineIndicatorCode { get; set; }
    }
}
