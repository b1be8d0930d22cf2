/*
 * Looks up an OBIS code in an embedded semicolon-separated resource and fills an ObisObject with
 * the matching code, unit and description. The stream is read as ISO-8859-1 until the first row
 * whose first field equals the code either as given or with its last dot group cut off. Column 1
 * supplies the description when the culture tag contains "de", otherwise column 3; column 2 is the
 * unit.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// ObisObjectIdentifier decode a obis code into units and textual information
/// </summary>
public static class ObisIdentifier
{
    /// <summary>
    /// Get oois value details for a given code
    /// </summary>
    /// <param name="number">obis code/name</param>
    /// <returns>obis object with name a. unit</returns>
    public static ObisObject GetObisDetails(this string number, ObisObject ob = null)
    {
        string nmbr = number;

        if (ob is null)
            ob = new ObisObject();

        // Only codes with two or more dots are trimmed, e.g. "1-0:1.8.0" becomes "1-0:1.8".
        if (number.Count(e => e == '.') > 1)
        {
            int indexOfLastPoint = number.LastIndexOf('.');
            number = number.Remove(indexOfLastPoint, number.Length - indexOfLastPoint);
        }

        var obisListStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BRADEZA.SolviMex.Protocols.Resources.Obis.csv");

        if (obisListStream is not null)
        {
            using (var obisListReader = new System.IO.StreamReader(obisListStream, System.Text.Encoding.GetEncoding("iso-8859-1")))
            {
                var found = false;
                while (obisListReader.Peek() > -1 && found == false)
                {
                    var line = obisListReader.ReadLine()?.Split(';');
                    // nmbr still holds the untrimmed code, so a row matching either form counts.
                    found = line != null && (line[0] == number || line[0] == nmbr);
                    if (found)
                    {
                        ob.ObisCode = line[0];
                        ob.Unit = line[2];
                        if (System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag.Contains("de"))
                            ob.Description = line[1];
                        else
                            ob.Description = line[3];
                    }
                }
            }
        }

        // With no match or no resource, the passed or newly created object comes back with its
        // fields untouched.
        return ob;
    }
}
