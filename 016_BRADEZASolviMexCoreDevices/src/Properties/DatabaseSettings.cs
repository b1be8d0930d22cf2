/*
 * Keeps four user-scoped connection values in the user settings store. Each property reads and
 * writes the ApplicationSettingsBase indexer under its own name, and a value set here outlasts the
 * process only after Save is called on the instance.
 */
using System.Configuration;

namespace BRADEZA.SolviMex.Core.Devices.Properties
{
    /// <summary>
    /// The user's connection to the device database. <see cref="Password"/> holds the Triple DES
    /// hex form of <c>TripleDESCryptoService.EncodeAsString</c>; empty means the built-in account.
    /// </summary>
    public sealed class DatabaseSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance for use from several threads, and every caller shares
        /// this single object through Default.
        /// </summary>
        private static readonly DatabaseSettings defaultInstance = (DatabaseSettings)Synchronized(new DatabaseSettings());

        public static DatabaseSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("sql-server.example\\SQLEXPRESS")]
        public string ServerAddress
        {
            // The indexer key must equal the property name, since the setting and its default
            // attribute are found through it.
            get { return (string)this["ServerAddress"]; }
            set { this["ServerAddress"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("MLogX")]
        public string DatabaseName
        {
            get { return (string)this["DatabaseName"]; }
            set { this["DatabaseName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("MLog")]
        public string Username
        {
            get { return (string)this["Username"]; }
            set { this["Username"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
    }
}
