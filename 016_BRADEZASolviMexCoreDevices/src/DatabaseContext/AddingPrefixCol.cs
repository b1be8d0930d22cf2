namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AddingPrefixCol : DbMigration
    {
        public override void Up()
        {
            RenameTable(name: "dbo.MLogPro", newName: "MLogCloudPro");
            AddColumn("dbo.MLogCloudPro", "Prefix", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.MLogCloudPro", "Prefix");
            RenameTable(name: "dbo.MLogCloudPro", newName: "MLogPro");
        }
    }
}
