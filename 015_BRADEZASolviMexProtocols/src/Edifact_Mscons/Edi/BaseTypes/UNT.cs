/*
 * Holds the message trailer: a segment count as an int and a message reference number as text,
 * each set from its component by index.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    public class UNT : SegmentInstance
    {
        /// <summary>
        /// Anzahl der Segmente
        /// </summary>
        [Required, StringLength(1, 10), DataElement("0074"), Position(1)]
        public int NumberofSegmentsinaMessage { get; set; }

        /// <summary>
        /// Nachrichtenreferenznummer
        /// </summary>
        [Required, StringLength(1, 14), DataElement("0062"), Position(2)]
        public string MessageReferenceNumber { get; set; }

        /// <summary>
        /// Each component goes to SetProperty with its zero-based index; the int count is checked
        /// by the length of its printed form, so 42 counts as 2 characters against StringLength(1,
        /// 10).
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int pos = 0; pos < components.Count; pos++)
            {
                SetProperty(components[pos], pos);
            }
        }
    }
}
