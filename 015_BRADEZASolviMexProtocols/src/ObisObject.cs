using System.Text;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// ObisObject class contains information of an obis value
/// </summary>
public class ObisObject
{
    /// <summary>
    /// Regex constant for to check if the obis code is yet defined
    /// </summary>
    private const string obisRegex = "^(\\d)-(\\d{1,3}):(\\d{1,3})(.(\\d{1,3}))(.(\\d{1,3}))(#(\\W\\d+))?";
    /// <summary>
    /// Char constant for obis primary Seperator position
    /// </summary>
    private const char obisSeperator1 = '-';
    /// <summary>
    /// Char constant for obis secondary Seperator position
    /// </summary>
    private const char obisSeperator2 = ':';
    /// <summary>
    /// Char constant for obis tertiary Seperator position
    /// </summary>
    private const char obisSeperator3 = '.';
    /// <summary>
    /// Char constant for obis Multiplier Seperator position
    /// </summary>
    private const char obisMultiplierSeperator = '#';

    /// <summary>
    /// Gets or sets the ObisCode
    /// </summary>
    public string ObisCode { get; set; }
    /// <summary>
    /// Gets or sets the Unit string
    /// </summary>
    public string Unit { get; set; }
    /// <summary>
    /// Gets or sets the obis multiplie int
    /// </summary>
    public int Multiplier { get; set; }
    /// <summary>
    /// Gets or sets the obis multiplier character
    /// </summary>
    public string ObisMultiplierChar { get; set; }
    /// <summary>
    /// Gets or sets the description
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupA = string.Empty;
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupB = string.Empty;
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupC = string.Empty;
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupD = string.Empty;
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupE = string.Empty;
    /// <summary>
    /// Private obis object member splitted partial string
    /// </summary>
    string groupF = string.Empty;

    /// <summary>
    /// Constructor of class ObisObject
    /// </summary>
    public ObisObject()
    {
        Multiplier = 0;
        groupA = string.Empty;
        groupB = string.Empty;
        groupC = string.Empty;
        groupD = string.Empty;
        groupE = string.Empty;
        groupF = string.Empty;
        ObisMultiplierChar = string.Empty;
        Unit = string.Empty;
        ObisCode = string.Empty;
        Description = string.Empty;
    }
    /// <summary>
    /// Constructor + obis string
    /// </summary>
    /// <param name="obis">Obis string to identify</param>
    public ObisObject(string obis) : this()
    {
        #region Obis RegEX

        // Captured groups: 1 is A (one digit), 2 is B, 3 is C, 5 is D, 7 is E, and 9 is F. Group 9
        // holds one non-word character plus digits, so "1-0:1.8.0#*5" gives F = "*5". The
        // unescaped '.' matches any character.
        var regex = new Regex(obisRegex);

        #endregion

        var match = regex.Match(obis);

        // If the string does not match, every field keeps the empty default set by the
        // parameterless constructor.
        if (match.Success)
        {
            this.groupA = match.Groups[1].ToString();
            this.groupB = match.Groups[2].ToString();
            this.groupC = match.Groups[3].ToString();
            this.groupD = match.Groups[5].ToString();
            this.groupE = match.Groups[7].ToString();
            this.groupF = match.Groups[9].ToString();

            if (obis.Contains(obisMultiplierSeperator.ToString()))
            {
                int index = obis.IndexOf(obisMultiplierSeperator) + 1;
                var substr = obis.Substring(index, obis.Length - index);

                // For "1-0:1.8.0#*5", the character is "*", Multiplier becomes 5, and ObisCode
                // becomes "1-0:1.8.0".
                this.ObisMultiplierChar = substr.Substring(0, 1);

                if (int.TryParse(substr.Replace(this.ObisMultiplierChar, ""), out int val))
                {
                    this.Multiplier = val;
                }

                this.ObisCode = obis.Substring(0, index - 1);
            }
            else
            {
                this.ObisCode = obis;
                this.Multiplier = 0;
                this.ObisMultiplierChar = string.Empty;
            }

            // Fills Unit and Description from the embedded table. When an entry matches, ObisCode
            // is replaced by the table's code.
            this.ObisCode.GetObisDetails(this);
        }
    }
    /// <summary>
    /// Convert medium number into obis value string
    /// </summary>
    /// <param name="medium">medium number</param>
    /// <returns>result state TRUE if sucessful</returns>
    public bool InterpretToObis(int medium)
    {
        // Only group A is set from the medium. The other groups stay unchanged.
        this.groupA = medium.ToString();

        return true;
    }

    /// <summary>
    /// Convert current ObisObject class into formated string
    /// </summary>
    /// <returns>formated string</returns>
    public override string ToString()
    {
        var sb = new StringBuilder();
        try
        {
            sb.Append(this.groupA);
            sb.Append(obisSeperator1);
            sb.Append(this.groupB);
            sb.Append(obisSeperator2);
            sb.Append(this.groupC);
            sb.Append(obisSeperator3);
            sb.Append(this.groupD);
            sb.Append(obisSeperator3);
            sb.Append(this.groupE);
            // The '#' suffix is written only when group F was captured.
            if (!string.IsNullOrEmpty(this.groupF))
            {
                sb.Append(obisMultiplierSeperator);
                sb.Append(this.ObisMultiplierChar);
                sb.Append(this.groupF.Substring(1));
            }

            return sb.ToString();
        }
        finally
        {
#pragma warning disable CS8625
            sb = null;
        }
    }
}
