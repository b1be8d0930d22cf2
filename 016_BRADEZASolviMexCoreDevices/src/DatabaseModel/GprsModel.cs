/*
 * Holds one GPRS modem's settings and state (credentials, DNS and IP addresses, signal strength,
 * IMEI, APN, PIN) as a Guid-keyed record with value equality. Instances come from the
 * parameterless constructor, which only creates a new key, from the all-fields constructor, or
 * from the copy constructor, which keeps the source's key. Equals and GetHashCode cover the eight
 * data fields and leave ID out, so a copied or reloaded record with matching values compares equal
 * whatever its key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class GprsModel : IEquatable<GprsModel>
    {
        public GprsModel()
        {
            // Only the key is set; every string starts null and SignalStrength starts at 0.
            ID = Guid.NewGuid();
        }

        public GprsModel(Guid iD, string username, string password, string dNSAdress, int signalStrength, string imei, string apn, string pin, string ipAdress)
        {
            // The caller supplies the key, so two instances built with the same iD refer to the
            // same record.
            ID = iD;
            Username = username;
            Password = password;
            DNSAdress = dNSAdress;
            SignalStrength = signalStrength;
            Imei = imei;
            Apn = apn;
            Pin = pin;
            IpAdress = ipAdress;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public GprsModel(GprsModel other)
        {
            // Values are copied field by field; since strings are immutable, the copy can be
            // changed without touching the source.
            ID = other.ID;
            Username = other.Username;
            Password = other.Password;
            DNSAdress = other.DNSAdress;
            SignalStrength = other.SignalStrength;
            Imei = other.Imei;
            Apn = other.Apn;
            Pin = other.Pin;
            IpAdress = other.IpAdress;
        }

        [Key]
        public Guid ID { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string DNSAdress { get; set; }
        public int SignalStrength { get; set; }
        public string Imei { get; set; }
        public string Apn { get; set; }
        public string Pin { get; set; }
        public string IpAdress { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as GprsModel);
        }

        public bool Equals(GprsModel other)
        {
            // SignalStrength is part of equality, so two snapshots of the same modem stop being
            // equal once its signal reading changes.
            return other != null &&
                   Username == other.Username &&
                   Password == other.Password &&
                   DNSAdress == other.DNSAdress &&
                   SignalStrength == other.SignalStrength &&
                   Imei == other.Imei &&
                   Apn == other.Apn &&
                   Pin == other.Pin &&
                   IpAdress == other.IpAdress;
        }

        public override int GetHashCode()
        {
            var hashCode = -2146730868;
            // Fields are folded in the same order that Equals compares them; a null string adds 0,
            // so an instance fresh from the parameterless constructor still hashes.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Username);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Password);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DNSAdress);
            hashCode = hashCode * -1521134295 + SignalStrength.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Imei);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Apn);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Pin);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(IpAdress);
            return hashCode;
        }

        public static bool operator ==(GprsModel left, GprsModel right)
        {
            // Null on either side is handled before Equals(GprsModel) is reached, so comparing a
            // model with null never throws.
            return EqualityComparer<GprsModel>.Default.Equals(left, right);
        }

        public static bool operator !=(GprsModel left, GprsModel right)
        {
            return !(left == right);
        }
    }
}
