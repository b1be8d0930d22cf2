/*
 * Defines the named commands of two value groups as ValueGroupObject instances that each carry a
 * group byte and a value byte: group 2 for modem settings and group 7 for service data.
 */
using System;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    [Serializable]
    public class ModemValueObject : ValueGroupObject
    {
        /// <summary>
        /// With a private constructor, instances can come only from the static properties below,
        /// and each one is fixed to group 2.
        /// </summary>
        private ModemValueObject(byte value) : base(value)
        {
            this._group = 2;
        }
        /// <summary>
        /// Every get builds a new object, so two reads of PIN give different references and must be
        /// compared with == or Equals, which compare group and value.
        /// </summary>
        public static ValueGroupObject PIN { get => new ModemValueObject(0x01); }
        public static ValueGroupObject APN { get => new ModemValueObject(0x02); }
        public static ValueGroupObject ModemUser { get => new ModemValueObject(0x03); }
        public static ValueGroupObject ModemPassword { get => new ModemValueObject(0x04); }
        public static ValueGroupObject ModemState { get => new ModemValueObject(0x05); }
        public static ValueGroupObject SignalStrength { get => new ModemValueObject(0x06); }
        public static ValueGroupObject Statistics { get => new ModemValueObject(0x07); }
        public static ValueGroupObject ModemIPAdress { get => new ModemValueObject(0x08); }
        public static ValueGroupObject ModemDNS { get => new ModemValueObject(0x09); }
        public static ValueGroupObject ModemIMEI { get => new ModemValueObject(0x00); }
    }

    [Serializable]
    public class ServiceValueObject : ValueGroupObject
    {
        private ServiceValueObject(byte value) : base(value)
        {
            this._group = 7;
        }
        public static ValueGroupObject FirmwareVerison { get => new ServiceValueObject(0x01); }
        public static ValueGroupObject SerialNumber { get => new ServiceValueObject(0x02); }
        public static ValueGroupObject Temperature { get => new ServiceValueObject(0x03); }
        public static ValueGroupObject NoteBook { get => new ServiceValueObject(0x04); }
    }
}
