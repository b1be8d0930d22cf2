namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Klasse TransportLayerLongObject.
    /// </summary>
    public class TransportLayerLongObject : TransportLayerObject
    {
        /// <summary>
        /// Gets the generation byte.
        /// </summary>
        /// <value>The generation byte.</value>
        [XmlElement(ElementName = "GenerationByte", Order = 2)]
        public byte GenerationByte { get; internal set; }

        /// <summary>
        /// Gets the medium byte.
        /// </summary>
        /// <value>The medium byte.</value>
        [XmlIgnore]
        public byte MediumByte { get; set; }

        /// <summary>
        /// Gets the media description.
        /// </summary>
        /// <value>The media description.</value>
        public string Medium => LibraryFunctions.GetMediumDescription(this.MediumByte);

        /// <summary>
        /// Gets the short identification number from bytes.
        /// </summary>
        /// <value>The short identification number.</value>
        public int IdentificationNumber => LibraryFunctions.GetIdentificationNumber(this.IdentificationNumberBytes);

        /// <summary>
        /// Gets the full qualified name of the manufacturer.
        /// </summary>
        /// <value>
        /// The full qualified name of the manufacturer.
        /// </value>
        public string Manufacturer => LibraryFunctions.GetManufacturerDescription(this.ManufacturerBytes);

        /// <summary>
        /// Gets the bytes that identify the manufacturer..
        /// </summary>
        /// <value>The bytes that identify the manufacturer.</value>
        [XmlElement(DataType = "hexBinary", Type = typeof(byte[]), IsNullable = false, ElementName = "ManufacturerBytes", Order = 3)]
        public byte[] ManufacturerBytes { get; internal set; }

        /// <summary>
        /// Gets the identification number bytes.
        /// </summary>
        /// <value>The identification number bytes.</value>
        [XmlIgnore]
        public byte[] IdentificationNumberBytes { get; internal set; }
    }
}
