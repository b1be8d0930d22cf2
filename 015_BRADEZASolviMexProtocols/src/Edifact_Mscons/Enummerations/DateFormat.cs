/*
 * Date and time layouts for the numeric EDIFACT format qualifiers; each member's Format attribute
 * holds the .NET custom format string, so the numeric code and its layout stay together.
 */
using System.Runtime.Serialization;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations
{
    public enum DateFormat : uint
    {
        [Format("ddMMyy")]
        [EnumMember]
        DDMMYY = 2,

        [Format("MMddyy")]
        MMDDDY = 3,

        [Format("ddMMyyyy")]
        DDMMCCYY = 4,

        [Format("ddMMyyyyHHmm")]
        DDMMCCYYHHMM = 5,

        [Format("yyyyMMdd")]
        CCYYMMDD = 102,

        [Format("yyyyMMddHHmm")]
        CCYYMMDDHHMM = 203,

        [Format("yyyyMMddHHmmss")]
        CCYYMMDDHHMMSS = 204,

        /// <summary>
        /// In .NET custom formats, zzz writes the UTC offset with a colon, such as +01:00.
        /// </summary>
        [Format("yyyyMMddHHmmzzz")]
        CCYYMMDDHHMMZZZ = 303,

        [Format("yyyyMMddHHmmsszzz")]
        CCYYMMDDHHMMSSZZZ = 304,

        [Format("yyyyMM")]
        CCYYMM = 610
    }
}
