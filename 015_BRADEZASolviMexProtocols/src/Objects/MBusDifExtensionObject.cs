/*
 * Wraps one DIF extension byte and decodes its bit fields: the storage number from the low four
 * bits, the tariff from bits 4 and 5, and the sub-unit from bit 6.
 */
using System;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    [XmlRoot(ElementName = "Dif-Extension", IsNullable = false)]
    public class MBusDifExtensionObject : MBusVibObject, IDisposable
    {
        private bool disposed = false;
        public MBusDifExtensionObject()
        {
            Index = 0; Value = 0;
        }

        public MBusDifExtensionObject(byte data,  int index)
        {
            Index = index;
            Value = data;
        }
        public MBusDifExtensionObject(byte data)
        {
            Value = data;
        }

        /// <summary>
        /// Each property recomputes from Value on every read, and the masks are not shifted, so
        /// Value 0x53 gives StorageNumber 3, Tariff 0x10 and DeviceUnit 0x40.
        /// </summary>
        [XmlIgnore]
        public int DeviceUnit { get { return CalculateSubUnitBit(); } }
        [XmlIgnore]
        public int StorageNumber { get { return CalculateStorageNumber(); } }
        [XmlIgnore]
        public int Tariff { get { return CalculateTariff(); } }

        protected int CalculateStorageNumber()
        {
            return (Value & 0x0F);
        }

        protected int CalculateSubUnitBit()
        {
            return (Value & 0x40);
        }

        protected int CalculateTariff()
        {
            return (Value & 0x30);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes base.Dispose run only once.
            if (disposed)
                return;
            // Shared cleanup logic.
            disposed = true;

            base.Dispose(disposing);
        }
    }

}
