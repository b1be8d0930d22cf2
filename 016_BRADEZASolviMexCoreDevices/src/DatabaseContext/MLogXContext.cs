/*
 * Entity Framework context for MLogX devices and their FTP, Ethernet, GPRS and settings tables,
 * migrated to the latest version with the Configuration class when first used.
 */
using System.Data.Entity;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX;
using BRADEZA.SolviMex.Core.Devices.MlogxMigrations;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    public class MLogXContext : DbContext
    {
        /// <summary>
        /// This is shared by all instances, and each call to the string constructor overwrites it.
        /// </summary>
        public static string ConnectionString { get; set; } =
            "Data Source=sql-server.example\\SQLEXPRESS;Initial Catalog=MLogX;User ID=MLog;Password=<password>";

        /// <summary>
        /// The static constructor runs before first use, so contexts built with the parameterless
        /// constructor also migrate.
        /// </summary>
        static MLogXContext()
        {
            Database.SetInitializer(
                new MigrateDatabaseToLatestVersion<MLogXContext,
                    Configuration>());
        }

        public MLogXContext(string connect)
            : base(connect)
        {
            // This changes the value that every later reader of the static property sees.
            ConnectionString = connect;
            Database.SetInitializer(
                new MigrateDatabaseToLatestVersion<MLogXContext,
                    Configuration>());
        }

        /// <summary>
        /// This relies on the DbContext convention-based connection lookup and does not read
        /// ConnectionString.
        /// </summary>
        public MLogXContext()
        {
        }

        /// <summary>
        ///     Gets or sets the MLogX sessions.
        /// </summary>
        /// <value>
        ///     The MLogX sessions.
        /// </value>
        public DbSet<MLogXModel> MLogXs { get; set; }

        public DbSet<MLogXFtp> MLogXFtp { get; set; }

        public DbSet<MLogXEthernet> MLogXEthernet { get; set; }

        public DbSet<MLogXGprs> MLogXGprs { get; set; }

        public DbSet<MLogXSettings> MLogXSettings { get; set; }
    }
}
