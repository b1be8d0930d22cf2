/*
 * Holds one network configuration (addresses, gateway, DNS servers, MAC address, DHCP flag) as a
 * database entity keyed by a Guid. Equality compares the seven settings by value and leaves out
 * ID. The hash code and both operators use the same set, so two instances with different IDs but
 * identical settings compare equal and hash alike.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class EthernetModel : IEquatable<EthernetModel>
    {
        public EthernetModel()
        {
            // A new key is made for each instance, so every new model is a distinct row even
            // before it is saved; the private setter leaves this constructor as the only place in
            // this code that assigns it.
            ID = Guid.NewGuid();

            // String settings start empty rather than null. Later assignments may still set null,
            // which equality and the hash code handle through EqualityComparer and ==.
            DNS = string.Empty;
            DNS2 = string.Empty;
            Adress = string.Empty;
            Gateway = string.Empty;
            MacAdress = string.Empty;
            SubnetMask = string.Empty;
            UseDhcp = false;
        }

        [Key]
        public Guid ID { get; private set; }
        public string Gateway { get; set; }
        public string DNS { get; set; }
        public string DNS2 { get; set; }
        public string SubnetMask { get; set; }
        public string Adress { get; set; }
        public bool UseDhcp { get; set; }
        public string MacAdress { get; set; }


        public override bool Equals(object obj)
        {
            return Equals(obj as EthernetModel);
        }

        public bool Equals(EthernetModel other)
        {
            return other != null &&
                   Gateway == other.Gateway &&
                   DNS == other.DNS &&
                   DNS2 == other.DNS2 &&
                   SubnetMask == other.SubnetMask &&
                   Adress == other.Adress &&
                   UseDhcp == other.UseDhcp &&
                   MacAdress == other.MacAdress;
        }

        public override int GetHashCode()
        {
            int hashCode = -1354666721;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Gateway);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DNS);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DNS2);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SubnetMask);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Adress);
            hashCode = hashCode * -1521134295 + UseDhcp.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(MacAdress);
            return hashCode;
        }
        /// <summary>
        /// Both null gives true and one null gives false; otherwise the comparison goes on to
        /// Equals(EthernetModel).
        /// </summary>
        public static bool operator ==(EthernetModel left, EthernetModel right)
        {
            return EqualityComparer<EthernetModel>.Default.Equals(left, right);
        }

        public static bool operator !=(EthernetModel left, EthernetModel right)
        {
            return !(left == right);
        }
    }
}
