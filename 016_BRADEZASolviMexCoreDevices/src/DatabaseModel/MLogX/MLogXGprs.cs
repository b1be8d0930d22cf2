/*
 * Ties GPRS settings to the MLogX devices that use them by adding only a Devices list. Equality
 * and hashing come entirely from GprsModel, so Devices has no effect on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX
{
    public class MLogXGprs : GprsModel, IEquatable<MLogXGprs>
    {
        public MLogXGprs(Guid iD, string username, string password, string dNSAdress, int signalStrength, string imei, string apn, string pin, string ipAdress) : base(iD, username, password, dNSAdress, signalStrength, imei, apn, pin, ipAdress)
        {
            // The base constructor fills every data field; only the device list is created here.
            Devices = new List<MLogXModel>();
        }

        public MLogXGprs()
        {
            // The base parameterless constructor supplies a new ID.
            Devices = new List<MLogXModel>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public MLogXGprs(MLogXGprs other) : base(other)
        {
            // The copy and the source share the same list object.
            Devices = other.Devices;
        }

        public List<MLogXModel> Devices { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLogXGprs);
        }

        public bool Equals(MLogXGprs other)
        {
            return other != null &&
                   base.Equals((GprsModel)other);
        }

        public override int GetHashCode()
        {
            var hashCode = 318626578;
            // Wraps the base hash once more; instances that are equal by Equals have equal base
            // fields, so they still get equal hashes.
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(MLogXGprs left, MLogXGprs right)
        {
            return EqualityComparer<MLogXGprs>.Default.Equals(left, right);
        }

        public static bool operator !=(MLogXGprs left, MLogXGprs right)
        {
            return !(left == right);
        }
    }
}
