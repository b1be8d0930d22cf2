/*
 * Holds service composite S001 by position only; its members carry no DataElement numbers.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S001")]
    public class S001 : FieldElement
    {
        [Position(4)]
        internal string CharacterEncoding { get; set; }

        [Position(3)]
        internal string ServiceCodeListDirectoryVersionNumber { get; set; }

        [Position(1)]
        internal string SyntaxIdentifier { get; set; }

        /// <summary>
        /// This is the only non-string member here, holding the version number as an unsigned
        /// integer.
        /// </summary>
        [Position(2)]
        internal uint SyntaxVersionNumber { get; set; }
    }
}
