/*
 * Represents one entry read from a device log: an error code, a two-digit detail code, four extra
 * integer values and a timestamp. The text properties turn the numbers into readable strings by
 * casting them to the interpreter's ErrorCodes and LogBook enumerations and reading their enum
 * member text. GenerateDetailText formats the extra values in a way that depends on the error
 * code. Equality and hashing use only the error code and the timestamp, and only for entries whose
 * error code has a known text.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.IC_G2.Interpreter;
using System;
using static BRADEZA.SolviMex.Protocols.IC_G2.Interpreter.Icg2Interpreter;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    public class IcG2LogEntry
    {
        public IcG2LogEntry()
        {
            // Four slots are allocated because GenerateDetailText reads indexes up to 3; the
            // values themselves are filled in after construction.
            this.AdvancedDetail = new int[4];
        }

        public DateTime LogDateTime { get; set; }
        public string ErrorCodeText
        {
            get
            {
                return ((ErrorCodes)this.ErrorCode).GetEnumMember() ?? "";
            }
        }
        public string DetailCodeText
        {
            get
            {
                // The key is the error code followed by the detail code padded to two digits. For
                // example, ErrorCode 20 and DetailCode 5 give "2005", which is parsed to 2005 and
                // cast to LogBook.
                return ((LogBook)Convert.ToInt32($"{this.ErrorCode}{this.DetailCode:00}")).GetEnumMember();
            }
        }
        public string AdvancedInformation
        {
            get
            {
                return this.GenerateDetailText();
            }
        }

        public int ErrorCode { get; set; }
        public int[] AdvancedDetail { get; set; }
        public int DetailCode { get; set; }


        /// <summary>
        /// Returns an empty string for error codes not handled below, and for handled codes whose
        /// detail code or values match no case. Case 40 builds multi-line text joined with
        /// Environment.NewLine.
        /// </summary>
        private string GenerateDetailText()
        {
            string retVal = string.Empty;
            switch (this.ErrorCode)
            {
                case 10: // Gerätehinweis
                    {
                        if (this.AdvancedDetail[0] > 0)
                        {
                            retVal = $"Zähler: {this.AdvancedDetail[0]}";
                        }
                    }
                    break;
                case 20: //Alarm
                    {
                        if (this.DetailCode == 20 || this.DetailCode == 21)
                        {
                            // For detail codes 20 and 21, the first extra value is passed to the
                            // interpreter's CalculateFieldStrength and shown as a dBm figure.
                            retVal = $"RSSI: {CalculateFieldStrength(this.AdvancedDetail[0])} dBm";
                        }
                    }
                    break;
                case 40: // Nachricht
                    {
                        retVal += $"Eingang 1: {this.AdvancedDetail[0]}{Environment.NewLine}";
                        retVal += $"Eingang 2: {this.AdvancedDetail[1]}{Environment.NewLine}";

                        // Only detail code 4 carries the two threshold values, which sit in slots
                        // 2 and 3.
                        if (this.DetailCode == 4)
                        {
                            retVal += $"Schwellwert 1: {this.AdvancedDetail[2]}{Environment.NewLine}";
                            retVal += $"Schwellwert 2: {this.AdvancedDetail[3]}";
                        }
                    }
                    break;
                case 50: //Batterieerinnerung
                    // The two values are joined as digits with no separator, so 1 and 5 give
                    // "Ladevorgang: 15".
                    retVal = $"Ladevorgang: {this.AdvancedDetail[0]}{this.AdvancedDetail[1]}";
                    break;
                case 70: //Sondergeräte
                    {
                        if (this.DetailCode == 4)
                        {
                            retVal = $"Kanal: {this.AdvancedDetail[0]}";
                        }
                        else if (this.DetailCode == 5)
                        {
                            // For detail code 5, the first value picks the text: 1 and 2 have a
                            // name, and any other value leaves the result empty.
                            if (this.AdvancedDetail[0] == 1)
                            {
                                retVal = $"Konfiguration";
                            }
                            else if (this.AdvancedDetail[0] == 2)
                            {
                                retVal = $"Speicherwerte";
                            }
                        }

                    }
                    break;
                default:
                    break;
            }
            return retVal;
        }

        public override bool Equals(object obj)
        {
            IcG2LogEntry other = obj as IcG2LogEntry;
            if (other != null)
            {
                // An entry whose error code has no known text is never equal to anything.
                // Otherwise the timestamp and error code must both match.
                if (!string.IsNullOrEmpty(other.ErrorCodeText) && other.LogDateTime == this.LogDateTime && other.ErrorCode == this.ErrorCode)
                {
                    return this.GetHashCode() == other.GetHashCode();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sums the hashes of the error code and the timestamp. Entries without a known error text
        /// all hash to 0, which stays consistent with Equals because Equals rejects such entries.
        /// </summary>
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(this.ErrorCodeText))
            {
                return this.ErrorCode.GetHashCode() + this.LogDateTime.GetHashCode();
            }
            else
            {
                return 0;
            }
        }
    }
}
