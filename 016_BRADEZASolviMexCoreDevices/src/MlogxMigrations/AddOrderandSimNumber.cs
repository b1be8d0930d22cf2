/*
 * Adds a nullable integer Simnumber column and an OrderNumber text column of at most nine
 * characters to MLogX. Down drops both, in reverse order, and their data is lost.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddOrderandSimNumber : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.MLogX", "Simnumber", c => c.Long());
            AddColumn("dbo.MLogX", "OrderNumber", c => c.String(maxLength: 9));
        }
        
        public override void Down()
        {
            DropColumn("dbo.MLogX", "OrderNumber");
            DropColumn("dbo.MLogX", "Simnumber");
        }
    }
}
