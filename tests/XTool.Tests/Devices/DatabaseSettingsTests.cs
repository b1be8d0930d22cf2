using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using BRADEZA.SolviMex.Core.Devices.Properties;
using BRADEZA.SolviMex.Core.HelperClasses;
using System.Data.SqlClient;
using Xunit;

namespace XTool.Tests.Devices
{
    /// <summary>
    /// The settings are changed in memory only (never saved) and reloaded at the end.
    /// </summary>
    [Collection("DatabaseSettings")]
    public class DatabaseSettingsTests
    {
        [Fact]
        public void ConnectionStringHoldsThePlainPasswordOrTheBuiltInAccount()
        {
            try
            {
                DatabaseSettings.Default.ServerAddress = "localhost\\SQLEXPRESS";
                DatabaseSettings.Default.DatabaseName = "Geraete";
                DatabaseSettings.Default.Username = "pruefer";
                using (var crypt = new TripleDESCryptoService())
                {
                    DatabaseSettings.Default.Password = crypt.EncodeAsString("ein sehr langes Passwort");
                }

                var stored = new SqlConnectionStringBuilder(Default.ConnectionSting);
                Assert.Equal("localhost\\SQLEXPRESS", stored.DataSource);
                Assert.Equal("Geraete", stored.InitialCatalog);
                Assert.Equal("pruefer", stored.UserID);
                Assert.Equal("ein sehr langes Passwort", stored.Password);
                Assert.Equal(Default.ConnectionSting, DatabaseAbstraction.ConnectionString);

                DatabaseSettings.Default.Password = string.Empty;
                var builtIn = new SqlConnectionStringBuilder(Default.ConnectionSting);
                Assert.Equal("MLog", builtIn.UserID);
                Assert.Equal("<password>", builtIn.Password);
                Assert.Equal("Geraete", builtIn.InitialCatalog);
            }
            finally
            {
                DatabaseSettings.Default.Reload();
            }
        }

        [Fact]
        public void PasswordClearedOnThePageMeansTheBuiltInAccount()
        {
            var settings = DatabaseAbstraction.Instance;
            try
            {
                settings.Password = string.Empty;
                Assert.Equal("<password>", new SqlConnectionStringBuilder(DatabaseAbstraction.ConnectionString).Password);
            }
            finally
            {
                settings.Restore();
            }
        }

        [Fact]
        public void RestoreDropsUnsavedChangesBeforeTheViewsAreTold()
        {
            var settings = DatabaseAbstraction.Instance;
            string stored = settings.DatabaseName;
            string notified = null;
            settings.PropertyChanged += (s, e) =>
            {
                // An empty name tells the views that every property changed.
                if (e.PropertyName == string.Empty)
                    notified = settings.DatabaseName;
            };

            settings.DatabaseName = "Unsaved";
            Assert.True(settings.HasChangings);

            settings.Restore();
            Assert.False(settings.HasChangings);
            Assert.Equal(stored, settings.DatabaseName);
            Assert.Equal(stored, notified);
        }
    }
}
