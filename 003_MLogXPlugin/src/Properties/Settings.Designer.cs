using System.Configuration;

namespace MLogXPlugin.Properties
{
    /// <summary>
    /// The user's settings of the plug-in.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The COM port of the logger (USB CDC, VID 1FC9 / PID 80D7).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ComDescription
        {
            get { return (string)this["ComDescription"]; }
            set { this["ComDescription"] = value; }
        }

        /// <summary>
        /// Baud rate of the M-Bus scan and of the M-Bus test.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("2400")]
        public int ScanBaudrate
        {
            get { return (int)this["ScanBaudrate"]; }
            set { this["ScanBaudrate"] = value; }
        }

        /// <summary>
        /// Baud rate of the level converter.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("2400")]
        public int LevelConverterBaudrate
        {
            get { return (int)this["LevelConverterBaudrate"]; }
            set { this["LevelConverterBaudrate"] = value; }
        }

        /// <summary>
        /// Port of the level converter.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public string LevelConverterPort
        {
            get { return (string)this["LevelConverterPort"]; }
            set { this["LevelConverterPort"] = value; }
        }

        /// <summary>
        /// The level-converter settings changed since the last send (SettingsSet).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ChangedSettings
        {
            get { return (int)this["ChangedSettings"]; }
            set { this["ChangedSettings"] = value; }
        }

        /// <summary>
        /// How the logger is reached (TransmissionInterface): Serial or Ethernet.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Serial")]
        public string TransmissionInterface
        {
            get { return (string)this["TransmissionInterface"]; }
            set { this["TransmissionInterface"] = value; }
        }

        /// <summary>
        /// The IP address of the logger.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NetworkAdress
        {
            get { return (string)this["NetworkAdress"]; }
            set { this["NetworkAdress"] = value; }
        }

        /// <summary>
        /// The TCP port of the logger's command interface.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1234")]
        public int NetworkPort
        {
            get { return (int)this["NetworkPort"]; }
            set { this["NetworkPort"] = value; }
        }

        /// <summary>
        /// The folder configurations are saved to.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ConfigPath
        {
            get { return (string)this["ConfigPath"]; }
            set { this["ConfigPath"] = value; }
        }

        /// <summary>
        /// Whether configurations may be saved to files.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CanFileExport
        {
            get { return (bool)this["CanFileExport"]; }
            set { this["CanFileExport"] = value; }
        }

        /// <summary>
        /// The texts of the plug-in.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("MLogXPlugin.Resources.Strings")]
        public string ResourceNamespace
        {
            get { return (string)this["ResourceNamespace"]; }
            set { this["ResourceNamespace"] = value; }
        }

        /// <summary>
        /// The serial number the next configured logger gets.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("20000000")]
        public uint LastSeriennummer
        {
            get { return (uint)this["LastSeriennummer"]; }
            set { this["LastSeriennummer"] = value; }
        }

        /// <summary>
        /// The MAC address the next configured logger gets.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("00:25:F3:00:00:00")]
        public string LastMacAddress
        {
            get { return (string)this["LastMacAddress"]; }
            set { this["LastMacAddress"] = value; }
        }

        /// <summary>
        /// The J-Link device name of the logger's controller.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ControllerType
        {
            get { return (string)this["ControllerType"]; }
            set { this["ControllerType"] = value; }
        }

        /// <summary>
        /// Where production records are stored (Storing).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("InDatabase")]
        public string StorigTo
        {
            get { return (string)this["StorigTo"]; }
            set { this["StorigTo"] = value; }
        }
    }
}
