/*
 * Sets up code-based migrations for the MLogX context against a fixed SQL Server connection and
 * adds no seed data.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using DatabaseContext;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<MLogXContext>
    {
        public Configuration()
        {
            AutomaticMigrationDataLossAllowed = true;
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "MLogXMigrations";
            // Entity Framework stores this key with each history row, which keeps these migrations
            // apart from other contexts that share the database.
            ContextKey = "BRADEZA.SolviMex.Core.Devices.DatabaseContext.MLogXContext";
            TargetDatabase = new DbConnectionInfo(MLogXContext.ConnectionString, "System.Data.SqlClient");

        }

        protected override void Seed(MLogXContext context)
        {
        }
    }
}
