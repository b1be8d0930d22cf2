/*
 * Holds eight user-scoped on/off settings of the program, each false until the user changes it,
 * stored per user by the .NET settings system and reached through one shared instance.
 */
using System.Configuration;

namespace BRADEZA.SolviMex.Core.Properties
{
    /// <summary>
    /// The user's general settings of the program.
    /// </summary>
    public sealed class CoreSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns SettingsBase, hence the cast; it marks this instance so that reads
        /// and writes from several threads are serialized.
        /// </summary>
        private static readonly CoreSettings defaultInstance = (CoreSettings)Synchronized(new CoreSettings());

        public static CoreSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// UserScopedSetting makes the value writable and stored per user; the DefaultSettingValue
        /// string is converted to bool when nothing has been saved yet.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowMultipleInstance
        {
            // The indexer key must equal the property's name, otherwise the lookup throws; the
            // same holds for every property below.
            get { return (bool)this["AllowMultipleInstance"]; }
            // Assigning changes only the loaded value; it is kept once Save is called on the
            // instance.
            set { this["AllowMultipleInstance"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowAllSettings
        {
            get { return (bool)this["ShowAllSettings"]; }
            set { this["ShowAllSettings"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CheckForUpdates
        {
            get { return (bool)this["CheckForUpdates"]; }
            set { this["CheckForUpdates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LoadLastConfig
        {
            get { return (bool)this["LoadLastConfig"]; }
            set { this["LoadLastConfig"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowComputeCommand
        {
            get { return (bool)this["ShowComputeCommand"]; }
            set { this["ShowComputeCommand"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool TraceBytes
        {
            get { return (bool)this["TraceBytes"]; }
            set { this["TraceBytes"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowAsciiFormat
        {
            get { return (bool)this["ShowAsciiFormat"]; }
            set { this["ShowAsciiFormat"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool TraceShowDate
        {
            get { return (bool)this["TraceShowDate"]; }
            set { this["TraceShowDate"] = value; }
        }
    }
}
