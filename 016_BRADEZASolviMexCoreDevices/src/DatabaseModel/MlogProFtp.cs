/*
 * FTP settings row for MLogPro devices that can be shared by several devices through Devices. The
 * server address is fixed. Two equality checks are defined: a loose one against any FtpModel and a
 * strict field-by-field one against another MlogProFtp, with a hash code built from the strict
 * fields.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel
{
    public class MlogProFtp : FtpModel, System.IEquatable<MlogProFtp>
    {
        public MlogProFtp()
        {
            Devices = new List<MLogProModel>();
        }

        /// <summary>
        /// Foreign key to <see cref="MLogProModel"/>
        /// </summary>
        public List<MLogProModel> Devices { get; set; }

        #region Address

        /// <summary>
        /// Every instance reports this host, whatever the base class would otherwise hold.
        /// </summary>
        public override string Address => "ftp.devices.example";

        #endregion

        /// <summary>
        /// This matches any FtpModel with the same address and a username that agrees when case is
        /// ignored, so "Admin" and "admin" on the same host compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FtpModel;
            if (other is null)
                return false;
            return Address == other.Address && Username.ToLower() == other.Username.ToLower();
        }

        /// <inheritdoc />
        /// <summary>Returns a value that indicates whether this instance is equal to a specified <see cref="T:BRADEZA.SolviMex.Core.Devices.DatabaseModel.MlogProFtp" /> value.</summary>
        /// <returns>true if the <paramref name="other" /> parameter equals the value of this instance; otherwise, false.</returns>
        /// <param name="other">An <see cref="T:BRADEZA.SolviMex.Core.Devices.DatabaseModel.MlogProFtp" /> value to compare to this instance.</param>
        /// <filterpriority>2</filterpriority>
        public bool Equals(MlogProFtp other)
        {
            // Unlike the object overload, this compares usernames with case, and it also needs the
            // ID, port, password, passive and SSL flags, and the base equality to match. Devices
            // is compared by reference, so two distinct lists with the same items are not equal.
            return !(other is null) && base.Equals(other) && ID.Equals(other.ID) && Username == other.Username && Port == other.Port &&
                   Password == other.Password && Address == other.Address && UsePassiveMode == other.UsePassiveMode &&
                   UseSsl == other.UseSsl && EqualityComparer<List<MLogProModel>>.Default.Equals(Devices, other.Devices) &&
                   Address == other.Address;
        }

        [UsedImplicitly]
        public override int GetHashCode()
        {
            // The hash code folds the base hash and each field used by the strict Equals into one
            // value. Each step multiplies the running value by a fixed constant and adds the next
            // field's hash. Devices contributes its reference hash, so the result depends on the
            // list instance, not on its contents.
            return (((((((((unchecked(558553427 * -1521134295) + base.GetHashCode()) * -1521134295 + ID.GetHashCode()) * -1521134295 +
                              EqualityComparer<string>.Default.GetHashCode(Username)) * -1521134295 +
                             Port.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Password)) *
                            -1521134295 + EqualityComparer<string>.Default.GetHashCode(Address)) * -1521134295 +
                           UsePassiveMode.GetHashCode()) * -1521134295 + UseSsl.GetHashCode()) * -1521134295 +
                          EqualityComparer<List<MLogProModel>>.Default.GetHashCode(Devices)) * -1521134295 +
                         EqualityComparer<string>.Default.GetHashCode(Address);
        }
    }
}
