/*
 * Changes no schema; applying it only records the migration in the history table.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddNavigation : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
