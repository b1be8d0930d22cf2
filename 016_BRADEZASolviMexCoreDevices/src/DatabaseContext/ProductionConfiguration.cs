using System;
using System.Data.Entity.Migrations;
using System.Linq;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    /// <summary>
    /// </summary>
    /// <seealso cref="DbMigrationsConfiguration{ProductionContext}" />
    internal sealed class ProductionConfiguration : DbMigrationsConfiguration<ProductionContext>
    {
        /// <summary>
        ///     The pending migrations
        /// </summary>
        private readonly bool _pendingMigrations;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProductionConfiguration">ProductionContext.ProductionConfiguration</see>
        ///     class.
        /// </summary>
        public ProductionConfiguration()
        {
            // Data loss is permitted but automatic migrations are off, so only explicit migrations
            // run.
            AutomaticMigrationDataLossAllowed = true;
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "MlogCPMigrations";
            ContextKey = "BRADEZA.SolviMex.Core.Devices.DatabaseContext.ProductionContext";
            var migrator = new DbMigrator(this);
            // Pending migrations are applied eagerly when the configuration is built.
            _pendingMigrations = migrator.GetPendingMigrations().Any();
            if (_pendingMigrations)
                try
                {
                    // Errors are swallowed, so start-up continues against a possibly outdated
                    // schema.
                    migrator.Update();
                }
                catch (Exception)
                {
                }
        }

        /// <inheritdoc />
        /// <summary>
        ///     Runs after upgrading to the latest migration to allow seed data to be updated.
        /// </summary>
        /// <param name="context">Context to be used for updating seed data.</param>
        protected override void Seed(ProductionContext context)
        {
            // Template for the default DHCP row; matching uses the Ethernet model's Equals.
            var noneDhcpSetting = new MlogProEthernet
            {
                UseDhcp = true
            };
            // Loads every Ethernet row into memory so the custom Equals can be used; keeps the
            // seed from adding a duplicate default on each run.
            if (!context.EthernetSettings.ToList().Where(e => e.Equals(noneDhcpSetting)).ToList().Any())
            {
                context.EthernetSettings.Add(new MlogProEthernet { UseDhcp = true });
            }

            // Saves even when nothing was added; without it the new default row would not be
            // stored.
            context.SaveChanges();

            base.Seed(context);
        }
    }
}
