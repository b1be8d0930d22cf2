/*
 * Drops RemotePassword from the settings table. Down recreates the column with its 45-character
 * limit, but the values removed by Up are not restored.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class RemoveRemotePasswortCol : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.MLogXSettings", "RemotePassword");
        }
        
        public override void Down()
        {
            AddColumn("dbo.MLogXSettings", "RemotePassword", c => c.String(maxLength: 45));
        }
    }
}
