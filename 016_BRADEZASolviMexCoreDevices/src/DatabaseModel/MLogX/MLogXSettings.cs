/*
 * Stores operational settings shared by MLogX units: M-Bus port and baud rate, NTP address,
 * daily-scan flag and SD cleanup interval, plus the list of units that use them. The parameterless
 * constructor creates a new key and an empty list, and the value constructor builds on it. The
 * copy constructor keeps the source's key and list. Equality and hashing cover the five setting
 * values only, so ID and Devices never affect them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX
{
    public class MLogXSettings : IEquatable<MLogXSettings>
    {
        public MLogXSettings()
        {
            // The key is created in code, so a new instance has an ID before it is ever saved.
            ID = Guid.NewGuid();
            Devices = new List<MLogXModel>();
        }

        public MLogXSettings(int mBusPort, string nTPAdress, string remotePassword, bool isDailyScanning, double sDCleanupIntervall)
            : this()
        {
            MBusPort = mBusPort;
            NTPAdress = nTPAdress;
            IsDailyScanning = isDailyScanning;
            SDCleanupIntervall = sDCleanupIntervall;
        }

        /// <summary>
        /// Copy <paramref name="other"/>.
        /// </summary>
        /// <param name="other"></param>
        public MLogXSettings(MLogXSettings other)
        {
            // This constructor does not chain to this(), so no new key is generated and the
            // source's ID is kept.
            ID = other.ID;
            MBusPort = other.MBusPort;
            MBusBaudrate = other.MBusBaudrate;
            NTPAdress = other.NTPAdress;
            IsDailyScanning = other.IsDailyScanning;
            SDCleanupIntervall = other.SDCleanupIntervall;
            // The copy and the source share the same list object.
            Devices = other.Devices;
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly, such as the constructors, can
        /// change the key.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid ID { get; internal set; }
        /// <summary>
        /// List of devices with this settings.
        /// </summary>
        public List<MLogXModel> Devices { get; set; }

        /// <summary>
        /// Mbus port number.
        /// </summary>
        public int MBusPort { get; set; }
        /// <summary>
        /// Mbus baudrate.
        /// </summary>
        public int MBusBaudrate { get; set; }
        /// <summary>
        /// NTP adress.
        /// </summary>
        public string NTPAdress { get; set; }
        /// <summary>
        /// Should scan run daily?
        /// </summary>
        public bool IsDailyScanning { get; set; }
        /// <summary>
        /// SD cleanup intervall
        /// </summary>
        public double SDCleanupIntervall { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLogXSettings);
        }

        public bool Equals(MLogXSettings other)
        {
            // SDCleanupIntervall is a double compared with ==, so if it holds NaN the object is
            // not equal even to itself.
            return other != null &&
                   MBusPort == other.MBusPort &&
                   MBusBaudrate == other.MBusBaudrate &&
                   NTPAdress == other.NTPAdress &&
                   IsDailyScanning == other.IsDailyScanning &&
                   SDCleanupIntervall == other.SDCleanupIntervall;
        }

        public override int GetHashCode()
        {
            var hashCode = 1399685336;
            // Fields are mixed in the same order that Equals checks them; a null NTPAdress adds 0.
            hashCode = hashCode * -1521134295 + MBusPort.GetHashCode();
            hashCode = hashCode * -1521134295 + MBusBaudrate.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NTPAdress);
            hashCode = hashCode * -1521134295 + IsDailyScanning.GetHashCode();
            hashCode = hashCode * -1521134295 + SDCleanupIntervall.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(MLogXSettings left, MLogXSettings right)
        {
            return EqualityComparer<MLogXSettings>.Default.Equals(left, right);
        }

        public static bool operator !=(MLogXSettings left, MLogXSettings right)
        {
            return !(left == right);
        }
    }
}
