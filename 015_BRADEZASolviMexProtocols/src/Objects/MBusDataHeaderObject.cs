using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    //attention: namespace must stay emty!!!
    /// <summary>
    /// Summary description for MBusDataHeaderObject
    /// </summary>
    [XmlRoot(ElementName = "Header", IsNullable = false)]
    public abstract class MBusDataHeaderObject : BasicHeader, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Derived headers supply this name. It is separate from Manufacturer, which is computed
        /// from ManufacturerBytes.
        /// </summary>
        public abstract string GetFullQualifiedManufacturer();

        #endregion Public Methods

        #region Destructor

        ~MBusDataHeaderObject()
        {
            Dispose(false);
        }

        #endregion Destructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the access number.
        /// </summary>
        /// <value>The access number.</value>
        [XmlIgnore()]
        public byte AccessNumber { get; set; }

        /// <summary>
        /// Gets or sets the A field.
        /// </summary>
        /// <value>A field.</value>
        [XmlIgnore()]
        public byte AField { get; set; }

        /// <summary>
        /// Gets or sets the C field.
        /// </summary>
        /// <value>The C field.</value>
        [XmlIgnore()]
        public byte CField { get; set; }

        /// <summary>
        /// Gets or sets the CI field.
        /// </summary>
        /// <value>The CI field.</value>
        [XmlIgnore()]
        public byte CIField { get; set; }

        /// <summary>
        /// Public and settable, and it doubles as the dispose flag, so setting it to true turns
        /// Dispose into a no-op.
        /// </summary>
        [XmlIgnore()]
        public bool Disposed { get; set; }

        /// <summary>
        /// Gets the identification number
        /// </summary>
        public int IdentificationNumber
        {
            // This property is get-only and XmlSerializer writes only read/write properties, so it
            // never appears in XML. IdentificationNumberBytes is not serialized either.
            get
            {
                return LibraryFunctions.GetIdentificationNumber(IdentificationNumberBytes);
            }
        }

        [XmlIgnore()]
        public byte[] IdentificationNumberBytes { get; set; }

        [XmlIgnore()]
        public byte Length { get; set; }

        /// <summary>
        /// Gets the manufacturer
        /// </summary>
        public string Manufacturer
        {
            // Of the raw header fields, only ManufacturerBytes is written to XML, as hexBinary.
            // Manufacturer itself is computed on each read.
            get
            {
                return LibraryFunctions.GetManufacturerDescription(ManufacturerBytes);
            }
        }

        /// <summary>
        /// Gets or sets the manufacture.
        /// </summary>
        /// <value>The manufacture.</value>
        [XmlElement(DataType = "hexBinary", Type = typeof(byte[]), IsNullable = false, ElementName = "ManufacturerBytes", Order = 3)]
        public byte[] ManufacturerBytes { get; set; }

        /// <summary>
        /// Gets the medium
        /// </summary>
        public string Medium
        {
            get
            {
                return LibraryFunctions.GetMediumDescription(MediumByte);
            }
        }

        /// <summary>
        /// Gets or sets the medium.
        /// </summary>
        /// <value>The medium.</value>
        [XmlIgnore()]
        public byte MediumByte { get; set; }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        /// <value>The start.</value>
        [XmlIgnore()]
        public byte Start { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        [XmlIgnore()]
        public byte Status { get; set; }

        #endregion Public Properties

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Disposed) return;
            Disposed = true;
        }

        #endregion IDisposable implementation

        #region protected functions

        /// <summary>
        /// Returns line number pos (zero-based) of the bundled manufacturer CSV split at ';', and
        /// advances pos. Past the end it returns null and leaves pos unchanged. For example, pos =
        /// 2 skips two lines, returns the third and sets pos to 3.
        /// </summary>
        protected string[] GetLines(ref long pos)
        {
            string[] result = null;

            // The resource is reopened and the first pos lines are skipped on every call, so
            // reading all n lines this way reads about n²/2 lines. It is decoded as code page 1252
            // with no byte-order-mark detection.
            using (var streamReader = new StreamReader(Assembly.GetExecutingAssembly().
                GetManifestResourceStream("BRADEZA.SolviMex.Protocols.Resources.MBusManufacturerID.csv"), System.Text.Encoding.GetEncoding(1252), false))
            {
                for (int i = 0; i < pos; i++)
                {
                    streamReader.ReadLine();
                }

                // Peek returns -1 at the end of the stream, which also covers a pos beyond the
                // line count.
                if (streamReader.Peek() != (-1))
                {
                    result = streamReader.ReadLine().Split(';');
                    pos = pos + 1;
                }
            }
            return result;
        }

        /// <summary>
        /// For example, a 12-byte array gives "12 Byte". The data must not be null.
        /// </summary>
        protected string OutputLength(byte[] data)
        {
            return string.Format("{0} Byte", data.Length);
        }

        #endregion protected functions
    }
}
