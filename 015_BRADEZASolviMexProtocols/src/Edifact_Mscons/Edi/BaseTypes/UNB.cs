/*
 * Holds the interchange header segment in eleven internal properties, each tagged with a Position
 * from 1 to 11. Five of them are the composite types S001 to S005 and the other six are strings.
 * Store walks the parsed components in order and, by index, either builds the matching composite
 * and fills it or hands the component text straight to SetProperty. Required marks the syntax
 * identifier, sender, recipient, preparation date and time, and control reference.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    public class UNB : SegmentInstance
    {
        /// <summary>
        /// Acknowledgement request
        /// </summary>
        [Position(9)]
        internal string AcknowledgementRequest { get; set; }

        /// <summary>
        /// Application reference
        /// </summary>
        [Position(7)]
        internal string ApplicationReference { get; set; }

        /// <summary>
        /// Date and time of preparation
        /// </summary>
        [Required, DataElement("S004"), Position(4)]
        internal S004 DateTimeOfPreperation { get; set; }

        /// <summary>
        /// Interchange agreement identifier
        /// </summary>
        [Position(10)]
        internal string InterchangeAgreementIdentifier { get; set; }

        /// <summary>
        /// Interchange control reference
        /// </summary>
        [Required, Position(5)]
        internal string InterchangeControlReference { get; set; }

        /// <summary>
        /// Interchange recipient
        /// </summary>
        [Required, DataElement("S003"), Position(3)]
        internal S003 InterchangeRecipient { get; set; }

        /// <summary>
        /// Interchange sender
        /// </summary>
        [Required, DataElement("S002"), Position(2)]
        internal S002 InterchangeSender { get; set; }

        /// <summary>
        /// Processing priority code
        /// </summary>
        [Position(8)]
        internal string ProcessingPriorityCode { get; set; }

        /// <summary>
        /// Recipient's reference/password details
        /// </summary>
        [DataElement("S005"), Position(6)]
        internal S005 RecipientsReferencePasswordDetails { get; set; }

        /// <summary>
        /// Syntax identifier
        /// </summary>
        [Required, DataElement("S001"), Position(1)]
        internal S001 SyntaxIdentifier { get; set; }

        /// <summary>
        /// Test indicator
        /// </summary>
        [Position(11)]
        internal string TestIndicator { get; set; }




        /// <summary>
        /// Index pos is zero-based, and each case sits one below the Position of the property whose
        /// type or role it matches: case 0 builds S001 for SyntaxIdentifier at Position(1), and
        /// text case 4 lines up with InterchangeControlReference at Position(5).
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int pos = 0; pos < components.Count; pos++)
            {
                // NewObject is reset to null on each pass, so a text case, or an index above 10
                // that matches no case, skips the composite step below and nothing is stored for
                // it.
                FieldElement NewObject = null;

                switch (pos)
                {
                    case 0:
                        NewObject = new S001();
                        break;
                    case 1:
                        NewObject = new S002();
                        break;
                    case 2:
                        NewObject = new S003();
                        break;
                    case 3:
                        NewObject = new S004();
                        break;
                    case 4:
                        SetProperty(components[pos], pos);
                        break;
                    case 5:
                        NewObject = new S005();
                        break;
                    case 6:
                        SetProperty(components[pos], pos);
                        break;
                    case 7:
                        SetProperty(components[pos], pos);
                        break;
                    case 8:
                        SetProperty(components[pos], pos);
                        break;
                    case 9:
                        SetProperty(components[pos], pos);
                        break;
                    case 10:
                        SetProperty(components[pos], pos);
                        break;
                }

                if (NewObject != null)
                {
                    // The composite is filled from the component first and only then handed over
                    // by index; the ref overload receives the variable itself, so it can also
                    // replace the instance.
                    SetProperty(components[pos], ref NewObject);
                    SetProperty(NewObject, pos);
                }
            }
        }
    }
}
