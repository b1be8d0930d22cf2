/*
 * Identifies a command target by a group byte and a value byte, with equality and hashing defined
 * on those two bytes alone.
 */
using System;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    [Serializable]
    public class ValueGroupObject
    {
        protected byte _value;
        protected byte _group;

        public ValueGroupObject() { }

        public ValueGroupObject(byte value)
        {
            this._value = value;
        }

        public ValueGroupObject(byte value, byte group)
        {
            this._value = value;
            this._group = group;
        }

        internal byte Group { get => _group; }

        internal byte Value { get => _value; }

        public override bool Equals(object obj)
        {
            var valueCommand = obj as ValueGroupObject;
            if (ReferenceEquals(valueCommand, null))
                return false;
            // The runtime type is not compared, so a ModemValueObject and a ValueGroupObject with
            // the same bytes count as equal.
            return (valueCommand._group == this._group && valueCommand._value == this._value);
        }

        public override int GetHashCode()
        {
            // Group fills the high byte and value the low byte: group 2 with value 6 gives 0x0206,
            // so distinct pairs never share a hash.
            return (_group << 8) | _value;
        }

        public static bool operator ==(ValueGroupObject vc1, ValueGroupObject vc2)
        {
            return ReferenceEquals(vc1, null) ? ReferenceEquals(vc2, null) : vc1.Equals(vc2);
        }

        public static bool operator !=(ValueGroupObject vc1, ValueGroupObject vc2)
        {
            return !(vc1 == vc2);
        }

    }
}
