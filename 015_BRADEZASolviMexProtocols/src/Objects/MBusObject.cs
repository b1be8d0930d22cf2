/*
 * Abstract base for parsed M-Bus data items, holding the parsed and original values, a validity
 * flag, the item's index in its telegram and the raw bytes it came from. Every one of these
 * properties is marked XmlIgnore, so none of this state reaches the XML.
 */
using System;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    [XmlRoot(ElementName = "MBusObject")]
    public abstract class MBusObject : IDisposable
    {
        private bool disposed = false;

        #region Constructor

        /// <summary>
        /// Starts in an unparsed state: index -1 means no position in a telegram, the values are
        /// empty strings, Valid is false and the raw data is an empty array.
        /// </summary>
        public MBusObject()
        {
            IndexInTelegram = -1;
            MbusValue = string.Empty;
            OriginalMbusValue = string.Empty;
            Valid = false;
            RelatedRawData = new byte[0];
        }

        /// <summary>
        /// The copy shares the source's RelatedRawData array and value objects rather than cloning
        /// them. A change to the array's bytes through either object is seen by both.
        /// </summary>
        public MBusObject(MBusObject dataObject)
        {
            IndexInTelegram = dataObject.IndexInTelegram;
            MbusValue = dataObject.MbusValue;
            OriginalMbusValue = dataObject.OriginalMbusValue;
            Valid = dataObject.Valid;
            RelatedRawData = dataObject.RelatedRawData;
        }
        #endregion Constructor

        /// <summary>
        /// Parsing result / validation result
        /// </summary>
        [XmlIgnore]
        public bool Valid { get; set; }

        #region Destructor

        ~MBusObject()
        {
            Dispose(false);
        }

        #endregion Destructor

        #region Properties

        public bool Disposed
        {
            get
            {
                return disposed;
            }
        }

        [XmlIgnore]
        public int IndexInTelegram { get; set; }
        
        /// <summary>
        /// Parsed value
        /// </summary>
        [XmlIgnore]
        public object MbusValue { get; internal set; }

        /// <summary>
        /// Original value
        /// </summary>
        [XmlIgnore]
        internal object OriginalMbusValue { get; set; }
        
        /// <summary>
        /// Related raw data in telegram
        /// </summary>
        [XmlIgnore]
        public byte[] RelatedRawData { get; set; }

        #endregion Properties

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The raw data is swapped for an empty array instead of null, so RelatedRawData stays safe
        /// to read after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                RelatedRawData = new byte[0];
                disposed = true;
            }
        }

        #endregion Methods
    }
}
