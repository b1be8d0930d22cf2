/*
 * Changes MLogX.Simnumber to an unbounded, nullable text column. Down converts it back to a
 * floating-point column, which needs every stored value to be numeric.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class SetSimColAsString : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.MLogX", "Simnumber", c => c.String());
        }
        
        public override void Down()
        {
            AlterColumn("dbo.MLogX", "Simnumber", c => c.Double());
        }
    }
}
