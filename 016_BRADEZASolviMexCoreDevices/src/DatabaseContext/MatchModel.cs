/*
 * Changes the SQL Server schema of the MLogCloudPro, MlogProEthernets and MlogProFtps tables when
 * the Entity Framework migrator applies or reverts this migration. Up adds and drops columns,
 * rebuilds the MLogCloudPro key and links that table twice to MlogProFtps, and Down undoes these
 * steps in reverse order. Each call only queues an operation, and the migrator turns the queue
 * into SQL that runs in the written order. Steps that depend on one another must therefore keep
 * their order.
 */
namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class MatchModel : DbMigration
    {
        /// <summary>
        /// Brings the tables the earlier migrations create to the columns the model maps, with the
        /// discriminator of both device types, and gives the device key its identity default.
        /// </summary>
        public override void Up()
        {
            // The key constraint has to go before ID is altered, because SQL Server will not alter
            // a column that a primary key covers; it is added back once ID has its new definition.
            DropPrimaryKey("dbo.MLogCloudPro");
            AddColumn("dbo.MlogProEthernets", "Gateway", c => c.String());
            AddColumn("dbo.MlogProEthernets", "DNS", c => c.String());
            AddColumn("dbo.MlogProEthernets", "DNS2", c => c.String());
            AddColumn("dbo.MlogProEthernets", "SubnetMask", c => c.String());
            AddColumn("dbo.MlogProEthernets", "Adress", c => c.String());
            // The SQL Server generator gives non-nullable columns added to a table with rows a
            // default (false here, 0 for Port, a fixed date for Inserted and LastModified), so the
            // ALTER succeeds on filled tables.
            AddColumn("dbo.MlogProEthernets", "UseDhcp", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogCloudPro", "InternalFtpPassword", c => c.String());
            AddColumn("dbo.MLogCloudPro", "RootPassword", c => c.String());
            AddColumn("dbo.MLogCloudPro", "ExternPassword", c => c.String());
            AddColumn("dbo.MLogCloudPro", "Name", c => c.String());
            AddColumn("dbo.MLogCloudPro", "SerialNumber", c => c.String());
            AddColumn("dbo.MLogCloudPro", "OrderNumber", c => c.String());
            AddColumn("dbo.MLogCloudPro", "Inserted", c => c.DateTime(nullable: false));
            AddColumn("dbo.MLogCloudPro", "LastModified", c => c.DateTime(nullable: false));
            AddColumn("dbo.MLogCloudPro", "User", c => c.String());
            // This column is required and holds at most 128 characters; rows already stored get an
            // empty string from the generated default.
            AddColumn("dbo.MLogCloudPro", "Discriminator", c => c.String(nullable: false, maxLength: 128));
            AddColumn("dbo.MLogCloudPro", "FtpSetting_ID", c => c.Guid());
            AddColumn("dbo.MlogProFtps", "Username", c => c.String());
            AddColumn("dbo.MlogProFtps", "Port", c => c.Int(nullable: false));
            AddColumn("dbo.MlogProFtps", "Password", c => c.String());
            // With identity: true and newsequentialid(), SQL Server creates the key of each new
            // row, and the GUIDs it hands out rise in order.
            AlterColumn("dbo.MLogCloudPro", "ID", c => c.Guid(nullable: false, identity: true, defaultValueSql: "newsequentialid()"));
            // This column is now nullable, so a device row may exist without a link to
            // MlogProFtps.
            AlterColumn("dbo.MLogCloudPro", "MlogProFtp_ID", c => c.Guid());
            AddPrimaryKey("dbo.MLogCloudPro", "ID");
            // Both link columns get an index, and both point at the same MlogProFtps key.
            CreateIndex("dbo.MLogCloudPro", "MlogProFtp_ID");
            CreateIndex("dbo.MLogCloudPro", "FtpSetting_ID");
            // Neither foreign key cascades, so SQL Server rejects deleting an MlogProFtps row that
            // a device still references.
            AddForeignKey("dbo.MLogCloudPro", "MlogProFtp_ID", "dbo.MlogProFtps", "ID");
            AddForeignKey("dbo.MLogCloudPro", "FtpSetting_ID", "dbo.MlogProFtps", "ID");
            // Dropping these columns loses their data; Down adds them back empty or at a default,
            // so a rollback does not bring the values back.
            DropColumn("dbo.MlogProEthernets", "DeviceName");
            DropColumn("dbo.MlogProEthernets", "ConnectionField");
            DropColumn("dbo.MlogProEthernets", "IpAddress");
            DropColumn("dbo.MlogProEthernets", "Port");
            DropColumn("dbo.MlogProEthernets", "DeviceType");
            DropColumn("dbo.MlogProEthernets", "IsPortTest");
            DropColumn("dbo.MLogCloudPro", "MachineName");
            DropColumn("dbo.MLogCloudPro", "Application");
            DropColumn("dbo.MLogCloudPro", "Thread");
            DropColumn("dbo.MLogCloudPro", "TimeStamp");
            DropColumn("dbo.MLogCloudPro", "LoggerName");
            DropColumn("dbo.MLogCloudPro", "LogLevelID");
            DropColumn("dbo.MLogCloudPro", "Message");
            DropColumn("dbo.MLogCloudPro", "Exception");
            DropColumn("dbo.MLogCloudPro", "DeviceName");
            DropColumn("dbo.MlogProFtps", "DeviceName");
            DropColumn("dbo.MlogProFtps", "LogDeleteDate");
            DropColumn("dbo.MlogProFtps", "LogBackupPath");
            DropColumn("dbo.MlogProFtps", "DataBackupPath");
        }
        
        /// <summary>
        /// Reverses Up in the opposite order: the columns that Up removed come back first, then the
        /// keys and indexes that Up added are dropped before the key columns are reset.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.MlogProFtps", "DataBackupPath", c => c.String());
            AddColumn("dbo.MlogProFtps", "LogBackupPath", c => c.String());
            AddColumn("dbo.MlogProFtps", "LogDeleteDate", c => c.Int(nullable: false));
            AddColumn("dbo.MlogProFtps", "DeviceName", c => c.String());
            // This column is required again, so existing rows get an empty string from the
            // generated default.
            AddColumn("dbo.MLogCloudPro", "DeviceName", c => c.String(nullable: false, maxLength: 128));
            AddColumn("dbo.MLogCloudPro", "Exception", c => c.String());
            AddColumn("dbo.MLogCloudPro", "Message", c => c.String());
            AddColumn("dbo.MLogCloudPro", "LogLevelID", c => c.String());
            AddColumn("dbo.MLogCloudPro", "LoggerName", c => c.String());
            AddColumn("dbo.MLogCloudPro", "TimeStamp", c => c.DateTime(nullable: false));
            AddColumn("dbo.MLogCloudPro", "Thread", c => c.String());
            AddColumn("dbo.MLogCloudPro", "Application", c => c.String());
            AddColumn("dbo.MLogCloudPro", "MachineName", c => c.String());
            AddColumn("dbo.MlogProEthernets", "IsPortTest", c => c.Boolean(nullable: false));
            AddColumn("dbo.MlogProEthernets", "DeviceType", c => c.String());
            AddColumn("dbo.MlogProEthernets", "Port", c => c.String());
            AddColumn("dbo.MlogProEthernets", "IpAddress", c => c.String());
            AddColumn("dbo.MlogProEthernets", "ConnectionField", c => c.String());
            AddColumn("dbo.MlogProEthernets", "DeviceName", c => c.String());
            // The foreign keys must go before the indexes under them, and all of these before the
            // primary key is dropped and ID is altered.
            DropForeignKey("dbo.MLogCloudPro", "FtpSetting_ID", "dbo.MlogProFtps");
            DropForeignKey("dbo.MLogCloudPro", "MlogProFtp_ID", "dbo.MlogProFtps");
            DropIndex("dbo.MLogCloudPro", new[] { "FtpSetting_ID" });
            DropIndex("dbo.MLogCloudPro", new[] { "MlogProFtp_ID" });
            DropPrimaryKey("dbo.MLogCloudPro");
            // Making this column NOT NULL fails while any row has no MlogProFtp_ID, so such rows
            // must be linked or removed before rolling back.
            AlterColumn("dbo.MLogCloudPro", "MlogProFtp_ID", c => c.Guid(nullable: false));
            // This removes the identity default, so new rows then need their ID from the
            // application.
            AlterColumn("dbo.MLogCloudPro", "ID", c => c.Guid(nullable: false));
            DropColumn("dbo.MlogProFtps", "Password");
            DropColumn("dbo.MlogProFtps", "Port");
            DropColumn("dbo.MlogProFtps", "Username");
            DropColumn("dbo.MLogCloudPro", "FtpSetting_ID");
            DropColumn("dbo.MLogCloudPro", "Discriminator");
            DropColumn("dbo.MLogCloudPro", "User");
            DropColumn("dbo.MLogCloudPro", "LastModified");
            DropColumn("dbo.MLogCloudPro", "Inserted");
            DropColumn("dbo.MLogCloudPro", "OrderNumber");
            DropColumn("dbo.MLogCloudPro", "SerialNumber");
            DropColumn("dbo.MLogCloudPro", "Name");
            DropColumn("dbo.MLogCloudPro", "ExternPassword");
            DropColumn("dbo.MLogCloudPro", "RootPassword");
            DropColumn("dbo.MLogCloudPro", "InternalFtpPassword");
            DropColumn("dbo.MlogProEthernets", "UseDhcp");
            DropColumn("dbo.MlogProEthernets", "Adress");
            DropColumn("dbo.MlogProEthernets", "SubnetMask");
            DropColumn("dbo.MlogProEthernets", "DNS2");
            DropColumn("dbo.MlogProEthernets", "DNS");
            DropColumn("dbo.MlogProEthernets", "Gateway");
            // The key is added back over the plain ID column only after every column change is
            // done.
            AddPrimaryKey("dbo.MLogCloudPro", "ID");
        }
    }
}
