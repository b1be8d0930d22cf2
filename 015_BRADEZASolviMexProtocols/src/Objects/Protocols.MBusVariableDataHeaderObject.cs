/*
 * Holds the header of a variable-data M-Bus frame on top of MBusDataHeaderObject, adding a
 * generation byte and signature bytes, and turns it into readable text.
 * GetFullQualifiedManufacturer maps the manufacturer code to a full name by scanning an embedded
 * CSV resource. OutputFormated writes a two-row text table of the header fields into a caller's
 * StringBuilder, and Dispose drops the signature bytes before passing on to the base class. Start,
 * Length, AField, CIField, CField, AccessNumber, Status, Manufacturer, ManufacturerBytes, Medium,
 * MediumByte and IdentificationNumber are not declared here and come from the base type.
 */
namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using BRADEZA.SolviMex.Protocols.Properties.MBus;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// Variable Data Frame: The data is formatted via DIB, VIB and possibly extended frames for
    /// additional description.
    /// </summary>
    [XmlRoot(ElementName = "Header", IsNullable = false)]
    public class MBusVariableDataHeaderObject : MBusDataHeaderObject, IDisposable
    {
#pragma warning disable SA1401

        /// <summary>
        /// Indicator whether the instance is already disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Holds the generation byte.
        /// </summary>
        private byte generationByte;

        /// <summary>
        /// Holds the signature bytes.
        /// </summary>
        private byte[] signatureBytes;

#pragma warning restore SA1401

        /// <summary>
        /// Gets or sets the generation byte.
        /// </summary>
        [XmlElement(ElementName = "GenerationByte", Order = 2)]
        public byte GenerationByte
        {
            get => this.generationByte;
            set => this.generationByte = value;
        }

        /// <summary>
        /// Gets or sets the signature bytes.
        /// </summary>
        [XmlIgnore]
        public byte[] SignatureBytes
        {
            get => this.signatureBytes;
            set => this.signatureBytes = value;
        }

        /// <summary>
        /// Gets the signatur.
        /// </summary>
        /// <value>
        /// The signatur.
        /// </value>

        public string Signatur => this.SignatureBytes.ToHexString(humanReadable: false, reverse: true, leadingZero: false);

        /// <summary>
        /// Gets the full qualified name of the manufacturer.
        /// </summary>
        /// <returns>the full qualified name of the manufacturer.</returns>
        public override string GetFullQualifiedManufacturer()
        {
            var l = string.Empty;
            var i = 0L;
            var found = false;

            // A manufacturer code of two zero bytes skips the lookup, so the method returns the
            // empty string that l starts with.
            if (!this.ManufacturerBytes.ByteArrayCompare(new byte[] { 0, 0 }))
            {
                var m = 0;
                // m holds the number of non-empty lines in the resource, read with code page 1252.
                // It is the upper bound for i in the scan below, and the reader is closed before
                // the scan starts.
                using (var fs = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("BRADEZA.SolviMex.Protocols.Resources.MBusManufacturerID.csv"), Encoding.GetEncoding(1252), false))
                {
                    m = fs.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length;
                }

                // The loop stops on the first row whose first column equals Manufacturer, or once
                // i reaches m, so it depends on GetLines moving i forward. A null result or a row
                // with fewer than two columns is passed over, and if nothing matches, l stays
                // empty.
                do
                {
                    var c = this.GetLines(ref i);
                    if ((c != null) && (c.Length >= 2))
                    {
                        found = c[0] == this.Manufacturer;
                        if (found)
                        {
                            // The second column of the matching row becomes the result.
                            l = c[1];
                        }
                    }
                }
                while (!found && (i < m));
            }

            return l;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString() => string.Format("Adresse: {0}\nHersteller: {1}", this.AField, this.Manufacturer);

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A repeated call returns here, so signatureBytes is cleared and base.Dispose is
            // reached only once through this override.
            if (this.disposed)
            {
                return;
            }

            this.signatureBytes = null;

            this.disposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Outputs information in a formated way
        /// </summary>
        /// <param name="sb">The string builder object to ouput to.</param>
        internal override void OutputFormated(StringBuilder sb)
        {
            sb.Append("Header: " + Environment.NewLine + Environment.NewLine);

            // Each of these strings is the cell text for one column. MaxLength turns the text and
            // its label into an int column width, which pads both rows and sizes the separator.
            // The start cell follows the M-Bus long-frame opening: start byte, length, length
            // again, start byte.
            var s = $"{this.Start.ToHexString(humanReadable: false)} {this.Length.ToHexString(humanReadable: false)} {this.Length.ToHexString(humanReadable: false)} {this.Start.ToHexString(humanReadable: false)}".MaxLength(MbusResources.StartField);
            var l = $"{this.Length} ({this.Length.ToHexString(humanReadable: false)})".MaxLength(MbusResources.LengthField);
            var a = (this.AField.ToHexString(humanReadable: false) ?? string.Empty).MaxLength(MbusResources.AField);
            var c = (this.CIField.ToHexString(humanReadable: false) ?? string.Empty).MaxLength(MbusResources.CIField);
            var n = (this.CField.ToHexString(humanReadable: false) ?? string.Empty).MaxLength(MbusResources.CField);
            var m = $"{this.IdentificationNumber}".MaxLength(MbusResources.IdentificationField);
            var mm = $"{this.Manufacturer} ({this.ManufacturerBytes.ToHexString(humanReadable: false, reverse: true, leadingZero: false)})".MaxLength(MbusResources.Manufacture);
            var o = $"{this.generationByte} ({this.generationByte.ToHexString(humanReadable: false)})".MaxLength(MbusResources.Version);
            var i = $"{this.Medium} ({this.MediumByte.ToHexString(humanReadable: false)})".MaxLength(MbusResources.Medium);
            var p = $"{this.AccessNumber} ({this.AccessNumber.ToHexString(humanReadable: false)})".MaxLength(MbusResources.Access);
            var r = $"{this.Status} ({this.Status.ToHexString(humanReadable: false)})".MaxLength(MbusResources.Status);
            var u = $"{this.Signatur}".MaxLength(MbusResources.Signature);

            // The first row holds the labels, each padded to its column width. The separator gives
            // every column width + 2 dashes because a cell is the padded text plus one space on
            // each side; for example, a width of 10 spans 12 characters between the bars.
            var x = "| " + MbusResources.StartField.PadRight(s) + " | "
                + MbusResources.LengthField.PadRight(l) + " | "
                + MbusResources.CField.PadRight(n) + " | "
                + MbusResources.AField.PadRight(a) + " | "
                + MbusResources.CIField.PadRight(c) + " | "
                + MbusResources.IdentificationField.PadRight(m) + " | "
                + MbusResources.Manufacture.PadRight(mm) + " | "
                + MbusResources.Version.PadRight(o) + " | "
                + MbusResources.Medium.PadRight(i) + " | "
                + MbusResources.Access.PadRight(p) + " | "
                + MbusResources.Status.PadRight(r) + " | "
                + MbusResources.Signature.PadRight(u) + " |" + Environment.NewLine
                + "+" + new string('-', s + 2) + "+"
                + new string('-', l + 2) + "+"
                + new string('-', n + 2) + "+"
                + new string('-', a + 2) + "+"
                + new string('-', c + 2) + "+"
                + new string('-', m + 2) + "+"
                + new string('-', mm + 2) + "+"
                + new string('-', o + 2) + "+"
                + new string('-', i + 2) + "+"
                + new string('-', p + 2) + "+"
                + new string('-', r + 2) + "+"
                + new string('-', u + 2) + "+" + Environment.NewLine;
            sb.Append(x);
            sb.Append("| ");
            // The value row rebuilds the same texts that were used for the widths above. Any
            // change to one cell's format must be made in both places, or the values stop lining
            // up under their labels. The C column comes before the A column here, matching the
            // label row.
            sb.Append(string.Format(
                "{0} {1} {2} {3}",
                this.Start.ToHexString(humanReadable: false),
                this.Length.ToHexString(humanReadable: false),
                this.Length.ToHexString(humanReadable: false),
                this.Start.ToHexString(humanReadable: false)).PadRight(s));
            // Length appears as decimal followed by its hex form in parentheses, the same layout
            // used for the generation byte, medium, access number and status cells below.
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.Length, this.Length.ToHexString(humanReadable: false)).PadRight(l));
            sb.Append(" | " + this.CField.ToHexString(humanReadable: false).PadRight(n));
            sb.Append(" | " + this.AField.ToHexString(humanReadable: false).PadRight(a));
            sb.Append(" | " + this.CIField.ToHexString(humanReadable: false).PadRight(c));
            sb.Append(" | " + this.IdentificationNumber.ToString().PadRight(m));
            // Passing false, true, false positionally matches the named humanReadable, reverse and
            // leadingZero arguments used for the width text, so both strings come out the same
            // length.
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.Manufacturer, this.ManufacturerBytes.ToHexString(false, true, false)).PadRight(mm));
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.generationByte, this.generationByte.ToHexString(humanReadable: false)).PadRight(o));
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.Medium, this.MediumByte.ToHexString(humanReadable: false)).PadRight(i));
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.AccessNumber, this.AccessNumber.ToHexString(humanReadable: false)).PadRight(p));
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.Status, this.Status.ToHexString(humanReadable: false)).PadRight(r));
            sb.Append(" | " + string.Format(CultureInfo.CurrentCulture, "{0}", this.Signatur).PadRight(u));
            sb.AppendLine(" |");
            // The trailing empty line separates this table from whatever the caller appends next
            // to the same StringBuilder.
            sb.AppendLine(string.Empty);
        }
    }
}
