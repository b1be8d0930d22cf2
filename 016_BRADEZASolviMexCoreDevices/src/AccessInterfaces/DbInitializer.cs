/*
 * Registers migration to the latest schema version as ProductionContext's initializer, and
 * provides an initializer that does nothing when a database is initialized.
 */
using System.Data.Entity;

namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    public static class DbInitializer
    {
        public static void SetInitializer()
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<DatabaseContext.ProductionContext, DatabaseContext.ProductionConfiguration>());
        }

        public class DoNothingInitializer<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
        {
            public void InitializeDatabase(TContext context)
            {
            }
        }
    }
}
