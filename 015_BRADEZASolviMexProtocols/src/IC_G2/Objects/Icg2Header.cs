using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Properties;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    /// <summary>
    /// The "Key: value" lines at the head of a logged data file.
    /// </summary>
    public class Icg2Header
    {
        public Dictionary<string, object> HeaderInformation { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The date of the file (its "Datum" line); the default date without one.
        /// </summary>
        public DateTime Date => HeaderInformation.TryGetValue(Icg2Resources.Icg2Date, out object date) && date is DateTime value ? value : default;

        /// <summary>
        /// The power of ten of the values (its "Exponent" line, read as uint or int); 0 without one.
        /// </summary>
        public int Exponent => HeaderInformation.TryGetValue(Icg2Resources.Icg2Exponent, out object exponent) ? Convert.ToInt32(exponent) : 0;
    }
}
