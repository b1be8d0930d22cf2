using System.Configuration;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using BRADEZA.SolviMex.Core.Devices.Properties;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The database settings as the settings pages and the plug-ins use them: one shared wrapper
    /// over <see cref="DatabaseSettings"/>, whose password it keeps Triple DES encoded.
    /// </summary>
    public sealed class DatabaseAbstraction : ModelBase
    {
        private static readonly DatabaseAbstraction instance = new DatabaseAbstraction();
        private bool hasChangings;
        private string assemblyName = string.Empty;

        private DatabaseAbstraction()
        {
            DatabaseSettings.Default.SettingChanging += Default_SettingChanging;
        }

        public static DatabaseAbstraction Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The SQL Server connection string of the stored settings, with the plain password.
        /// </summary>
        public static string ConnectionString
        {
            get { return Default.ConnectionSting; }
        }

        /// <summary>
        /// The plug-in whose settings page is shown; the settings window sets it back on closing.
        /// </summary>
        public string AssemblyName
        {
            get { return assemblyName; }
            set
            {
                assemblyName = value;
                NotifyPropertyChanged(nameof(AssemblyName));
            }
        }

        public bool HasChangings
        {
            get { return hasChangings; }
            private set
            {
                hasChangings = value;
                NotifyPropertyChanged(nameof(HasChangings));
            }
        }

        public string Username
        {
            get { return DatabaseSettings.Default.Username; }
            set
            {
                DatabaseSettings.Default.Username = value;
                NotifyPropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        /// Plain text here; the settings hold only the encoded form, or empty for the built-in account.
        /// </summary>
        public string Password
        {
            get
            {
                using (var crypt = new TripleDESCryptoService())
                {
                    return crypt.DecodeString(DatabaseSettings.Default.Password);
                }
            }
            set
            {
                using (var crypt = new TripleDESCryptoService())
                {
                    DatabaseSettings.Default.Password = string.IsNullOrEmpty(value) ? string.Empty : crypt.EncodeAsString(value);
                    NotifyPropertyChanged(nameof(Password));
                }
            }
        }

        public string ServerAddress
        {
            get { return DatabaseSettings.Default.ServerAddress; }
            set
            {
                DatabaseSettings.Default.ServerAddress = value;
                NotifyPropertyChanged(nameof(ServerAddress));
            }
        }

        public string DatabaseName
        {
            get { return DatabaseSettings.Default.DatabaseName; }
            set
            {
                DatabaseSettings.Default.DatabaseName = value;
                NotifyPropertyChanged(nameof(DatabaseName));
            }
        }

        public void Save()
        {
            HasChangings = false;
            DatabaseSettings.Default.Save();
        }

        /// <summary>
        /// Drops the unsaved changes, then tells the views the stored values.
        /// </summary>
        public void Restore()
        {
            DatabaseSettings.Default.Reload();
            HasChangings = false;
            NotifyAllProperties();
        }

        private void Default_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            HasChangings = true;
        }
    }
}
