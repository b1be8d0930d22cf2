namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using System.Xml.Serialization;

    /// <summary>
    /// Class ExtendedLinkLayerObject.
    /// </summary>
    public class ExtendedLinkLayerObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedLinkLayerObject" /> class.
        /// </summary>
        public ExtendedLinkLayerObject() =>
            this.Length = 3;

        /// <summary>
        /// Gets the start index.
        /// </summary>
        /// <value>The start index.</value>
        [XmlIgnore]
        public byte StartIndex { get; internal set; }

        /// <summary>
        /// Gets the generation byte.
        /// </summary>
        /// <value>The generation byte.</value>
        [XmlIgnore]
        public byte GenerationByte { get; internal set; }

        /// <summary>
        /// Gets the identifier number bytes.
        /// </summary>
        /// <value>The identifier number bytes.</value>
        [XmlIgnore]
        public byte[] IdentificationNumberBytes { get; internal set; }

        /// <summary>
        /// Gets the manufacturer bytes.
        /// </summary>
        /// <value>The manufacturer bytes.</value>
        [XmlIgnore]
        public byte[] ManufacturerBytes { get; internal set; }

        /// <summary>
        /// Gets the medimum byte information about.
        /// </summary>
        /// <value>The medimum byte.</value>
        [XmlIgnore]
        public byte MediumByte { get; internal set; }

        /// <summary>
        /// Gets the communication control field.
        /// </summary>
        /// <value>The communication control field.</value>
        [XmlIgnore]
        public byte CommunicationControlField { get; internal set; }

        /// <summary>
        /// Gets the access number.
        /// </summary>
        /// <value>The access number.</value>
        [XmlIgnore]
        public byte AccessNumber { get; internal set; }

        /// <summary>
        /// Gets the CI field.
        /// </summary>
        /// <value>The CI field.</value>
        [XmlIgnore]
        public byte CIField { get; internal set; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        [XmlIgnore]
        public byte Length { get; internal set; }

        /// <summary>
        /// Gets the payload bytes.
        /// </summary>
        /// <value>The payload bytes.</value>
        [XmlIgnore]
        public ushort PayLoad { get; internal set; }

        /// <summary>
        /// Gets the payload bytes (in a ByteArray)
        /// </summary>
        [XmlIgnore]
        public byte[] PayLoadBytes { get; internal set; }

        /// <summary>
        /// Gets the payload crc.
        /// </summary>
        /// <value>The payload crc.</value>
        [XmlIgnore]
        public ushort PayLoadCRC => this.PayLoadCRCBytes != null ? (ushort)this.PayLoadCRCBytes.ToShort() : (ushort)0;

        /// <summary>
        /// Gets the payload crc (in a ByteArray)
        /// </summary>
        [XmlIgnore]
        public byte[] PayLoadCRCBytes { get; internal set; }

        /// <summary>
        /// Gets the link layer tx sequence number bytes.
        /// </summary>
        /// <value>The session number bytes.</value>
        [XmlIgnore]
        public byte[] SessionNumberBytes { get; internal set; }

        /// <summary>
        /// Gets the session number.
        /// </summary>
        /// <value>The session number.</value>
        [XmlIgnore]
        public uint SessionNumber => this.SessionNumberBytes != null ? (uint)this.SessionNumberBytes.ToInt() : 0;
    }
}
