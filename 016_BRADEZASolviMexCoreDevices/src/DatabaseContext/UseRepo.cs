namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class UseRepo : DbMigration
    {
        public override void Up()
        {
            RenameTable(name: "dbo.EthernetModels", newName: "MlogProEthernets");
            RenameTable(name: "dbo.FtpModels", newName: "MlogProFtps");
            AddColumn("dbo.MlogProFtps", "UsePassiveMode", c => c.Boolean(nullable: false));
            AddColumn("dbo.MlogProFtps", "UseSsl", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogCloudPro", "MlogProFtp_ID", c => c.Guid(nullable: false));
            Sql("update dbo.MLogCloudPro set MlogProFtp_ID = FtpSetting_ID");
            // The key is dropped by the name it was created with; renaming the tables kept that name.
            DropForeignKey("dbo.MLogCloudPro", "FK_dbo.MLogPro_dbo.FtpModels_FtpSetting_ID");
            DropIndex("dbo.MLogCloudPro", new[] { "FtpSetting_ID" });
            DropColumn("dbo.MLogCloudPro", "FtpSetting_ID");
        }
        
        public override void Down()
        {
            AddColumn("dbo.MLogCloudPro", "FtpSetting_ID", c => c.Guid(nullable: false));
            Sql("update dbo.MLogCloudPro set FtpSetting_ID = MlogProFtp_ID");
            DropColumn("dbo.MLogCloudPro", "MlogProFtp_ID");
            AddColumn("dbo.MlogProFtps", "Address", c => c.String());
            DropColumn("dbo.MlogProFtps", "UseSsl");
            DropColumn("dbo.MlogProFtps", "UsePassiveMode");
            RenameTable(name: "dbo.MlogProFtps", newName: "FtpModels");
            RenameTable(name: "dbo.MlogProEthernets", newName: "EthernetModels");
        }
    }
}
