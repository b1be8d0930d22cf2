using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices.AccessInterfaces;
using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using BRADEZA.SolviMex.Core.Devices.Properties;
using BRADEZA.SolviMex.Core.HelperClasses;
using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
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

        /// <summary>
        /// 002 stores its production records through MLogProRepository, whose context migrates nothing: the repository
        /// has the production migrations run on the database of the settings first (a listener on 127.0.0.1 stands in
        /// for the server and sees the connection before any query).
        /// </summary>
        [Fact]
        public void ProductionRepositoryGoesToTheDatabaseToMigrateItWhenItIsMade()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                DatabaseSettings.Default.ServerAddress = "127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port;
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                // Without a server the migration fails after the connection; the task ends with that error on its own.
                Task.Run(() => new MLogProRepository().Dispose());

                Assert.True(accepted.Wait(TimeSpan.FromSeconds(60)), "the repository did not connect");
                accepted.Result.Dispose();
            }
            finally
            {
                listener.Stop();
                DatabaseSettings.Default.Reload();
            }
        }
    }
}
