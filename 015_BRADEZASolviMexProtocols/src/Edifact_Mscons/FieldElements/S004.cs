/*
 * Holds service composite S004 as two strings, the date at position 1 and the time at position 2,
 * with no format or length declared.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S004")]
    public class S004 : FieldElement
    {
        [Position(1)]
        internal string Date { get; set; }

        [Position(2)]
        internal string Time { get; set; }
    }
}
