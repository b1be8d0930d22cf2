using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    /// <summary>
    /// Begining of message, To indicate the start of a business message, i.e. the type and function of the message and to transmit the identifying number. 
    /// </summary>
    public class BGM : SegmentInstance
    {
        /// <summary>
        /// A unique reference assigned to a message by its sender. 
        /// </summary>
        [Position(2)]
        public C106 DocumentMessageIdentification { get; set; }

        /// <summary>
        /// Identification of the type of document/message 
        /// </summary>
        [Position(1)]
        public C002 DocumentMessageName { get; set; }

        /// <summary>
        /// Code indicating function of the message. 
        /// </summary>
        [DataElement("1225"), Position(3)]
        public string MessageFunctionCode { get; set; }

        /// <summary>
        /// Code specifying type of response required.
        /// </summary>
        [DataElement("4343"), Position(4)]
        public string ResponseTypeCode { get; set; }




        /// <summary>
        /// Maps each component, in order, to a property. Position 0 becomes the document name
        /// (C002), position 1 becomes the identification (C106), and positions 2 and 3 are plain
        /// strings.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            // Missing trailing components are simply not set. Components past index 3 match no
            // case and are ignored.
            for (int pos = 0; pos < components.Count; pos++)
            {
                FieldElement NewObject = null;

                // The zero-based pos here matches the one-based Position attribute minus one, so
                // BGM position 1 is index 0.
                switch (pos)
                {
                    case 0:
                        NewObject = new C002();
                        break;
                    case 1:
                        NewObject = new C106();
                        break;
                    case 2:
                        SetProperty(components[pos], pos);
                        break;
                    case 3:
                        SetProperty(components[pos], pos);
                        break;                        
                }

                // Composite components are first filled from the component text and then stored on
                // the segment at their index.
                if (NewObject != null)
                {
                    SetProperty(components[pos], ref NewObject);
                    SetProperty(NewObject, pos);
                }
            }
        }
    }
}
