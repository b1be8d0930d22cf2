using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes
{
    /// <summary>
    /// The functional group header. It carries no message data, so nothing of it is stored and the
    /// messages of the group are read as those of the interchange.
    /// </summary>
    [Serializable]
    public class UNG : SegmentInstance
    {
    }
}
