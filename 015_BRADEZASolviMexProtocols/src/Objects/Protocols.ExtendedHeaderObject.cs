namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Klasse ExtendedHeaderObject.
    /// </summary>
    public class ExtendedHeaderObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedHeaderObject"/> class.
        /// </summary>
        public ExtendedHeaderObject()
        {
            // Both values equal the byte default, and StartIndex also stays zero. Because Length
            // is a byte, it caps the raw content at 255 bytes.
            this.CIField = 0;
            this.Length = 0;
        }

        /// <summary>
        /// Gets the start index.
        /// </summary>
        /// <value>The start index.</value>
        [XmlIgnore]
        public byte StartIndex { get; set; }

        /// <summary>
        /// Gets the CI field.
        /// </summary>
        /// <value>The CI field.</value>
        [XmlIgnore]
        public byte CIField { get; set; }

        /// <summary>
        /// Gets the length of the raw data content in bytes
        /// </summary>
        /// <value>The length.</value>
        [XmlIgnore]
        public byte Length { get; set; }
    }
}
