using System.Data.Entity.Migrations;
using System.Linq;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    /// <summary>
    /// </summary>
    /// <seealso cref="DbMigrationsConfiguration{MLogXContext}" />
    internal sealed class
        MLogXContextConfiguration : DbMigrationsConfiguration<MLogXContext>
    {
        /// <summary>
        ///     The pending migrations
        /// </summary>
        private readonly bool _pendingMigrations;

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="MLogXContextConfiguration">MLogXContext.MLogXContextConfiguration</see> class.
        /// </summary>
        public MLogXContextConfiguration()
        {
            // Data loss is permitted but automatic migrations are off, so only explicit migrations
            // can run.
            AutomaticMigrationDataLossAllowed = true;
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "MlogxMigrations";
            ContextKey =
                "BRADEZA.SolviMex.Core.Devices.DatabaseContext.MLogXContext";
            // Building the migrator here applies pending migrations as soon as the configuration
            // is constructed.
            var migrator = new DbMigrator(this);
            _pendingMigrations = Enumerable.Any(migrator.GetPendingMigrations());
            // Failures propagate to the caller, unlike in ProductionConfiguration.
            if (_pendingMigrations) migrator.Update();
        }

        /// <inheritdoc />
        /// <summary>
        ///     Runs after upgrading to the latest migration to allow seed data to be updated.
        /// </summary>
        /// <param name="context">Context to be used for updating seed data.</param>
        protected override void Seed(MLogXContext context)
        {
            base.Seed(context);
        }
    }
}
