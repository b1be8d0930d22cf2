using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;
using BRADEZA.SolviMex.Protocols.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Interpreter
{
    /// <summary>
    /// Class that interprets the header data of a device
    /// </summary>
    public class Icg2HeaderInterpreter
    {
        /// <summary>
        /// The <see cref="Icg2Header"/> object to store the interpretet data in
        /// </summary>
        private Icg2Header header;

        /// <summary>
        /// Ctor
        /// </summary>
        public Icg2HeaderInterpreter()
        {
            header = new Icg2Header();
        }

        /// <summary>
        /// Interprets the header data of a file and stores it into an <see cref="Icg2Header"/> object
        /// </summary>
        /// <param name="file">The file with the interpretet data</param>
        /// <returns>The filled <see cref="Icg2Header"/> object</returns>
        public Icg2Header InterpretHeader(string file)
        {
            var lines = File.ReadLines(file, Encoding.Latin1).Where(x => !String.IsNullOrEmpty(x));
            return this.InterpretHeader(lines.ToArray());
        }

        /// <summary>
        /// Appends to the header this instance already holds, so repeated calls on one interpreter
        /// accumulate information in the same object.
        /// </summary>
        internal Icg2Header InterpretHeader(string[] line)
        {
            this.header.HeaderInformation.AddRange(this.GetValues(line));
            return header;
        }

        public Icg2Header InterpretHeader(byte[] line)
        {
            // The files are Latin-1, so the labels' ä is one byte.
            using (var reader = new StreamReader(new MemoryStream(line), Encoding.Latin1))
            {
                // Splits on "\r\n", "\n" and "\r" and drops empty lines, as the file-path overload reads them.
                var lines = reader.ReadToEnd().Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

                this.header.HeaderInformation.AddRange(this.GetValues(lines));
                return this.header;
            }
        }

        /// <summary>
        /// Reads at most the first eight lines; a key is the text before the first colon, so later
        /// colons, as in times like 10:23:00, stay in the value.
        /// </summary>
        private Dictionary<string, object> GetValues(string[] line)
        {
            var result = new Dictionary<string, object>();

            for (int i = 0; i < 8 && line.Length > i; i++)
            {
                
                if (!string.IsNullOrEmpty(line[i]))
                {
                    var split = line[i].IndexOf(":"); // We dont want to split dates (10:23:00)

                    if (split < 0)
                        continue;


                    if (line[i].Length >= split)
                    {
                        var key = line[i].Substring(0, split);

                        // The first occurrence of a key wins; later duplicates are skipped so
                        // Dictionary.Add never throws.
                        if (result.ContainsKey(key))
                            continue;

                        // Values start two characters after the colon, assuming "Key: value"; a
                        // line ending right after the colon gives no entry.
                        if (line[i].Length >= split + 2)
                        {
                            var value = line[i].Substring(split + 2, line[i].Length - (split + 2));

                            uint result2 = 0;
                            int result1 = 0;

                            DateTime result3 = new DateTime(1970, 1, 1);

                            // Order matters: uint first, then negative ints, then a dd.MM.yy date,
                            // else the trimmed string. "42" becomes uint 42, "-5" int -5,
                            // "03.07.21" a DateTime. The meter number is an identifier and stays
                            // text as written ("00123456").
                            if (key != Icg2Resources.Icg2Serial && uint.TryParse(value, out result2))
                            {
                                result.Add(key, result2);
                                continue;
                            }

                            if (key != Icg2Resources.Icg2Serial && int.TryParse(value, out result1))
                            {
                                result.Add(key, result1);
                                continue;
                            }

                            // A null provider means the current culture's date separators apply
                            // when parsing.
                            if(DateTime.TryParseExact(value, "dd.MM.yy",
                                      null,
                                      DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal
                                      | DateTimeStyles.AllowWhiteSpaces, out result3))
                            {
                                result.Add(key, result3);
                                continue;
                            }

                            value = value.Trim();

                            result.Add(key, value);
                        }

                    }
                }
            }

            return result;
        }
    }
}
