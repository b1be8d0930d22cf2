namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Class DataLinkLayerObject.
    /// </summary>
    public class DataLinkLayerObject
    {
        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        [XmlIgnore]
        public byte Length { get; internal set; }

        /// <summary>
        /// Gets the C field.
        /// </summary>
        /// <value>The C field.</value>
        [XmlIgnore]
        public byte CField { get; internal set; }

        /// <summary>
        /// Gets the media description.
        /// </summary>
        /// <value>The media description.</value>
        public string Medium => LibraryFunctions.GetMediumDescription(this.MediumByte);

        /// <summary>
        /// Gets the identifier number.
        /// </summary>
        /// <value>The identifier number.</value>
        public int IdentificationNumber => LibraryFunctions.GetIdentificationNumber(this.IdentificationNumberBytes);

        /// <summary>
        /// Gets the manufacturer description.
        /// </summary>
        /// <value>The manufacturer description.</value>
        public string Manufacturer => LibraryFunctions.GetManufacturerDescription(this.ManufacturerBytes);

        /// <summary>
        /// Gets the generation byte.
        /// </summary>
        /// <value>The generation byte.</value>
        [XmlElement(ElementName = "GenerationByte", Order = 2)]
        public byte GenerationByte { get; internal set; }

        /// <summary>
        /// Gets the byte information about the Medium
        /// </summary>
        [XmlIgnore]
        public byte MediumByte { get; set; }

        /// <summary>
        /// Gets the byte information about the manufacturer
        /// </summary>
        [XmlElement(DataType = "hexBinary", Type = typeof(byte[]), IsNullable = false, ElementName = "ManufacturerBytes", Order = 3)]
        public byte[] ManufacturerBytes { get; internal set; }

        /// <summary>
        /// Gets the identifier number bytes.
        /// </summary>
        /// <value>The identifier number bytes.</value>
        [XmlIgnore]
        public byte[] IdentificationNumberBytes { get; internal set; }
    }
}
