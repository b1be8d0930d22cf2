/*
 * Adds a nullable, unbounded Comment text column to MLogX. Down drops the column along with any
 * stored comments.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddCommentField : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.MLogX", "Comment", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.MLogX", "Comment");
        }
    }
}
