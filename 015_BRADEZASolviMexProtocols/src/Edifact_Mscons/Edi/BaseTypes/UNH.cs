/*
 * Holds the message header segment and exposes its message type. Store reads only the first two
 * components: the reference number as text, and the S009 message identifier as a composite. The
 * Message property then parses that identifier into a MessageType. The other five positional
 * properties are not filled by Store.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    public class UNH : SegmentInstance
    {
        /// <summary>
        /// Gibt den im MessageIdentifier abgelegen Nachrichtentypen zurück
        /// </summary>
        public MessageType Message
        {
            get
            {
                // UNDEFINED is returned when the identifier or its type text is missing.
                MessageType ret = MessageType.UNDEFINED;

                if (MessageIdentifier != null && !string.IsNullOrEmpty(MessageIdentifier.MessageTypeIdentifier))
                {
                    // TryParse matches member names case-sensitively and also accepts numeric
                    // text; when parsing fails it sets ret to default(MessageType), the value 0.
                    Enum.TryParse(MessageIdentifier.MessageTypeIdentifier, out ret);
                }
                return ret;
            }
        }

        /// <summary>
        /// Common access reference
        /// </summary>
        [StringLength(1, 35), DataElement("0068"), Position(3)]
        internal string CommonAccessReference { get; set; }

        /// <summary>
        /// Message identifier
        /// </summary>
        [Required, Position(2)]
        internal S009 MessageIdentifier { get; set; }

        /// <summary>
        /// Message implementation guideline identification
        /// </summary>
        [Position(6)]
        internal S017 MessageImplementationGuidelineIdentification { get; set; }

        /// <summary>
        /// Message reference number
        /// </summary>
        [Required, StringLength(1, 14), DataElement("0062"), Position(1)]
        internal string MessageReferenceNumber { get; set; }

        /// <summary>
        /// Message subset identification
        /// </summary>
        [Position(5)]
        internal S016 MessageSubsetIdentification { get; set; }

        /// <summary>
        /// Scenario identification
        /// </summary>
        [Position(7)]
        internal S018 ScenarioIdentification { get; set; }

        /// <summary>
        /// Status of the transfer
        /// </summary>
        [Position(4)]
        internal S010 StatusOfTheTransfer { get; set; }




        public override void Store(List<ComponentText> components)
        {
            for (int pos = 0; pos < components.Count; pos++)
            {
                // Indexes 2 and above have no case, so components after the message identifier are
                // read but not stored.
                switch (pos)
                {
                    case 0:
                        SetProperty(components[pos], pos);
                        break;
                    case 1:
                        S009 NewObject = new S009();
                        SetProperty(components[pos], ref NewObject);
                        // The cast makes the call bind to the FieldElement overload, the same one
                        // that UNB and BGM call through a FieldElement variable, after S009 has
                        // been filled.
                        SetProperty((FieldElement)NewObject, pos);
                        break;
                }
            }
        }
    }
}
