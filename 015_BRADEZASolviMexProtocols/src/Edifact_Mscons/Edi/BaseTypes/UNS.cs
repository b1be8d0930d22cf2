/*
 * Holds the section control segment's single SectionIdentification, a required text of exactly one
 * character.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    public class UNS : SegmentInstance
    {
        /// <summary>
        /// Section identification
        /// </summary>
        [Required, StringLength(1, 1), DataElement("0081"), Position(1)]
        public string SectionIdentification { get; set; }

        public override void Store(List<ComponentText> components)
        {
            // Only a segment with exactly one component is stored; zero or several components
            // leave SectionIdentification unset.
            if (components.Count == 1)
            {
                SetProperty(components[0], 0);
            }
        }
    }
}
