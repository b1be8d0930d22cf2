/*
 * Holds a checksum byte, a stop value and the index of each, all starting at zero. Every value
 * property is XmlIgnore, and none is marked DataMember, so neither XmlSerializer nor
 * DataContractSerializer writes them. Only code in this assembly can set Checksum, StopByte and
 * StopIndex; CheckSumIndex has a public setter. Disposal only records a flag.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Summary description for MBusDataFooterObject
    /// </summary>
    [DataContract()]
    public class MBusDataFooterObject : IDisposable
    {
        #region private fields

        private byte checksum;

        private int checkSumIndex;
        private bool disposed;
        private int stopByte;
        private int stopIndex;

        #endregion private fields

        #region public functions

        /// <summary>
        /// The checksum field is not assigned here and keeps its default of 0, so a new instance
        /// reports zero for all four values.
        /// </summary>
        public MBusDataFooterObject()
        {
            checkSumIndex = 0;
            stopIndex = 0;
            stopByte = 0;
        }

        ~MBusDataFooterObject()
        {
            Dispose(false);
        }

        #endregion public functions

        #region public properties

        /// <summary>
        /// XmlIgnore keeps this property out of XmlSerializer output, and the internal setter
        /// limits writes to code in this assembly.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public byte Checksum
        {
            get { return checksum; }
            internal set { checksum = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int CheckSumIndex
        {
            get { return checkSumIndex; }
            set { checkSumIndex = value; }
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int StopByte
        {
            get
            {
                return stopByte;
            }
            internal set
            {
                stopByte = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int StopIndex
        {
            get
            {
                return stopIndex;
            }
            internal set
            {
                stopIndex = value;
            }
        }

        #endregion public properties

        #region IDisposable Implementation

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

        /// <summary>
        /// This only records that disposal happened; there is nothing to release, so calling it
        /// again does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion IDisposable Implementation
    }
}
