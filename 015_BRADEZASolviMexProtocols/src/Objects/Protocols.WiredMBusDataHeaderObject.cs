namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Class WiredMBusDataHeaderObject.
    /// </summary>
    public class WiredMBusDataHeaderObject
    {
        /// <summary>
        /// Gets or sets the field.
        /// </summary>
        /// <value>The field.</value>
        [XmlIgnore]
        public byte AField { get; set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>System.String.</returns>
        private string GetDescription(byte data)
        {
            var l = Enum.GetValues(typeof(VariableDataMediums)).Cast<VariableDataMediums>().ToList();
            var i = l.Where(medium => (byte)medium == data);
            try
            {
                // First throws InvalidOperationException when no VariableDataMediums member equals
                // data. The finally block still runs before the exception reaches the caller.
                return EnumExtensions.GetEnumDescription(i.First());
            }
            finally
            {
                // This runs on success and on exception alike, and it touches only local
                // references.
                l.Clear();
                l = null;

                i = null;
            }
        }
    }
}
