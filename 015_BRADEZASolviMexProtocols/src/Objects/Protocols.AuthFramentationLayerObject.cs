namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System.Xml.Serialization;

    /// <summary>
    /// Klasse AuthFramentationLayerObject.
    /// </summary>
    public class AuthFramentationLayerObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthFramentationLayerObject" /> class.
        /// </summary>
        public AuthFramentationLayerObject() =>
            this.ID = 0;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [XmlIgnore]
        public byte ID { get; set; }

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
        /// Gets the length of the block.
        /// </summary>
        /// <value>The length of the block.</value>
        [XmlIgnore]
        public byte Length { get; set; }

        /// <summary>
        /// Gets the message control bit(s).
        /// </summary>
        /// <value>The message control bit(s).</value>
        [XmlIgnore]
        public byte ControlBits { get; set; }

        /// <summary>
        /// Gets the message counter value.
        /// </summary>
        /// <value>The message counter.</value>
        [XmlIgnore]
        public int MesssageCounter { get; set; }

        /// <summary>
        /// Gets the message counter bytes.
        /// </summary>
        /// <value>The message counter bytes.</value>
        [XmlIgnore]
        public byte[] MesssageCounterBytes { get; set; }

        /// <summary>
        /// Gets the message control index.
        /// </summary>
        /// <value>The message control index.</value>
        [XmlIgnore]
        public int MessageControlIndex { get; set; }

        /// <summary>
        /// Gets the control field.
        /// </summary>
        /// <value>The control field.</value>
        [XmlIgnore]
        public byte MessageControl { get; internal set; }

        /// <summary>
        /// Gets the fragmentation control value (if present)
        /// </summary>
        /// <value>The fragmentation control value (if present).</value>
        [XmlIgnore]
        public uint FragmentationControl { get; set; }

        /// <summary>
        /// Gets the total length of the content should be in the protocol.
        /// </summary>
        /// <value>The total length of the content should be in the protocol.</value>
        [XmlIgnore]
        public uint MessageLength { get; set; }

        /// <summary>
        /// Gets or sets the MAC.
        /// </summary>
        /// <value>The MAC.</value>
        [XmlIgnore]
        public byte[] MAC { get; set; }

        /// <summary>
        /// Authentication algorithm.
        /// </summary>
        /// <value>The authentication.</value>
        [XmlIgnore]
        public byte Authentication { get; set; }

        /// <summary>
        /// Gets the key information bytes.
        /// </summary>
        /// <value>The key information bytes.</value>
        [XmlIgnore]
        public byte[] KeyInformation { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has message control.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has message control; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        internal bool HasMessageControl => (this.ControlBits & 0x20) > 0;

        /// <summary>
        /// Gets a value indicating whether this instance has key information.
        /// </summary>
        /// <value><c>true</c> if this instance has key information; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        internal bool HasKeyInfo => (this.ControlBits & 0x02) > 0;

        /// <summary>
        /// Gets a value indicating whether this instance has message counter.
        /// </summary>
        /// <value><c>true</c> if this instance has message counter; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        internal bool HasMessageCounter => (this.ControlBits & 0x08) > 0;

        /// <summary>
        /// Gets a value indicating whether this instance has mac.
        /// </summary>
        /// <value><c>true</c> if this instance has mac; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        internal bool HasMAC => (this.ControlBits & 0x04) > 0;

        /// <summary>
        /// Gets a value indicating whether this instance has a length of the payload parts.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has message length; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        internal bool HasMessageLength => (this.ControlBits & 0x10) > 0;
    }
}
