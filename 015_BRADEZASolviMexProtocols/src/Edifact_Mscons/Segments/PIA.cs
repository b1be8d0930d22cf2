/*
 * Holds a PIA (additional product id) segment: a required qualifier (4347) followed by up to five
 * C212 item-number composites. Store passes index 0 on as text and builds a C212 for every later
 * index.
 */
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
    [Segment("PIA")]
    public class PIA : SegmentInstance
    {
        [Position(1)]
        [DataElementAttribute("4347")]
        [RequiredAttribute()]
        internal uint ProductIdentifierCodeQualifier { get; set; }

        [Position(2)]
        [RequiredAttribute()]
        internal C212 ItemNumberIdentification1 { get; set; }

        [Position(3)]
        internal C212 ItemNumberIdentification2 { get; set; }

        [Position(4)]
        internal C212 ItemNumberIdentification3 { get; set; }

        [Position(5)]
        [DataElementAttribute("C212")]
        internal C212 ItemNumberIdentification4 { get; set; }

        [Position(6)]
        [DataElementAttribute("C212")]
        internal C212 ItemNumberIdentification5 { get; set; }

        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (i == 0)
                {
                    this.SetProperty(components[i], i);
                }
                else
                {
                    // No upper index bound applies here, so each component after the first is
                    // built as a C212 and passed on with its own index, whatever its position.
                    var itemNumber = new C212();
                    this.SetProperty<C212>(components[i], ref itemNumber);
                    this.SetProperty(itemNumber, i);

                }
            }

        }
    }
}
