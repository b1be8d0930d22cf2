/*
 * Holds one header byte in Value plus an ordered list of extension objects, and exposes fields
 * decoded from them as read-only properties. The low nibble of Value gives the encoding and from
 * it the data length, bits 4 and 5 give the function, and the whole byte is matched against the
 * special-function values. The extension list drives two bit-packed numbers, SubUnit and Tariff,
 * each built by walking the extensions in list order, so the order in which extensions are added
 * sets the bit positions they fill. Length can be stored, or is recomputed from Value on each read
 * while the stored value is zero.
 */
namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    public class MBusDifObject : MBusVibObject, IDisposable
    {
        /// <summary>
        /// Extensions in the order they were added; an extension's index in this list sets the bit
        /// position it fills in CalcUnitBit and CalculateSubUnitBit.
        /// </summary>
        private List<MBusDifExtensionObject> difes;
        private bool disposed = false;
        /// <summary>
        /// Zero means no stored length; the Length getter then derives one from Value.
        /// </summary>
        private int length;

        public MBusDifObject()
        {
            this.Value = 0;
            this.Index = 0;
            this.difes = new List<MBusDifExtensionObject>();
            // Set through the property to 0, so later reads keep deriving the length from whatever
            // Value holds at that time.
            this.Length = 0;
            this.StorageNumber = 0;
        }

        public MBusDifObject(MBusDifObject prevDifObject)
        {
            Value = prevDifObject.Value;
            Index = prevDifObject.Index;
            // Copies the list, so adding or removing extensions here leaves the source's list
            // unchanged; the extension objects themselves are the same instances.
            this.difes = new List<MBusDifExtensionObject>(prevDifObject.Difes);
            // Reads through the getter, so a source with no stored length passes its derived
            // length, which is stored here and no longer follows Value.
            Length = prevDifObject.Length;
            StorageNumber = prevDifObject.StorageNumber;
        }

        public MBusDifObject(byte value, int index)
        {
            this.Value = value;
            this.difes = new List<MBusDifExtensionObject>();
            this.Index = index;
            // Stores the length for this byte now, so a later change to Value does not change
            // Length; an encoding with no fixed length stores 0 and keeps being recomputed.
            this.length = this.GetDifLength();
            this.StorageNumber = 0;
        }

        /// <summary>
        /// Get-only list: XmlSerializer fills it during deserialization by adding to the existing
        /// instance, which is why each constructor creates it.
        /// </summary>
        [XmlArray(ElementName = "Dif-Extensions", IsNullable = false)]
        [XmlArrayItem("Dif-Extension")]
        public List<MBusDifExtensionObject> Difes
        {
            get
            {
                return this.difes;
            }
        }

        [XmlIgnore]
        public byte[] DifeValues
        {
            get
            {
                return this.Difes.Select(c => c.Value).ToArray();
            }

            set
            {
                // Replaces every extension; each new one gets only its byte, and its other members
                // keep the defaults of its parameterless constructor.
                this.Difes.Clear();

                foreach (byte b in value)
                {
                    MBusDifExtensionObject extObj = new MBusDifExtensionObject() { Value = b };
                    this.Difes.Add(extObj);
                }
            }
        }

        [XmlIgnore]
        public DifLengthEncodings Encoding
        {
            get
            {
                return this.GetDifEncoding();
            }
        }

        [XmlIgnore]
        public DifFunctions Function
        {
            get
            {
                return this.GetFunction();
            }
        }

        [XmlIgnore]
        public bool IsBcdCoded
        {
            get
            {
                return this.IsBCDEncoding();
            }
        }

        [XmlIgnore]
        public int Length
        {
            get
            {
                // A stored 0 counts as unset, so setting Length to 0 restores the derived length
                // instead of forcing zero.
                if (this.length == 0)
                {
                    return this.GetDifLength();
                }
                else
                {
                    return this.length;
                }
            }

            set
            {
                this.length = value;
            }
        }

        [XmlIgnore]
        public SpecialFunctions SpecialFunction
        {
            get
            {
                return this.GetSpecialFunction();
            }
        }

        [XmlIgnore]
        public int StorageNumber
        {
            get;
            set;
        }

        [XmlIgnore]
        public int SubUnit
        {
            get
            {
                return this.CalcUnitBit();
            }
        }

        [XmlIgnore]
        public int Tariff
        {
            get
            {
                return this.CalculateSubUnitBit();
            }
        }

        /// <summary>
        /// Extensions beyond the tenth are dropped with no error.
        /// </summary>
        public void AddDifEToDif(MBusDifExtensionObject DifExtension)
        {
            if (this.Difes.Count < 10)
            {
                this.Difes.Add(DifExtension);
            }
        }

        /// <summary>
        /// Packs two bits per extension: each Tariff is shifted down by four and placed at bit 2*i.
        /// Example: Tariff 0x30 on the first extension gives 3, Tariff 0x10 on the second gives 1
        /// moved to 4, result 7.
        /// </summary>
        protected virtual int CalculateSubUnitBit()
        {
            int shiftCount = 0;
            int tariff = 0;

            for (int i = 0; i < this.difes.Count; i++)
            {
                byte subUnit = (byte)this.difes[i].Tariff;
                subUnit >>= 4;
                subUnit <<= shiftCount;
                tariff |= subUnit;
                shiftCount += 2;
            }

            return tariff;
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against repeated calls so the base class is disposed only once.
            if (disposed)
            {
                return;
            }
            disposed = true;

            // Call base class implementation.
            base.Dispose(disposing);
        }

        private int CalcStorageNumber()
        {
            int storageNumer = 0;
            int currentStorageNumbers = 0;

            for (int i = 0; i < this.difes.Count; i++)
            {
                currentStorageNumbers = this.difes[i].StorageNumber;
                storageNumer += currentStorageNumbers << (1 + (i * 4));
            }

            storageNumer += (this.Value & 0x40) >> 6;

            return storageNumer;
        }

        /// <summary>
        /// Packs one bit per extension: DeviceUnit shifted right by six lands at bit i, so the
        /// first extension fills bit 0 and the second bit 1.
        /// </summary>
        private int CalcUnitBit()
        {
            int shiftCount = 0;
            int unit = 0;

            for (int i = 0; i < this.difes.Count; i++)
            {
                unit |= (this.difes[i].DeviceUnit >> 6) << shiftCount;
                shiftCount += 1;
            }

            return unit;
        }

        private DifLengthEncodings GetDifEncoding()
        {
            // Example: Value 0x34 gives encoding 4 here and function 3 in GetFunction.
            return (DifLengthEncodings)(this.Value & 0xF);
        }

        private int GetDifLength()
        {
            switch (this.Encoding)
            {
                case DifLengthEncodings.Value8Bit:
                    return 1;
                case DifLengthEncodings.Value16Bit:
                    return 2;
                case DifLengthEncodings.Value24Bit:
                    return 3;
                case DifLengthEncodings.Value32Bit:
                    return 4;
                case DifLengthEncodings.Real32Bit:
                    return 4;
                case DifLengthEncodings.Value48Bit:
                    return 6;
                case DifLengthEncodings.Value64Bit:
                    return 8;
                case DifLengthEncodings.Bcd2Digit:
                    return 1;
                case DifLengthEncodings.Bcd4Digit:
                    return 2;
                case DifLengthEncodings.Bcd6Digit:
                    return 3;
                case DifLengthEncodings.Bcd8Digit:
                    return 4;
                case DifLengthEncodings.Bcd12Digit:
                    return 6;
                // Any unlisted encoding yields 0, which the Length getter treats as unset, so it
                // is recomputed on every read.
                default:
                    return 0;
            }
        }

        private DifFunctions GetFunction()
        {
            return (DifFunctions)((this.Value & 0x30) >> 4);
        }

        /// <summary>
        /// Returns the enum member whose number equals the whole low byte of Value, or None when no
        /// member matches; no bits are masked out as the other decoders do.
        /// </summary>
        private SpecialFunctions GetSpecialFunction()
        {
            int difValue = this.Value & 0xFF;

            Array specialFuncs = typeof(SpecialFunctions).GetEnumValues();

            try
            {
                for (int i = 0; i < specialFuncs.Length; i++)
                {
                    if ((int)specialFuncs.GetValue(i) == difValue)
                    {
                        return (SpecialFunctions)difValue;
                    }
                }

                return SpecialFunctions.None;
            }
            finally
            {
                specialFuncs = null;
            }
        }

        /// <summary>
        /// Only the four BCD nibbles and the 12-digit BCD nibble return true; other nibbles with
        /// bit 3 set do not.
        /// </summary>
        private bool IsBCDEncoding()
        {
            DifLengthEncodings encoding = this.Encoding;
            return encoding == DifLengthEncodings.Bcd2Digit
                || encoding == DifLengthEncodings.Bcd4Digit
                || encoding == DifLengthEncodings.Bcd6Digit
                || encoding == DifLengthEncodings.Bcd8Digit
                || encoding == DifLengthEncodings.Bcd12Digit;
        }
    }
}
