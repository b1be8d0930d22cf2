/*
 * Holds message identifier composite S009 as seven strings, each with an EDIFACT data element
 * number, a position from 1 to 7 and a declared length range.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S009")]
    public class S009 : FieldElement
    {
        [StringLength(1, 6)]
        [DataElement("0057")]
        [Position(5)]
        internal string AssociationAssignedCode { get; set; }

        [StringLength(1, 6)]
        [DataElement("0110")]
        [Position(6)]
        internal string CodeListDirectoryVersionNumber { get; set; }

        /// <summary>
        /// The agency and the release and version numbers allow up to 3 characters; the other four
        /// members allow up to 6.
        /// </summary>
        [StringLength(1, 3)]
        [DataElement("0051")]
        [Position(4)]
        internal string ControllingAgency { get; set; }

        /// <summary>
        /// Position 1, the message type, is declared fourth, because the declarations are ordered
        /// by name, not by position.
        /// </summary>
        [StringLength(1, 6)]
        [DataElement("0065")]
        [Position(1)]
        internal string MessageTypeIdentifier { get; set; }

        [StringLength(1, 3)]
        [DataElement("0054")]
        [Position(3)]
        internal string MessageTypeReleaseNumber { get; set; }

        [StringLength(1, 6)]
        [DataElement("0113")]
        [Position(7)]
        internal string MessageTypeSubfunctionIdentification { get; set; }

        [StringLength(1, 3)]
        [DataElement("0052")]
        [Position(2)]
        internal string MessageTypeVersionNumber { get; set; }
    }
}
