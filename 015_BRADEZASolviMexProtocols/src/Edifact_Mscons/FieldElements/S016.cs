/*
 * Holds message subset composite S016, which has no base class and is marked Serializable; each of
 * its four strings carries a data element number, a position and a length range.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    [Composite("S016")]
    [Serializable]
    public class S016
    {
        [StringLength(1, 3)]
        [DataElement("0051")]
        [Position(4)]
        internal string ControllingAgencyCoded { get; set; }

        /// <summary>
        /// The subset identification allows up to 14 characters; the version, release and agency
        /// allow up to 3.
        /// </summary>
        [StringLength(1, 14)]
        [DataElement("0115")]
        [Position(1)]
        internal string MessageSubsetIdentification { get; set; }

        [StringLength(1, 3)]
        [DataElement("0118")]
        [Position(3)]
        internal string MessageSubsetReleaseNumber { get; set; }

        [StringLength(1, 3)]
        [DataElement("0116")]
        [Position(2)]
        internal string MessageSubsetVersionNumber { get; set; }
    }
}
