/*
 * Extends MBusTelegramObject with wireless reception data: the CI field, receive times, receiver
 * prefix and suffix, signal strength, and the container key looked up by name in UserData.
 * Equality rests on the Header alone. Disposal releases every data object, and also the Header on
 * an explicit Dispose.
 */
using BRADEZA.SolviMex.Protocols.Properties.MBus;
using System;
using System.Linq;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    public class WirelessMBusTelegramObject : MBusTelegramObject, IDisposable
    {
        bool disposed = false;

        public WirelessMBusTelegramObject()
            : base()
        { }

        /// <param name="telegram"></param>
        public WirelessMBusTelegramObject(MBusTelegramObject telegram) : base(telegram) { }

        public byte CIField { get; set; }

        [Obsolete("Bitte verwenden Sie die Eigenschaft \"UsedKey\"")]
        public byte[] GetMBusContainerKey()
        {
            byte[] result = Array.Empty<byte>();

            // Scans UserData for Tuple<string, byte[]> items named MbusResources.ContainerKey. A
            // key is returned only when exactly one such item exists, otherwise an empty array.
            var keyResult = UserData.Cast<object>().Where(key => key is Tuple<string, byte[]> && (key as Tuple<string, byte[]>).Item1 == MbusResources.ContainerKey);

            if (keyResult.Any() == true && keyResult.Count() == 1)
            {
                result = (keyResult.First() as Tuple<string, byte[]>).Item2;
            }

            return result;
        }


        public DateTime LastReceived
        {
            get; set;
        }

        public DateTime Received
        {
            get; set;
        }

        public TimeSpan ReceivedDifference
        {
            get
            {
                // A LastReceived at or before the Unix epoch, such as an unset default, yields a
                // zero span instead of the gap from Received.
                if (DateTime.Compare(LastReceived, new DateTime(1970, 1, 1)) <= 0)
                {
                    return new TimeSpan(0, 0, 0, 0, 0);
                }
                return Received - LastReceived;
            }
        }

        public string ReceivedAt
        {
            get; set;
        }

        public byte[] ReciverPrefix
        {
            get; set;
        }

        public byte[] UsedKey
        {
            get
            {
                var result = Array.Empty<byte>();

                // Unlike GetMBusContainerKey, the first matching entry wins even if several exist,
                // and no match gives an empty array.
                foreach (var item in UserData)
                {
                    if (item is Tuple<string, byte[]> && (item as Tuple<string, byte[]>).Item1 == MbusResources.ContainerKey)
                    {
                        return (item as Tuple<string, byte[]>).Item2;
                    }
                }

                return result;
            }
        }

        public byte[] ReciverSuffix
        {
            get; set;
        }

        public byte SignalStrengthByte
        {
            get; set;
        }

        public double SignalStrength
        {
            get; set;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type compares unequal.
            if ((obj as WirelessMBusTelegramObject) == null)
            {
                return false;
            }

            return this.Header.Equals((obj as WirelessMBusTelegramObject).Header);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        ~WirelessMBusTelegramObject()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes a second call do nothing.
            if (!disposed)
            {

                // The Header is released only on an explicit Dispose, not from the finalizer,
                // while data objects are disposed and cleared on both paths.
                if (disposing)
                {
                    // Dispose other object
                    if (Header != null)
                        Header.Dispose();
                }

                foreach (var item in DataObjects)
                    item.Dispose();

                DataObjects.Clear();
                RawData = null;

                disposed = true;
            }
        }

        public override string GetSerialNumber()
        {
            throw new NotImplementedException();
        }
    }
}
