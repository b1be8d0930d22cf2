using System.Data.Entity;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    /// <summary>
    /// </summary>
    /// <seealso cref="BaseContext{MLogProContext}" />
    internal class MLogProContext : BaseContext<MLogProContext>
    {
        /// <summary>
        ///     Gets or sets the h sessions.
        /// </summary>
        /// <value>
        ///     The h sessions.
        /// </value>
        public DbSet<MLogProModel> MLogPros { get; set; }

        /// <summary>
        /// Shares its tables with ProductionContext, which migrates them; this context does not.
        /// </summary>
        public DbSet<MlogProEthernet> EthernetSettings { get; set; }

        public DbSet<MlogProFtp> FtpSettings { get; set; }
    }
}
