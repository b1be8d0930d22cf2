/*
 * Extends the FTP settings with an upload interval and timeout and with a list of the MLogX
 * devices that use this server. Equality is the base FTP comparison plus the two upload values; ID
 * and Devices stay out of it.
 */
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX
{
    public class MLogXFtp : FtpModel, IEquatable<MLogXFtp>
    {


        public MLogXFtp()
        {
            // Creates an empty list so devices can be added at once; the base constructor has
            // already set a new ID and port 21.
            Devices = new List<MLogXModel>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="ftp"></param>
        public MLogXFtp(MLogXFtp ftp) : base(ftp)
        {
            // Assigns the same List object, so adding or removing devices on the copy also changes
            // the source's list.
            Devices = ftp.Devices;
            UploadInterval = ftp.UploadInterval;
            UploadTimeout = ftp.UploadTimeout;
        }

        public List<MLogXModel> Devices { get; set; }

        /// <summary>
        /// Interval when should be uploaded
        /// </summary>
        public int UploadInterval { get; set; } 

        /// <summary>
        /// Timeout for the upload
        /// </summary>
        public double UploadTimeout { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as MLogXFtp);
        }

        public bool Equals(MLogXFtp other)
        {
            return other != null &&
                   base.Equals((FtpModel)other) &&
                   UploadInterval == other.UploadInterval &&
                   UploadTimeout == other.UploadTimeout;
        }

        public override int GetHashCode()
        {
            var hashCode = 2007114476;
            // Combines the base hash with the two upload values, matching the fields that Equals
            // checks.
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + UploadInterval.GetHashCode();
            hashCode = hashCode * -1521134295 + UploadTimeout.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(MLogXFtp left, MLogXFtp right)
        {
            return EqualityComparer<MLogXFtp>.Default.Equals(left, right);
        }

        public static bool operator !=(MLogXFtp left, MLogXFtp right)
        {
            return !(left == right);
        }
    }
}
