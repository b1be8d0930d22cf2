/*
 * Holds the six delimiter characters used to split EDIFACT text. They are preset in the
 * constructor and can be replaced from a UNA service segment. The getters return the constructor
 * values until SetDelimiters accepts a UNA.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi
{
    public class EdiGrammar
    {
        char componentDataElementSeparator;
        char componentSeparator;
        char? decimalMark;
        char releaseCharacter;
        char[] reserved;
        char segmentTerminator;

        /// <summary>
        /// These are the values that SetDelimiters would read from the raw text "UNA:+.? '".
        /// </summary>
        public EdiGrammar()
        {
            componentDataElementSeparator = ':';
            componentSeparator = '+';
            decimalMark = '.';
            releaseCharacter = '?';
            reserved = new char[] { ' ' };
            segmentTerminator = '\'';
        }

        public char ComponentDataElementSeparator { get => componentDataElementSeparator; }
        public char ComponentSeparator { get => componentSeparator; }
        public char? DecimalMark { get => decimalMark; }
        public char ReleaseCharacter { get => releaseCharacter; }
        public char[] Reserved { get => reserved; }
        public char SegmentTerminator { get => segmentTerminator; }



        public void SetDelimiters(UNA control)
        {
            // The raw text needs at least 3 + 6 = 9 characters; a shorter UNA, or a segment of
            // another type, leaves all six delimiters unchanged.
            if (control.SegmentType == SegmentType.UNA && control.Raw.Length >= SegmentType.UNA.ToString().Length + 6)
            {
                // Drops the three-letter tag and takes the next six characters in a fixed order:
                // for example, "UNA:+,? '" sets the decimal mark to ',' and keeps the rest at
                // their defaults, and Reserved becomes a new one-element array holding the fifth
                // character.
                string DataAreaFromRaw = control.Raw.Remove(0, SegmentType.UNA.ToString().Length).Substring(0, 6);
                if (DataAreaFromRaw.Length == 6)
                {
                    componentDataElementSeparator = DataAreaFromRaw[0];
                    componentSeparator = DataAreaFromRaw[1];
                    decimalMark = DataAreaFromRaw[2];
                    releaseCharacter = DataAreaFromRaw[3];
                    reserved = new char[] { DataAreaFromRaw[4] };
                    segmentTerminator = DataAreaFromRaw[5];
                }
            }
        }
    }
}
