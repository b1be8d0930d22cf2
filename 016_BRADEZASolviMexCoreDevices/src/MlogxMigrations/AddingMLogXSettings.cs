/*
 * Adds a settings table and links each device row to its own settings row through a required
 * foreign key. Down undoes the steps in reverse order.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddingMLogXSettings : DbMigration
    {
        public override void Up()
        {
            // The Guid key is not database generated, so every settings row must be given its ID
            // explicitly.
            CreateTable(
                "dbo.MLogXSettings",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        RemotePort = c.Int(nullable: false),
                        Delay = c.Int(nullable: false),
                        RemoteHostname = c.String(maxLength: 45),
                        RemotePassword = c.String(maxLength: 45),
                        AllowAnonymousConnection = c.Boolean(nullable: false),
                        ConnectionTimeout = c.Double(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            // The UPDATE below replaces whatever value existing rows get when this column is
            // added.
            AddColumn("dbo.MLogX", "MLogXSettings_ID", c => c.Guid(nullable: false));
            // Give every existing device its own settings row so the foreign key can be added.
            Sql("UPDATE dbo.MLogX SET MLogXSettings_ID = NEWID()");
            // Runs before the foreign key is added, so every MLogX.MLogXSettings_ID already has a
            // matching row. The numeric and flag columns get 0, and the hostname and password stay
            // NULL.
            Sql("INSERT INTO dbo.MLogXSettings (ID, RemotePort, Delay, AllowAnonymousConnection, ConnectionTimeout) SELECT MLogXSettings_ID, 0, 0, 0, 0 FROM dbo.MLogX");
            CreateIndex("dbo.MLogX", "MLogXSettings_ID");
            // With cascade delete, removing a settings row also deletes the device rows that
            // reference it.
            AddForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings", "ID", cascadeDelete: true);
        }
        
        public override void Down()
        {
            // The foreign key goes first, because the column and the referenced table cannot be
            // dropped while it still exists.
            DropForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings");
            DropIndex("dbo.MLogX", new[] { "MLogXSettings_ID" });
            DropColumn("dbo.MLogX", "MLogXSettings_ID");
            DropTable("dbo.MLogXSettings");
        }
    }
}
