/*
 * Holds composite S010, which has no base class and is marked Serializable: a sequence number at
 * position 1 and a one-character first/last indication at position 2.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S010")]
    [Serializable]
    public class S010
    {
        [StringLength(1, 1)]
        [DataElement("0073")]
        [Position(2)]
        internal string FirstLastSequenceMessageTransferIndication { get; set; }


        /// <summary>
        /// This is the only Required member among these composites, limited to 1 to 2 characters.
        /// </summary>
        [Required]
        [StringLength(1, 2)]
        [DataElement("0070")]
        [Position(1)]
        internal string SequenceMessageTransferNumber { get; set; }
    }
}
