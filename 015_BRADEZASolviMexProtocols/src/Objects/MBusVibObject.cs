/*
 * Abstract base wrapping a single M-Bus information byte together with its position. Value is the
 * only serialized member. HasExtension is recomputed from the byte on every read, so it always
 * reflects the current Value.
 */
using System;
using System.Xml.Serialization;

using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    public abstract class MBusVibObject : IDisposable
    {
        private bool disposed = false;

        private int index;

        private byte objectValue = 0x0;

        #region Destructor

        ~MBusVibObject()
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
        public bool HasExtension
        {
            get
            {
                return CalculateExtension();
            }
        }

        [XmlIgnore]
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Value is the single field that both Index and HasExtension leave to XML serialization.
        /// </summary>
        public byte Value
        {
            get
            {
                return objectValue;
            }
            set
            {
                objectValue = value;
            }
        }

        #endregion Properties

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected bool CalculateExtension()
        {
            // For a byte, shifting right by 7 leaves only the top bit, as 0 or 1, and the mask
            // keeps it unchanged. The bit becomes the string "0" or "1" for the ToBoolean
            // extension. For example, 0x8C (140) gives "1" and 0x0C gives "0".
            return ((objectValue >> 7 & 0x0f).ToString()).ToBoolean();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion Methods
    }
}
