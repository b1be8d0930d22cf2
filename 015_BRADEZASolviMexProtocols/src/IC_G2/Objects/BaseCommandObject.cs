namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    /// <summary>
    /// A command of the device: a value of a group on a channel, echoed in a reply as the three
    /// digits group, value and channel.
    /// </summary>
    public class BaseCommandObject : ValueGroupObject
    {
        public BaseCommandObject(ValueGroupObject valueGroup, byte channel)
            : base(valueGroup.Value, valueGroup.Group)
        {
            Channel = channel;
        }

        public byte Channel { get; }

        /// <summary>
        /// Equal to a command with the same group, value and channel, and to its three digits as a number.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is int digits)
            {
                return digits == Group * 100 + Value * 10 + Channel;
            }
            return base.Equals(obj) && (obj as BaseCommandObject)?.Channel == Channel;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ (Channel << 16);
        }
    }
}
