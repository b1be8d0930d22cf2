/*
 * Adds to the inherited Ethernet settings a list of the MLogX devices that use them. Equality is
 * delegated wholly to the base class, so the Devices list never affects whether two instances are
 * equal. The hash mixes the base hash with the inherited address, DNS, gateway, mask, DHCP and MAC
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX
{
    public class MLogXEthernet : EthernetModel, IEquatable<MLogXEthernet>
    {
        public MLogXEthernet()
        {
            // Starts with an empty list so callers can add devices without a null check.
            Devices = new List<MLogXModel>();
        }

        public List<MLogXModel> Devices { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLogXEthernet);
        }

        public bool Equals(MLogXEthernet other)
        {
            // The cast makes the call resolve against the base class's members rather than this
            // class's typed overload; Devices is not compared.
            return other != null &&
                   base.Equals((EthernetModel)other);
        }

        public override int GetHashCode()
        {
            var hashCode = -622354387;
            // The base hash goes in first, then each inherited network field in turn; a null
            // string adds 0.
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Gateway);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DNS);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DNS2);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SubnetMask);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Adress);
            hashCode = hashCode * -1521134295 + UseDhcp.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(MacAdress);
            return hashCode;
        }

        public static bool operator ==(MLogXEthernet left, MLogXEthernet right)
        {
            return EqualityComparer<MLogXEthernet>.Default.Equals(left, right);
        }

        public static bool operator !=(MLogXEthernet left, MLogXEthernet right)
        {
            return !(left == right);
        }
    }
}
