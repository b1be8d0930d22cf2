/*
 * Holds one FTP connection's settings (address, port, credentials, passive and SSL flags) as a
 * database record keyed by a Guid, and gives it value equality. Equals and GetHashCode use the six
 * settings but leave ID out, so two records with different keys and the same settings compare
 * equal and hash alike. The == and != operators route through that same comparison.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class FtpModel : IEquatable<FtpModel>
    {
        public FtpModel()
        {
            // Each new instance gets a fresh key, and Username and Password start empty instead of
            // null; Address is left null.
            ID = Guid.NewGuid();
            Username = string.Empty;
            // The port is 21 unless a caller sets another.
            Port = 21;
            Password = string.Empty;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="ftp"></param>
        public FtpModel(FtpModel ftp)
        {
            // Copies ID too, so the copy maps to the same record key; the strings are shared,
            // which is harmless because strings are immutable.
            ID = ftp.ID;
            Username = ftp.Username;
            Port = ftp.Port;
            Password = ftp.Password;
            UsePassiveMode = ftp.UsePassiveMode;
            UseSsl = ftp.UseSsl;
            Address = ftp.Address;
        }

        [Key]
        public Guid ID { get; set; }

        public virtual string Username { get; set; }
        public virtual int Port { get; set; }
        public virtual string Password { get; set; }
        public virtual string Address { get; set; }
        public bool UsePassiveMode { get; set; }
        public bool UseSsl { get; set; }


        public override bool Equals(object obj)
        {
            return Equals(obj as FtpModel);
        }

        public bool Equals(FtpModel other)
        {
            // `other != null` goes through the overloaded operator, which hands both values to
            // EqualityComparer; that comparer answers a null argument itself without calling back
            // into this method, so there is no recursion.
            return other != null &&
                   Username == other.Username &&
                   Port == other.Port &&
                   Password == other.Password &&
                   Address == other.Address &&
                   UsePassiveMode == other.UsePassiveMode &&
                   UseSsl == other.UseSsl;
        }

        public override int GetHashCode()
        {
            var hashCode = 694555274;
            // Each field is folded in by multiply-and-add; EqualityComparer returns 0 for a null
            // string, so a null Address hashes without throwing.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Username);
            hashCode = hashCode * -1521134295 + Port.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Password);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Address);
            hashCode = hashCode * -1521134295 + UsePassiveMode.GetHashCode();
            hashCode = hashCode * -1521134295 + UseSsl.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(FtpModel left, FtpModel right)
        {
            // Both null gives true and one null gives false; otherwise the comparer calls
            // Equals(FtpModel).
            return EqualityComparer<FtpModel>.Default.Equals(left, right);
        }

        public static bool operator !=(FtpModel left, FtpModel right)
        {
            return !(left == right);
        }
    }
}
