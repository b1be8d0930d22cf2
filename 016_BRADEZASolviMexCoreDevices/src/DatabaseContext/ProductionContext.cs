/*
 * Entity Framework context for MLogPro devices and their Ethernet and FTP settings. It connects
 * through Default.ConnectionSting, and on first use it migrates to the latest version with
 * ProductionConfiguration, whose Seed adds a DHCP Ethernet row when no equal row exists.
 */
using System.Data.Entity;
using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    /// <summary>
    /// </summary>
    /// <seealso cref="DbContext" />
    internal class ProductionContext : DbContext
    {
        public ProductionContext()
            : base(Default.ConnectionSting)
        {
        }

        /// <summary>
        /// Registered once per process, before the first ProductionContext is used.
        /// </summary>
        static ProductionContext()
        {
            Database.SetInitializer(
                new MigrateDatabaseToLatestVersion<ProductionContext,
                    ProductionConfiguration>());
        }

        /// <summary>
        ///     Gets or sets the h sessions.
        /// </summary>
        /// <value>
        ///     The h sessions.
        /// </value>
        public DbSet<MLogProModel> MLogPros { get; set; }

        public DbSet<MlogProEthernet> EthernetSettings { get; set; }

        public DbSet<MlogProFtp> FtpSettings { get; set; }
    }
}
