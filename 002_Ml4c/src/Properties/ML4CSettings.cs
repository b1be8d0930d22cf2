using System.Configuration;

namespace Ml4c.Properties
{
    /// <summary>
    /// The user's settings of the plug-in: the device links of the last run, the passwords and FTP users it set,
    /// and the serial number counter. <see cref="Usable"/> is the user's switch of the plug-in (it is usable only
    /// on a production PC too).
    /// </summary>
    public sealed class ML4CSettings : ApplicationSettingsBase
    {
        private static readonly ML4CSettings defaultInstance = (ML4CSettings)Synchronized(new ML4CSettings());

        public static ML4CSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Usable
        {
            get { return (bool)this["Usable"]; }
            set { this["Usable"] = value; }
        }

        /// <summary>
        /// The device's address, "n/a" while none is known.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("n/a")]
        public string IpAdress
        {
            get { return (string)this["IpAdress"]; }
            set { this["IpAdress"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastMBusCom
        {
            get { return (string)this["LastMBusCom"]; }
            set { this["LastMBusCom"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastConsoleCom
        {
            get { return (string)this["LastConsoleCom"]; }
            set { this["LastConsoleCom"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastRootPw
        {
            get { return (string)this["LastRootPw"]; }
            set { this["LastRootPw"] = value; }
        }

        /// <summary>
        /// The serial number the next device gets while <see cref="AutoSerial"/> is set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int NextSerial
        {
            get { return (int)this["NextSerial"]; }
            set { this["NextSerial"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AutoSerial
        {
            get { return (bool)this["AutoSerial"]; }
            set { this["AutoSerial"] = value; }
        }

        /// <summary>
        /// The device's own FTP user.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("pritetixc")]
        public string internFtpName
        {
            get { return (string)this["internFtpName"]; }
            set { this["internFtpName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string InternFtpPw
        {
            get { return (string)this["InternFtpPw"]; }
            set { this["InternFtpPw"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastCloudFtpUser
        {
            get { return (string)this["LastCloudFtpUser"]; }
            set { this["LastCloudFtpUser"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastFtpPw
        {
            get { return (string)this["LastFtpPw"]; }
            set { this["LastFtpPw"] = value; }
        }

        /// <summary>
        /// The secondary M-Bus address of the level converter test.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LastSekAdress
        {
            get { return (int)this["LastSekAdress"]; }
            set { this["LastSekAdress"] = value; }
        }

        /// <summary>
        /// The login user of the serial console.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("root")]
        public string rootName
        {
            get { return (string)this["rootName"]; }
            set { this["rootName"] = value; }
        }

        /// <summary>
        /// The user of the SSH and SCP links.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("root")]
        public string User
        {
            get { return (string)this["User"]; }
            set { this["User"] = value; }
        }
    }
}
