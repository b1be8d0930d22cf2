namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Class TransportLayerObject.
    /// </summary>
    public class TransportLayerObject
    {
        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        [XmlIgnore]
        public byte Length { get; internal set; }

        /// <summary>
        /// Gets the index of the transport layer start (CI Field)
        /// </summary>
        /// <value>The index of the transport start.</value>
        [XmlIgnore]
        public uint StartIndex { get; set; }

        /// <summary>
        /// Gets the access number.
        /// </summary>
        /// <value>The access number.</value>
        [XmlIgnore]
        public byte AccessNumber { get; set; }

        /// <summary>
        /// Gets the CI field.
        /// </summary>
        /// <value>The CI field.</value>
        [XmlIgnore]
        public byte CIField { get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public byte Status { get; set; }

        /// <summary>
        /// Gets the configuration field extension.
        /// </summary>
        /// <value>The configuration field extention.</value>
        public byte ConfigurationFieldExtension { get; set; }

        /// <summary>
        /// Gets the signature.
        /// </summary>
        /// <value>The signature.</value>
        [XmlIgnore]
        public byte[] SignatureBytes { get; set; }

        /// <summary>
        /// Gets the signature.
        /// </summary>
        /// <value>The signature.</value>
        public string Signature => this.SignatureBytes.ToHexString(humanReadable: false, reverse: true, leadingZero: false);
    }
}
