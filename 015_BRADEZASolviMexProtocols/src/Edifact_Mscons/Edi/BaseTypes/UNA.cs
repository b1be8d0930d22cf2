/*
 * Serializable segment whose Store keeps nothing; EdiGrammar.SetDelimiters reads the delimiters
 * from its Raw text instead.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    [Serializable]
    public class UNA : SegmentInstance
    {
        public override void Store(List<ComponentText> components)
        {
        }
    }
}
