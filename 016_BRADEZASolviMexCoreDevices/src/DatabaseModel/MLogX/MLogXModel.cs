/*
 * Describes one MLogX unit as a row in the "MLogX" table: hardware and firmware versions, telnet
 * password, construction year, SIM number, a comment, and links to its FTP, Ethernet, GPRS and
 * settings records, each of which keeps a Devices list of units. Clone copies data from another
 * IDeviceInformation and adds the MLogX values only when the source is itself an MLogXModel.
 * Equality first asks the base comparison, then compares the unit's own values and the four linked
 * records by their own value equality. As a result, two units that hold equal but separate
 * settings objects compare equal.
 */
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;
using BRADEZA.SolviMex.Core.Devices.InterfaceModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX
{
    /// <summary>
    /// Maps this type to the table named MLogX.
    /// </summary>
    [Table("MLogX")]
    public class MLogXModel : IDeviceInformation, IEquatable<MLogXModel>
    {
        public MLogXModel()
        {
            // New units report hardware version "1.0" until it is set otherwise.
            HWVersion = "1.0";
        }

        /// <summary>
        /// base(other) lets the inherited part copy itself before the unit-specific values below
        /// are copied.
        /// </summary>
        public MLogXModel(MLogXModel other):base(other)
        {
            HWVersion = other.HWVersion;
            FWVersion = other.FWVersion;
            TelnetPassword = other.TelnetPassword;
            ConstructionYear = other.ConstructionYear;
            Simnumber = other.Simnumber;
        }
        /// <summary>
        /// Hardware version of this model, default is "1.0".
        /// </summary>
        public string HWVersion { get; set; }
        /// <summary>
        /// Firmware version of this model.
        /// </summary>
        public string FWVersion { get; set; }
        /// <summary>
        /// Remote password of the unit to access telnet menu.
        /// </summary>
        public string TelnetPassword { get; set; }
        /// <summary>
        /// Construction year.
        /// </summary>
        public int ConstructionYear { get; set; }

        
        public string Simnumber { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Linked records may be null; equality and hashing below treat a null link as equal only
        /// to another null link.
        /// </summary>
        public virtual MLogXFtp MLogXFtp { get; set; }

        public virtual MLogXEthernet MLogXEthernet { get; set; }

        public virtual MLogXGprs MLogXGprs { get; set; }
        public virtual MLogXSettings MLogXSettings { get; set; }

        public override void Clone(IDeviceInformation other)
        {
            // Inherited values are copied for any IDeviceInformation; the type check guards the
            // rest, so passing another device type copies only the base part.
            base.Clone(other);
            if (other is MLogXModel add)
            {
               // Linked records are assigned by reference, so both units then point at the same
               // FTP, Ethernet, GPRS and settings objects.
               MLogXFtp =add.MLogXFtp;
                MLogXEthernet = add.MLogXEthernet;
                MLogXGprs = add.MLogXGprs;
                MLogXSettings = add.MLogXSettings;
                FWVersion = add.FWVersion;
                HWVersion = add.HWVersion;
                TelnetPassword = add.TelnetPassword;
                ConstructionYear = add.ConstructionYear;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLogXModel);
        }

        public bool Equals(MLogXModel other)
        {
            // Comment is not compared. The linked records go through EqualityComparer, which calls
            // each class's typed Equals, so two MLogXFtp with the same address, port and upload
            // values are equal even when their IDs differ.
            return other != null &&
                   base.Equals((IDeviceInformation)other) &&
                   HWVersion == other.HWVersion &&
                   FWVersion == other.FWVersion &&
                   TelnetPassword == other.TelnetPassword &&
                   ConstructionYear == other.ConstructionYear &&
                   Simnumber == other.Simnumber &&
                   EqualityComparer<MLogXFtp>.Default.Equals(MLogXFtp, other.MLogXFtp) &&
                   EqualityComparer<MLogXEthernet>.Default.Equals(MLogXEthernet, other.MLogXEthernet) &&
                   EqualityComparer<MLogXGprs>.Default.Equals(MLogXGprs, other.MLogXGprs) &&
                   EqualityComparer<MLogXSettings>.Default.Equals(MLogXSettings, other.MLogXSettings);
        }

        public override int GetHashCode()
        {
            var hashCode = 1041960121;
            // Each linked record's hash comes from its own GetHashCode, or is 0 when the link is
            // null, which keeps the hash consistent with Equals.
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(HWVersion);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FWVersion);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TelnetPassword);
            hashCode = hashCode * -1521134295 + ConstructionYear.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Simnumber);
            hashCode = hashCode * -1521134295 + EqualityComparer<MLogXFtp>.Default.GetHashCode(MLogXFtp);
            hashCode = hashCode * -1521134295 + EqualityComparer<MLogXEthernet>.Default.GetHashCode(MLogXEthernet);
            hashCode = hashCode * -1521134295 + EqualityComparer<MLogXGprs>.Default.GetHashCode(MLogXGprs);
            hashCode = hashCode * -1521134295 + EqualityComparer<MLogXSettings>.Default.GetHashCode(MLogXSettings);
            return hashCode;
        }

        public static bool operator ==(MLogXModel left, MLogXModel right)
        {
            return EqualityComparer<MLogXModel>.Default.Equals(left, right);
        }

        public static bool operator !=(MLogXModel left, MLogXModel right)
        {
            return !(left == right);
        }
    }
}
