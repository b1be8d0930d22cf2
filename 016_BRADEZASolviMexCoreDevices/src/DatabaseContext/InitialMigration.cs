/*
 * Defines an Entity Framework 6 code-based migration that builds the schema in Up and removes it
 * in Down. Up creates two settings tables keyed by Guid, then a log table whose two nullable
 * foreign keys point at them. Down undoes those steps in dependency order. The partial class pairs
 * with the metadata half, which supplies the migration's Id and target model.
 */
namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialMigration : DbMigration
    {
        public override void Up()
        {
            // EthernetModels and FtpModels are created first because MLogPro's foreign keys
            // reference them.
            CreateTable(
                "dbo.EthernetModels",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        DeviceName = c.String(),
                        ConnectionField = c.String(),
                        IpAddress = c.String(),
                        Port = c.String(),
                        DeviceType = c.String(),
                        IsPortTest = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "dbo.FtpModels",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        DeviceName = c.String(),
                        LogDeleteDate = c.Int(nullable: false),
                        LogBackupPath = c.String(),
                        DataBackupPath = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            // Both foreign key columns are nullable Guids, so a log row may link to either
            // settings row, both or neither, and each column gets an index. DeviceName is required
            // here and capped at 128 characters.
            CreateTable(
                "dbo.MLogPro",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        MachineName = c.String(),
                        Application = c.String(),
                        Thread = c.String(),
                        TimeStamp = c.DateTime(nullable: false),
                        LoggerName = c.String(),
                        LogLevelID = c.String(),
                        Message = c.String(),
                        Exception = c.String(),
                        DeviceName = c.String(nullable: false, maxLength: 128),
                        FtpSetting_ID = c.Guid(),
                        EthernetSetting_ID = c.Guid(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("dbo.FtpModels", t => t.FtpSetting_ID)
                .ForeignKey("dbo.EthernetModels", t => t.EthernetSetting_ID)
                .Index(t => t.FtpSetting_ID)
                .Index(t => t.EthernetSetting_ID);
            
        }
        
        public override void Down()
        {
            // Foreign keys and indexes are dropped before MLogPro itself, and the referenced
            // tables go last because the log table depended on them.
            DropForeignKey("dbo.MLogPro", "EthernetSetting_ID", "dbo.EthernetModels");
            DropForeignKey("dbo.MLogPro", "FtpSetting_ID", "dbo.FtpModels");
            DropIndex("dbo.MLogPro", new[] { "EthernetSetting_ID" });
            DropIndex("dbo.MLogPro", new[] { "FtpSetting_ID" });
            DropTable("dbo.MLogPro");
            DropTable("dbo.FtpModels");
            DropTable("dbo.EthernetModels");
        }
    }
}
