/*
 * Holds the interchange trailer, keeping both the control count and the control reference as
 * strings, with neither marked Required.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    [Serializable]
    public class UNZ : SegmentInstance
    {    
        /// <summary>
        /// Interchange control count
        /// </summary>
        [Position(1)]
        public string InterchangeControlCount { get; set; }
        
        /// <summary>
        /// Interchange control reference
        /// </summary>
        [Position(2)]
        public string InterchangeControlReference { get; set; }

        /// <summary>
        /// Every component is passed on with its zero-based index and no upper bound, so a third
        /// component still reaches SetProperty as index 2.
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
