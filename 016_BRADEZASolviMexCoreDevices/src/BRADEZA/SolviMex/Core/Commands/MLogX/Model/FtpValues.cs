/*
 * Holds the FTP upload settings of a device as bindable properties that notify through ModelBase.
 * Only the server address is passed to ValidateProperty, using an Internet validator. The
 * credentials, port, interval and timeout are stored as given. Set copies a subset of the values
 * from another instance through the same setters, so only the fields that actually differ raise
 * notifications.
 */
using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core.Commands.MLogX.Model
{
    public class FtpValues : ModelBase
    {
        private int uploadInterval;
        private double uploadTimeout;
        private bool usePassiveMode;
        private bool useSsl;
        private string ftpAdress = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// Defaults to 21, the standard FTP control port, until a value is assigned.
        /// </summary>
        private uint port = 21;
        private string username = string.Empty;

        public FtpValues() { }

        [NetworkAdressAttribute(NetworkValidator.Internet, ',')]
        public string FtpAdress
        {
            get { return ftpAdress; }
            set
            {
                // Validation and notification run only when the text differs from the stored
                // address.
                if (value != ftpAdress)
                {
                    ValidateProperty(value, nameof(FtpAdress));
                    ftpAdress = value;
                    NotifyPropertyChanged(nameof(FtpAdress));
                }
            }
        }

        /// <summary>
        /// Stored without validation; an empty string and null both count as distinct values for
        /// the change check.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                if (value != password)
                {
                    password = value;
                    NotifyPropertyChanged(nameof(Password));
                }
            }
        }

        public uint Port
        {
            get { return port; }
            set
            {
                if (value != port)
                {
                    port = value;
                    NotifyPropertyChanged(nameof(Port));
                }
            }
        }

        public int UploadInterval
        {
            get { return uploadInterval; }
            set
            {
                if (value != uploadInterval)
                {
                    uploadInterval = value;
                    NotifyPropertyChanged(nameof(UploadInterval));
                }
            }
        }

        public double UploadTimeout
        {
            get { return uploadTimeout; }
            set
            {
                if (value != uploadTimeout)
                {
                    uploadTimeout = value;
                    NotifyPropertyChanged(nameof(UploadTimeout));
                }
            }
        }

        public string Username
        {
            get { return username; }
            set
            {
                if (value != username)
                {
                    username = value;
                    NotifyPropertyChanged(nameof(Username));
                }
            }
        }

        /// <summary>
        /// Has no change guard, so assigning the current value still raises a notification, as
        /// UseSsl does too.
        /// </summary>
        public bool UsePassiveMode
        {
            get { return usePassiveMode; }
            set
            {
                usePassiveMode = value;
                NotifyPropertyChanged(nameof(UsePassiveMode));
            }
        }

        public bool UseSsl
        {
            get { return useSsl; }
            set
            {
                useSsl = value;
                NotifyPropertyChanged(nameof(UseSsl));
            }
        }

        /// <summary>
        /// Copies password, upload interval, upload timeout, username and address from the
        /// argument. Port, passive mode and SSL keep their current values. The ref parameter is
        /// only read and never reassigned. A null argument throws on the first property access.
        /// </summary>
        internal void Set(ref FtpValues actualFTP)
        {
            Password = actualFTP.Password;
            UploadInterval = actualFTP.UploadInterval;
            UploadTimeout = actualFTP.UploadTimeout;
            Username = actualFTP.Username;
            // The address is copied last and is the only copied value that goes through
            // ValidateProperty.
            FtpAdress = actualFTP.FtpAdress;
        }
    }
}
