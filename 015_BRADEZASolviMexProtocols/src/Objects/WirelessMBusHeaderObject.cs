/*
 * Holds the parsed layers of one wireless M-Bus telegram header and renders them as plain-text
 * tables. Identity values such as manufacturer, identification number, generation byte, medium
 * byte and C field are read straight from the DataLinkLayer object. The access number comes from
 * the transport layer when present, otherwise from the extended link layer. OutputFormated writes
 * sections in a fixed order: data link, extended link, authentication and fragmentation,
 * transport, then decryption details, each only when its layer object is set. Each table section
 * has a header row, a row of OutputLength results for the raw bytes and a row of decoded values,
 * with column widths from MaxLength and border lines made of '+' and '-'.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Properties.MBus;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Serialized under the root element name Header. ManufacturerBytes is the only member declared
    /// here with an XML element mapping; every other public property in this class is marked
    /// XmlIgnore.
    /// </summary>
    [XmlRoot(ElementName = "Header", IsNullable = false)]
    public class WirelessMBusHeaderObject : MBusDataHeaderObject, IDisposable
    {
        /// <summary>
        /// Written as a hexBinary element named ManufacturerBytes at serialization order 3. The
        /// getter reads DataLinkLayer, so that layer must be set before serializing or a
        /// NullReferenceException is thrown.
        /// </summary>
        [XmlElement(DataType = "hexBinary", Type = typeof(byte[]), IsNullable = false, ElementName = "ManufacturerBytes", Order = 3)]
        public byte[] ManufacturerBytes { get => this.DataLinkLayer.ManufacturerBytes; }

        /// <summary>
        /// CField, GenerationByte, Medium, Manufacturer and IdentificationNumber all forward to
        /// DataLinkLayer without a null check. They, and Equals and GetHashCode which use them,
        /// therefore require DataLinkLayer to be assigned first.
        /// </summary>
        [XmlIgnore]
        public byte CField { get => this.DataLinkLayer.CField; }

        [XmlIgnore]
        public byte GenerationByte { get => this.DataLinkLayer.GenerationByte; }

        /// <summary>
        /// Access number of the telegram, taken from whichever optional layer carries it.
        /// </summary>
        [XmlIgnore]
        public byte AccessNumber
        {
            get
            {
                // The transport layer is checked first, so when both layers are present the
                // extended link layer's access number is never returned.
                if (this.TransportLayer != null)
                {
                    return TransportLayer.AccessNumber;
                }

                if (this.ExtendedLinkLayer != null)
                {
                    return ExtendedLinkLayer.AccessNumber;
                }

                // With neither layer set the result is zero, which cannot be told apart from a
                // real access number of zero.
                return 0x00;
            }
        }

        /// <summary>
        /// Returns the raw medium byte. DataLinkLayer.Medium is a separate value, shown next to
        /// this byte in the data link table.
        /// </summary>
        [XmlIgnore]
        public byte Medium { get => this.DataLinkLayer.MediumByte; }

        [XmlIgnore]
        public string Manufacturer
        {
            get => DataLinkLayer.Manufacturer;

        }

        /// <summary>
        /// The same value is used as the hash code; see GetHashCode.
        /// </summary>
        [XmlIgnore]
        public int IdentificationNumber
        {
            get => DataLinkLayer.IdentificationNumber;
        }

        public WirelessMBusHeaderObject()
        {
            // Blocks starts at zero, and no member of this class changes it afterwards.
            this.Blocks = 0;
        }

        [XmlIgnore]
        public int Blocks { get; set; }

        /// <summary>
        /// ExtendedLinkLayer, AuthFramentationLayer, TransportLayer and DecryptionInfoObject may
        /// each stay null. The matching section of OutputFormated is then skipped without error.
        /// </summary>
        [XmlIgnore]
        public ExtendedLinkLayerObject ExtendedLinkLayer { get; set; }

        [XmlIgnore]
        public AuthFramentationLayerObject AuthFramentationLayer { get; set; }

        [XmlIgnore]
        public DecryptionInfoObject DecryptionInfoObject { get; set; }

        /// <summary>
        /// When this is a TransportLayerLongObject, the transport table gains identification,
        /// manufacturer, version and medium columns.
        /// </summary>
        [XmlIgnore]
        public TransportLayerObject TransportLayer { get; set; }

        /// <summary>
        /// The data link table is skipped when this is null, but the forwarding properties above
        /// and Equals are not guarded and will throw.
        /// </summary>
        [XmlIgnore]
        public DataLinkLayerObject DataLinkLayer { get; set; }

        #region C1 - Mode

        /// <summary>
        /// Gets or sets a value indicating the telegram mode. C1/C2 for long telegrams and 0x02,0xa1,0x2b or 0xA3 of short telegrams
        /// </summary>
        [XmlIgnore]
        public byte Mode { get; set; }

        #endregion C1 - Mode

        #region 71/7a - Type, Start

        /// <summary>
        /// Gets or sets the type of a package 0x71 or 0x7a for long telegrams
        /// </summary>
        [XmlIgnore]
        public byte Type { get; set; }

        /// <summary>
        /// Gets or sets the start value of a short telegram. Only used if mode is different from 0x02, 0xa1, 0x2b or 0xa3 to indicate errors.
        /// </summary>
        [XmlIgnore]
        public byte Start { get; set; }

        #endregion 71/7a - Type, Start

        /// <summary>
        /// Two headers are equal when identification number, manufacturer, generation byte, medium
        /// byte, Mode and C field all match. Type, Start, Blocks, AccessNumber and the optional
        /// layers are not compared, so two telegrams from the same device in the same mode with
        /// different access numbers are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = false;
            // Any object that is not a WirelessMBusHeaderObject, including null, gives false.
            if (obj is WirelessMBusHeaderObject DataHeader)
            {
                // Both objects' DataLinkLayer is read through the forwarding properties, so an
                // unset layer on either side throws instead of returning false. Manufacturer
                // strings are compared by value with ==.
                result = DataHeader.IdentificationNumber == this.IdentificationNumber && DataHeader.Manufacturer == this.Manufacturer
                    && DataHeader.GenerationByte == this.GenerationByte && DataHeader.Medium == this.Medium && DataHeader.Mode == this.Mode && DataHeader.CField == this.CField;
            }
            return result;
        }

        /// <summary>
        /// The order of these calls sets the order of sections in the text. Each helper checks its
        /// own layer for null and appends nothing when the layer is absent.
        /// </summary>
        internal override void OutputFormated(StringBuilder sb)
        {
            this.OutputDataLinkLayer(sb);
            this.OutputExtendedLinkLayer(sb);
            this.OutputAuthenticationLayer(sb);
            this.OutputTransportLayer(sb);
            this.OutputDecryptionInfo(sb);
        }

        /// <summary>
        /// Appends the key and the initialization vector, each followed by a dash rule. Then come
        /// the encrypted bytes, any subtype-specific round or key details, and finally the
        /// decrypted bytes.
        /// </summary>
        private void OutputDecryptionInfo(StringBuilder sb)
        {
            if (this.DecryptionInfoObject != null)
            {
                if (this.DecryptionInfoObject.UsedKey != null)
                {
                    sb.AppendLine("Schlüssel:");
                    sb.AppendLine(this.DecryptionInfoObject.UsedKey.ToHexString(false, true));
                    // The rule is exactly as long as the key's hex text; for example, hex text of
                    // 32 characters gets 32 dashes.
                    sb.AppendLine(new string('-', this.DecryptionInfoObject.UsedKey.ToHexString(false, true).Length));
                }
                if (this.DecryptionInfoObject.InitializationVector != null)
                {
                    sb.AppendLine("Initialisierungsvektor:");
                    sb.AppendLine(this.DecryptionInfoObject.InitializationVector.ToHexString(false, true));
                    sb.AppendLine(new string('-', this.DecryptionInfoObject.InitializationVector.ToHexString(false, true).Length));
                }
                if (this.DecryptionInfoObject.EncryptedData != null)
                {
                    sb.AppendLine(this.DecryptionInfoObject.EncryptedData.FormatBytes("Verschlüsselt"));
                }

                // For Mode6DecryptionInfo, each entry in RoundInfo prints its init vector, AES
                // output, raw data and XOR result. The combined Data block follows after all
                // rounds.
                if (this.DecryptionInfoObject is Mode6DecryptionInfo mode6DecryptionInfo)
                {
                    var initVector = "Initialisierungsvektor";
                    var encrypted = "AES-verschlüsselt";
                    var rawData = "Rohdaten";
                    var xorDecrypted = "XOR-Entschlüsselt";
                    foreach (var item in mode6DecryptionInfo.RoundInfo)
                    {
                        // Labels are padded to the length of "Initialisierungsvektor" plus 2,
                        // which is 22 + 2 = 24 columns. The longest label, with its colon, is 23
                        // characters, so every value starts at the same position after at least
                        // one space.
                        sb.AppendLine($"{initVector}:".PadRight(initVector.Length + 2) + item.InitVector.ToHexString(false, true));
                        sb.AppendLine($"{encrypted}:".PadRight(initVector.Length + 2) + item.AesEncrypt.ToHexString(false, true));
                        sb.AppendLine($"{rawData}:".PadRight(initVector.Length + 2) + item.RawData.ToHexString(false, true));
                        // An empty line separates the raw data from the XOR result within each
                        // round.
                        sb.AppendLine("");
                        sb.AppendLine($"{xorDecrypted}:".PadRight(initVector.Length + 2) + item.XorDecrypt.ToHexString(false, true));
                        // The round separator spans the 24-column label area plus the init
                        // vector's hex text, matching the width of the round's first line.
                        sb.AppendLine(new string('-', initVector.Length + 2 + item.InitVector.ToHexString(false, true).Length));
                    }
                    sb.AppendLine(mode6DecryptionInfo.Data.FormatBytes("M-Bus Kompakt-Telegramm ohne Vif und Dif"));
                }

                if (this.DecryptionInfoObject is Mode7DecryptionInfo mode7DecryptionInfo)
                {
                    // Only the length of this text is used. "MAC Session Key: " has 17 characters,
                    // so every label below is padded to 19 columns and the values line up.
                    var maxLength = "MAC Session Key: ";
                    // Line breaks before and after the key list set it apart from the encrypted
                    // bytes above and the CRC data below.
                    sb.Append(Environment.NewLine);
                    sb.AppendLine("Masterkey:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.MasterKey.ToHexString(false, true));
                    sb.AppendLine("Session Key:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.SessionKey.ToHexString(false, true));
                    sb.AppendLine("MAC:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.MAC.ToHexString(false, true));
                    sb.AppendLine("MAC Session Key:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.MACSessionKey.ToHexString(false, true));
                    sb.AppendLine("Subkey Kenc:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.SubkeyENC.ToHexString(false, true));
                    sb.AppendLine("SubKey Kmac:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.SubkeyMAC.ToHexString(false, true));
                    sb.AppendLine("Values CMAC:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.ValuesMAC.ToHexString(false, true));
                    sb.AppendLine("CRC CMAC:".PadRight(maxLength.Length + 2) + mode7DecryptionInfo.CRCMAC.ToHexString(false, true));
                    sb.Append(Environment.NewLine);
                    sb.AppendLine(mode7DecryptionInfo.CRCBytes.FormatBytes("CRC Daten"));
                }

                // Decrypted data is written last, whichever decryption info subtype is present.
                if (this.DecryptionInfoObject.DecryptedData != null)
                {
                    sb.AppendLine(this.DecryptionInfoObject.DecryptedData.FormatBytes("Entschlüsselt"));
                }
            }
        }

        /// <summary>
        /// Four StringBuilders hold the header row, border, raw row and decoded row. They grow one
        /// column at a time and are written at the end as header, border, raw row, border, decoded
        /// row.
        /// </summary>
        private void OutputTransportLayer(StringBuilder sb)
        {
            if (this.TransportLayer != null)
            {
                // o    Length  0.Byte
                // o    CI  1.Byte
                // o    Frame Info  4.Byte
                // o    Access Number   8.Byte
                // o    Status  9.Byte
                sb.Append("Transport Layer: " + Environment.NewLine + Environment.NewLine);
                var TransportLayerTop = new StringBuilder();
                var TransportLayerMiddle = new StringBuilder();
                var TransportLayerBottom = new StringBuilder();
                var TransportLayerBorder = new StringBuilder();

                // Each width is MaxLength of the decoded text and the column's header label. The
                // same width pads that column's cell in all three rows, keeping them aligned.
                var maxLength = $"{this.TransportLayer.Length} ({this.TransportLayer.Length.ToHexString(false)})".MaxLength(MbusResources.LengthField);
                var maxLength2 = (this.TransportLayer.CIField.ToHexString(false) ?? "").MaxLength(MbusResources.CIField);
                var maxLength3 = $"{this.TransportLayer.AccessNumber} ({this.TransportLayer.AccessNumber.ToHexString(false)})".MaxLength(MbusResources.Access);
                var maxLength4 = (this.TransportLayer.Signature ?? "").MaxLength(MbusResources.Signature);
                var maxLength5 = $"{this.TransportLayer.Status} ({this.TransportLayer.Status.ToHexString(false)})".MaxLength(MbusResources.Status);

                // The first two columns open with "| " and close with " |". Every column appended
                // later starts with a single space, and the "|" already at the end of the row
                // serves as its left edge.
                TransportLayerTop.Append("| " +
                    MbusResources.LengthField.PadRight(maxLength) + " | " +
                    MbusResources.CIField.PadRight(maxLength2) + " |");
                // Each border segment has width + 2 dashes to cover the one space on each side of
                // a cell. A width of 10 gives "+------------+" (14 characters), the same length as
                // "| " + 10 characters + " |".
                TransportLayerBorder.Append("+" + new string('-', maxLength + 2) + "+" + new string('-', maxLength2 + 2) + "+");

                // The length cell stays blank in the raw row; only the CI byte goes through
                // OutputLength.
                TransportLayerMiddle.Append("| " + "".PadRight(maxLength) + " | " +
                    this.OutputLength(new byte[] { this.TransportLayer.CIField }).PadRight(maxLength2) + " |");

                TransportLayerBottom.Append("| " + $"{this.TransportLayer.Length} ({this.TransportLayer.Length.ToHexString(false)})".PadRight(maxLength) + " | " +
                    this.TransportLayer.CIField.ToHexString(false).PadRight(maxLength2) + " |");

                // For the long transport header, identification, manufacturer, version and medium
                // columns are inserted between CI and the access number.
                if (this.TransportLayer is TransportLayerLongObject)
                {
                    var long_layer = this.TransportLayer as TransportLayerLongObject;

                    // The four texts are built once and reused for both the width and the decoded
                    // row, so the measured and the printed text are the same.
                    var identitfication = $"{LibraryFunctions.GetIdentificationNumber(long_layer.IdentificationNumberBytes)}";
                    var manufacturer = $"{LibraryFunctions.GetManufacturerDescription(long_layer.ManufacturerBytes)} ({long_layer.ManufacturerBytes.ToHexString(false, true)})";
                    var medium = $"{LibraryFunctions.GetMediumDescription(long_layer.MediumByte)} ({long_layer.MediumByte.ToHexString(false)})";
                    var version = $"{long_layer.GenerationByte} ({long_layer.GenerationByte.ToHexString(false)})";

                    var maxLength6 = identitfication.MaxLength(MbusResources.IdentificationField);
                    var maxLength7 = manufacturer.MaxLength(MbusResources.Manufacture);
                    var maxLength9 = medium.MaxLength(MbusResources.Medium);
                    var maxLength8 = version.MaxLength(MbusResources.Version);


                    TransportLayerTop.Append(" " +
                        MbusResources.IdentificationField.PadRight(maxLength6) + " | " +
                        MbusResources.Manufacture.PadRight(maxLength7) + " | " +
                        MbusResources.Version.PadRight(maxLength8) + " | " +
                        MbusResources.Medium.PadRight(maxLength9) + " |");
                    // Appended segments begin with dashes because the border already ends in '+'.
                    TransportLayerBorder.Append(new string('-', maxLength6 + 2) + "+" + new string('-', maxLength7 + 2) + "+" + new string('-', maxLength8 + 2) + "+" + new string('-', maxLength9 + 2) + "+");

                    TransportLayerMiddle.Append(" " + this.OutputLength(long_layer.IdentificationNumberBytes).PadRight(maxLength6) + " | " +
                        this.OutputLength(long_layer.ManufacturerBytes).PadRight(maxLength7) + " | " +
                        this.OutputLength(new byte[] { long_layer.GenerationByte }).PadRight(maxLength8) + " | " +
                        this.OutputLength(new byte[] { long_layer.MediumByte }).PadRight(maxLength9) + " |");

                    TransportLayerBottom.Append(" " + $"{identitfication}".PadRight(maxLength6) + " | " +
                         $"{manufacturer}".PadRight(maxLength7) + " | " +
                         $"{version}".PadRight(maxLength8) + " | " +
                         $"{medium}".PadRight(maxLength9) + " |");
                }                

                // Access number, status and signature columns come after any long-header columns
                // and before the optional CFE column.
                TransportLayerTop.Append(" " + $"{MbusResources.Access}".PadRight(maxLength3) + " | " +
                    $"{MbusResources.Status}".PadRight(maxLength5) + " | " +
                    $"{MbusResources.Signature}".PadRight(maxLength4) + " |");

                TransportLayerBorder.Append(new string('-', maxLength3 + 2) + "+" + new string('-', maxLength5 + 2) + "+" + new string('-', maxLength4 + 2) + "+");

                // The raw signature cell uses SignatureBytes, while the decoded cell prints the
                // Signature text.
                TransportLayerMiddle.Append(" " + this.OutputLength(new byte[] { this.TransportLayer.AccessNumber }).PadRight(maxLength3) + " | " +
                    this.OutputLength(new byte[] { this.TransportLayer.Status }).PadRight(maxLength5) + " | " +
                    this.OutputLength(this.TransportLayer.SignatureBytes).PadRight(maxLength4) + " |");

                TransportLayerBottom.Append(" " + $"{this.TransportLayer.AccessNumber} ({this.TransportLayer.AccessNumber.ToHexString(false)})".PadRight(maxLength3) + " | " +
                    $"{this.TransportLayer.Status} ({this.TransportLayer.Status.ToHexString(false)})".PadRight(maxLength5) + " | " +
                    $"{this.TransportLayer.Signature}".PadRight(maxLength4) + " |");

                // Only when Mode equals 0x07 is a CFE column added. It shows
                // ConfigurationFieldExtension as a decimal number in the decoded row.
                if (this.Mode == 0x07)
                {

                    var CFE = $"CFE-Feld";
                    var maxLength13 = $"{this.TransportLayer.ConfigurationFieldExtension}".MaxLength(CFE);

                    TransportLayerTop.Append(" " + CFE.PadRight(maxLength13) + " |");
                    TransportLayerBorder.Append(new string('-', maxLength13 + 2) + "+");
                    TransportLayerMiddle.Append(" " + OutputLength(new byte[] { this.TransportLayer.ConfigurationFieldExtension }).PadRight(maxLength13) + " |");
                    TransportLayerBottom.Append(" " + $"{this.TransportLayer.ConfigurationFieldExtension}".PadRight(maxLength13) + " |");
                }

                // The border is written twice, once under the header and once under the raw row.
                sb.AppendLine(TransportLayerTop.ToString());
                sb.AppendLine(TransportLayerBorder.ToString());
                sb.AppendLine(TransportLayerMiddle.ToString());
                sb.AppendLine(TransportLayerBorder.ToString());
                sb.AppendLine(TransportLayerBottom.ToString());
                // AppendLine of a newline ends the last row and leaves one empty line after the
                // table.
                sb.AppendLine(Environment.NewLine);
            }
        }

        /// <summary>
        /// The seven columns here are fixed, so each row is built as one string instead of growing
        /// through StringBuilders.
        /// </summary>
        private void OutputAuthenticationLayer(StringBuilder sb)
        {
            if (this.AuthFramentationLayer != null)
            {
                // o    Length  0.Byte
                // o    CI  1.Byte
                //      - ID 2.Byte
                //      - Control Bits 3.Byte
                //      - Message Control Field 4.Byte
                //      _ Message Counter 5.Byte
                //      + Crypto Payload 9.Byte
                //      - Message authetication 12.Byte
                sb.Append("Authentication and Fragmentation Layer: " + Environment.NewLine + Environment.NewLine);
                var control_bits_label = "Control Bits";
                var ID_label = "AFL-ID";
                var message_control_label = "Message Control Feld";
                var message_counter_label = "Message Counter";
                var mac_label = "AFL-MAC";

                // Byte fields are measured using their decimal value followed by their hex text in
                // parentheses. The message counter and MAC are measured using their hex text
                // alone.
                var maxLength = $"{this.AuthFramentationLayer.Length} ({this.AuthFramentationLayer.Length.ToHexString(false)})".MaxLength(MbusResources.LengthField);
                var maxLength2 = (this.AuthFramentationLayer.CIField.ToHexString(false) ?? "").MaxLength(MbusResources.CIField);
                var maxLength3 = $"{this.AuthFramentationLayer.ID} ({this.AuthFramentationLayer.ID.ToHexString(false)})".MaxLength(ID_label);
                var maxLength4 = $"{this.AuthFramentationLayer.ControlBits} ({this.AuthFramentationLayer.ControlBits.ToHexString(false)})".MaxLength(control_bits_label);
                var maxLength5 = $"{this.AuthFramentationLayer.MessageControl} ({this.AuthFramentationLayer.MessageControl.ToHexString(false)})".MaxLength(message_control_label);
                var maxLength6 = (this.AuthFramentationLayer.MesssageCounterBytes.ToHexString(false, true) ?? "").MaxLength(message_counter_label);
                var maxLength7 = (this.AuthFramentationLayer.MAC.ToHexString(false, true) ?? "").MaxLength(mac_label);

                var AuthLayerTop = $"| " +
                    MbusResources.LengthField.PadRight(maxLength) + " | " +
                    MbusResources.CIField.PadRight(maxLength2) + " | " +
                    ID_label.PadRight(maxLength3) + " | " +
                    control_bits_label.PadRight(maxLength4) + " | " +
                    message_control_label.PadRight(maxLength5) + " | " +
                    message_counter_label.PadRight(maxLength6) + " | " +
                    mac_label.PadRight(maxLength7) + " |";
                // Each border segment has width + 2 dashes, matching the padded cells in the rows
                // above and below it.
                var AuthLayerBorder = "+" + new string('-', maxLength + 2) + "+" +
                    new string('-', maxLength2 + 2) + "+" +
                    new string('-', maxLength3 + 2) + "+" +
                    new string('-', maxLength4 + 2) + "+" +
                    new string('-', maxLength5 + 2) + "+" +
                    new string('-', maxLength6 + 2) + "+" +
                    new string('-', maxLength7 + 2) + "+";
                sb.AppendLine(AuthLayerTop);
                sb.AppendLine(AuthLayerBorder);

                // Unlike the transport and extended tables, the raw row here also shows the length
                // byte. The counter bytes come from MesssageCounter.ToByteArray(true), not from
                // MesssageCounterBytes, which sets the width and the decoded text.
                var AuthLayerRegular = $"| " +
                    this.OutputLength(new byte[] { this.AuthFramentationLayer.Length }).PadRight(maxLength) + " | " +
                    this.OutputLength(new byte[] { this.AuthFramentationLayer.CIField }).PadRight(maxLength2) + " | " +
                    this.OutputLength(new byte[] { this.AuthFramentationLayer.ID }).PadRight(maxLength3) + " | " +
                    this.OutputLength(new byte[] { this.AuthFramentationLayer.ControlBits }).PadRight(maxLength4) + " | " +
                    this.OutputLength(new byte[] { this.AuthFramentationLayer.MessageControl }).PadRight(maxLength5) + " | " +
                    this.OutputLength(this.AuthFramentationLayer.MesssageCounter.ToByteArray(true)).PadRight(maxLength6) + " | " +
                    this.OutputLength(this.AuthFramentationLayer.MAC).PadRight(maxLength7) + " |";
                sb.AppendLine(AuthLayerRegular);
                sb.AppendLine(AuthLayerBorder);

                // The decoded row is appended cell by cell, each padded to the width of its
                // column.
                sb.Append("| ");
                sb.Append($"{this.AuthFramentationLayer.Length} ({this.AuthFramentationLayer.Length.ToHexString(false)})".PadRight(maxLength) ?? "");
                sb.Append(" | " + this.AuthFramentationLayer.CIField.ToHexString(false).PadRight(maxLength2));
                sb.Append(" | " + $"{this.AuthFramentationLayer.ID} ({this.AuthFramentationLayer.ID.ToHexString(false)})".PadRight(maxLength3));
                sb.Append(" | " + $"{this.AuthFramentationLayer.ControlBits} ({this.AuthFramentationLayer.ControlBits.ToHexString(false)})".PadRight(maxLength4));
                sb.Append(" | " + $"{this.AuthFramentationLayer.MessageControl} ({this.AuthFramentationLayer.MessageControl.ToHexString(false)})".PadRight(maxLength5));
                // The counter is formatted with ToHexString(true, false, true) here, while its
                // width was measured with ToHexString(false, true). PadRight only adds spaces and
                // never shortens the text.
                sb.Append(" | " + this.AuthFramentationLayer.MesssageCounterBytes.ToHexString(true, false, true).PadRight(maxLength6));
                sb.Append(" | " + this.AuthFramentationLayer.MAC.ToHexString(false, true).PadRight(maxLength7));
                sb.Append(" |");
                // Ends the row and leaves one empty line after the table.
                sb.AppendLine(Environment.NewLine);
            }
        }

        /// <summary>
        /// Six fixed columns: length, C field, manufacturer, identification number, version and
        /// medium. Here, too, the raw row includes the length byte.
        /// </summary>
        private void OutputDataLinkLayer(StringBuilder sb)
        {
            if (DataLinkLayer != null)
            {
                // o    Length  0.Byte
                // o    C   1.Byte
                // o    Manufacturer    2.Byte
                // o    ID  4.Byte
                // o    Version 8.Byte
                // o    Medium  9.Byte
                sb.Append("Data Link Layer: " + Environment.NewLine + Environment.NewLine);
                var maxLength = $"{this.DataLinkLayer.Length} ({this.DataLinkLayer.Length.ToHexString(false)})".MaxLength(MbusResources.LengthField);
                var maxLength2 = (this.DataLinkLayer.CField.ToHexString(false) ?? "").MaxLength(MbusResources.CField);
                // The manufacturer cell joins the Manufacturer text with its bytes in hex. The
                // medium cell joins DataLinkLayer.Medium with MediumByte in hex.
                var maxLength3 = $"{this.DataLinkLayer.Manufacturer + " (" + this.DataLinkLayer.ManufacturerBytes.ToHexString(false, true)})".MaxLength(MbusResources.Manufacture);
                // The identification number is shown in decimal only, with no hex part.
                var maxLength4 = $"{this.DataLinkLayer.IdentificationNumber}".MaxLength(MbusResources.IdentificationField);
                var maxLength5 = $"{this.DataLinkLayer.GenerationByte} ({this.DataLinkLayer.GenerationByte.ToHexString(false)})".MaxLength(MbusResources.Version);
                var maxLength6 = $"{this.DataLinkLayer.Medium + " (" + this.DataLinkLayer.MediumByte.ToHexString(false)})".MaxLength(MbusResources.Medium);
                // The header row and the first border are built as a single string ending in a
                // line break.
                var TransportLayerTop = "| " +
                    MbusResources.LengthField.PadRight(maxLength) + " | " +
                    MbusResources.CField.PadRight(maxLength2) + " | " +
                    MbusResources.Manufacture.PadRight(maxLength3) + " | " +
                    MbusResources.IdentificationField.PadRight(maxLength4) + " | " +
                    MbusResources.Version.PadRight(maxLength5) + " | " +
                    MbusResources.Medium.PadRight(maxLength6) + " |" + Environment.NewLine +
                    "+" + new string('-', maxLength + 2) + "+" + new string('-', maxLength2 + 2) + "+" + new string('-', maxLength3 + 2) + "+" + new string('-', maxLength4 + 2) + "+" + new string('-', maxLength5 + 2) + "+" + new string('-', maxLength6 + 2) + "+" + Environment.NewLine;
                sb.Append(TransportLayerTop);
                // The raw row and the second border are likewise built as one string.
                var TransportLayerMiddle = "| " + this.OutputLength(new byte[] { this.DataLinkLayer.Length }).PadRight(maxLength) + " | " +
                    this.OutputLength(new byte[] { this.DataLinkLayer.CField }).PadRight(maxLength2) + " | " +
                    this.OutputLength(this.DataLinkLayer.ManufacturerBytes).PadRight(maxLength3) + " | " +
                    this.OutputLength(this.DataLinkLayer.IdentificationNumberBytes).PadRight(maxLength4) + " | " +
                    this.OutputLength(new byte[] { this.DataLinkLayer.GenerationByte }).PadRight(maxLength5) + " | " +
                    this.OutputLength(new byte[] { this.DataLinkLayer.MediumByte }).PadRight(maxLength6) + " |" + Environment.NewLine +
                    "+" + new string('-', maxLength + 2) + "+" + new string('-', maxLength2 + 2) + "+" + new string('-', maxLength3 + 2) + "+" + new string('-', maxLength4 + 2) + "+" + new string('-', maxLength5 + 2) + "+" + new string('-', maxLength6 + 2) + "+" + Environment.NewLine;
                sb.Append(TransportLayerMiddle);
                sb.Append("| ");
                // In the decoded row, byte fields show their decimal value followed by their hex
                // text in parentheses.
                sb.Append($"{this.DataLinkLayer.Length} ({this.DataLinkLayer.Length.ToHexString(false)})".PadRight(maxLength) ?? "");
                sb.Append(" | " + this.DataLinkLayer.CField.ToHexString(false).PadRight(maxLength2));
                sb.Append(" | " + $"{this.DataLinkLayer.Manufacturer} ({this.DataLinkLayer.ManufacturerBytes.ToHexString(false, true)})".PadRight(maxLength3));
                sb.Append(" | " + $"{this.DataLinkLayer.IdentificationNumber}".PadRight(maxLength4));
                sb.Append(" | " + $"{this.DataLinkLayer.GenerationByte} ({this.DataLinkLayer.GenerationByte.ToHexString(false)})".PadRight(maxLength5));
                sb.Append(" | " + $"{this.DataLinkLayer.Medium} ({this.DataLinkLayer.MediumByte.ToHexString(false)})".PadRight(maxLength6));
                sb.Append(" |");
                sb.AppendLine(Environment.NewLine);
            }
        }

        /// <summary>
        /// The first four columns are always present. The session number and payload columns are
        /// added only when their byte arrays are non-null.
        /// </summary>
        private void OutputExtendedLinkLayer(StringBuilder sb)
        {
            if (this.ExtendedLinkLayer != null)
            {
                // o    Length  0.Byte
                // o    CI  1.Byte
                // o    CC  2.Byte
                // o    Access Number   3.Byte
                // o    SN  4.Byte
                // o    Payload 8.Byte
                // o    Manufacturer 10.Byte
                // o    Medium 12.Byte
                sb.Append("Extended Link Layer: " + Environment.NewLine + Environment.NewLine);
                var ExtendedLayerTop = new StringBuilder();
                var ExtendedLayerMiddle = new StringBuilder();
                var ExtendedLayerBottom = new StringBuilder();
                var ExtendedLayerBorder = new StringBuilder();

                var maxLength = $"{this.ExtendedLinkLayer.Length} ({this.ExtendedLinkLayer.Length.ToHexString(false)})".MaxLength(MbusResources.LengthField);
                var maxLength2 = (this.ExtendedLinkLayer.CIField.ToHexString(false) ?? "").MaxLength(MbusResources.CIField);
                var maxLength3 = $"{this.ExtendedLinkLayer.AccessNumber} ({this.ExtendedLinkLayer.AccessNumber.ToHexString(false)})".MaxLength(MbusResources.Access);

                // The CI and communication control columns both use maxLength2, which is measured
                // only from the CI value and label.
                ExtendedLayerTop.Append("| " +
                    MbusResources.LengthField.PadRight(maxLength) + " | " +
                    MbusResources.CIField.PadRight(maxLength2) + " | " +
                    MbusResources.CIField.PadRight(maxLength2) + " | " +
                    MbusResources.Access.PadRight(maxLength3) + " |");

                ExtendedLayerBorder.Append("+" + new string('-', maxLength + 2) + "+" + new string('-', maxLength2 + 2) + "+" + new string('-', maxLength2 + 2) + "+" + new string('-', maxLength3 + 2) + "+");

                // As in the transport table, the length cell in the raw row is left blank.
                ExtendedLayerMiddle.Append("| " + "".PadRight(maxLength) + " | " +
                    this.OutputLength(new byte[] { this.ExtendedLinkLayer.CIField }).PadRight(maxLength2) + " | " +
                    this.OutputLength(new byte[] { this.ExtendedLinkLayer.CommunicationControlField }).PadRight(maxLength2) + " | " +
                    this.OutputLength(new byte[] { this.ExtendedLinkLayer.AccessNumber }).PadRight(maxLength3) + " |");

                ExtendedLayerBottom.Append("| " + $"{this.ExtendedLinkLayer.Length} ({this.ExtendedLinkLayer.Length.ToHexString(false)})".PadRight(maxLength) + " | " +
                    this.ExtendedLinkLayer.CIField.ToHexString(false).PadRight(maxLength2) + " | " +
                    this.ExtendedLinkLayer.CommunicationControlField.ToHexString(false).PadRight(maxLength2) + " | " +
                    $"{this.ExtendedLinkLayer.AccessNumber} ({this.ExtendedLinkLayer.AccessNumber.ToHexString(false)})".PadRight(maxLength3) + " |");

                if (this.ExtendedLinkLayer.SessionNumberBytes != null)
                {
                    // The session number cell joins SessionNumber's hex text with the hex of
                    // SessionNumberBytes. The same text is used for the width and for the decoded
                    // row.
                    var session_number = $"{this.ExtendedLinkLayer.SessionNumber.ToHexString()} ({this.ExtendedLinkLayer.SessionNumberBytes.ToHexString(false, true)})";
                    var maxLength5 = session_number.MaxLength(MbusResources.SNField);

                    ExtendedLayerTop.Append(" " + MbusResources.SNField.PadRight(maxLength5) + " |");
                    ExtendedLayerBorder.Append(new string('-', maxLength5 + 2) + "+");

                    ExtendedLayerMiddle.Append(" " + this.OutputLength(this.ExtendedLinkLayer.SessionNumberBytes).PadRight(maxLength5) + " |");

                    ExtendedLayerBottom.Append(" " + session_number.PadRight(maxLength5) + " |");
                }

                if (this.ExtendedLinkLayer.PayLoadBytes != null)
                {
                    // X2 prints an integer PayLoad as uppercase hex with at least two digits; for
                    // example, 5 becomes "05" and 300 becomes "12C".
                    var maxLength6 = $"{this.ExtendedLinkLayer.PayLoad:X2} ({this.ExtendedLinkLayer.PayLoadBytes.ToHexString(false, true)})".MaxLength(MbusResources.Payload);

                    ExtendedLayerTop.Append(" " + MbusResources.Payload.PadRight(maxLength6) + " |");
                    ExtendedLayerBorder.Append(new string('-', maxLength6 + 2) + "+");

                    ExtendedLayerMiddle.Append(" " + this.OutputLength(this.ExtendedLinkLayer.PayLoadBytes).PadRight(maxLength6) + " |");
                    ExtendedLayerBottom.Append(" " + $"{this.ExtendedLinkLayer.PayLoad:X2} ({this.ExtendedLinkLayer.PayLoadBytes.ToHexString(false, true)})".PadRight(maxLength6) + " |");
                }

                // No empty line follows this table, unlike the data link, authentication and
                // transport sections.
                sb.AppendLine(ExtendedLayerTop.ToString());
                sb.AppendLine(ExtendedLayerBorder.ToString());

                sb.AppendLine(ExtendedLayerMiddle.ToString());
                sb.AppendLine(ExtendedLayerBorder.ToString());

                sb.AppendLine(ExtendedLayerBottom.ToString());
            }
        }

        /// <summary>
        /// The hash is the identification number. It requires
        /// DataLinkLayer to be set.
        /// </summary>
        public override int GetHashCode()
        {
            // Equal headers always share IdentificationNumber, so hash codes agree with Equals.
            // Headers that differ only in mode, C field or manufacturer still share a hash.
            return this.DataLinkLayer.IdentificationNumber;
        }

        /// <summary>
        /// This override builds no name from the layers. The data link layer's manufacturer text is
        /// available through the Manufacturer property instead.
        /// </summary>
        public override string GetFullQualifiedManufacturer()
        {
            return string.Empty;
        }

        ~WirelessMBusHeaderObject()
        {
        }
    }
}
