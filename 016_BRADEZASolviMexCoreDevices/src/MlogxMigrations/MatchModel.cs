/*
 * Changes the SQL Server schema of the MLogX, MLogXEthernets, MLogXFtps, MLogXGprs and
 * MLogXSettings tables when the Entity Framework migrator applies or reverts this migration. Up
 * loosens the link from MLogX to MLogXSettings, rebuilds the settings key, adds the columns the
 * model maps and drops others; Down reverses each step. The calls only queue operations, which run
 * in the written order. That order matters wherever a key, an index and a column depend on each
 * other.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class MatchModel : DbMigration
    {
        /// <summary>
        /// Brings the tables the earlier migrations create to the columns the model maps: a logger
        /// may be stored without settings, and the settings key gets its identity default.
        /// </summary>
        public override void Up()
        {
            // The foreign key and then its index must go first: the key references the
            // MLogXSettings primary key that is dropped next, and the index covers
            // MLogXSettings_ID, which is altered below.
            DropForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings");
            DropIndex("dbo.MLogX", new[] { "MLogXSettings_ID" });
            // SQL Server cannot alter ID while the primary key covers it; the key is added back
            // once ID has its identity default.
            DropPrimaryKey("dbo.MLogXSettings");
            // The values in PrimaryIP, SecondaryIP, DHCP and MACAddress, dropped below, are not
            // copied into the new columns, which start null or false.
            AddColumn("dbo.MLogXEthernets", "DNS2", c => c.String());
            AddColumn("dbo.MLogXEthernets", "Adress", c => c.String());
            // The generator gives non-nullable columns added to filled tables a default (false, 0
            // or 0.0, and a fixed date for Inserted), so existing rows take these values.
            AddColumn("dbo.MLogXEthernets", "UseDhcp", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXEthernets", "MacAdress", c => c.String());
            AddColumn("dbo.MLogX", "HWVersion", c => c.String());
            AddColumn("dbo.MLogX", "FWVersion", c => c.String());
            AddColumn("dbo.MLogX", "TelnetPassword", c => c.String());
            AddColumn("dbo.MLogX", "ConstructionYear", c => c.Int(nullable: false));
            AddColumn("dbo.MLogX", "SerialNumber", c => c.String());
            AddColumn("dbo.MLogX", "Inserted", c => c.DateTime(nullable: false));
            AddColumn("dbo.MLogX", "User", c => c.String());
            // Server and Interval are dropped below without their values being copied, so Address
            // and UploadInterval start null and 0.
            AddColumn("dbo.MLogXFtps", "UploadInterval", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXFtps", "UploadTimeout", c => c.Double(nullable: false));
            AddColumn("dbo.MLogXFtps", "Address", c => c.String());
            AddColumn("dbo.MLogXFtps", "UsePassiveMode", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXFtps", "UseSsl", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXGprs", "Username", c => c.String());
            AddColumn("dbo.MLogXGprs", "Password", c => c.String());
            AddColumn("dbo.MLogXGprs", "DNSAdress", c => c.String());
            AddColumn("dbo.MLogXGprs", "SignalStrength", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXGprs", "Imei", c => c.String());
            AddColumn("dbo.MLogXGprs", "Apn", c => c.String());
            AddColumn("dbo.MLogXGprs", "Pin", c => c.String());
            AddColumn("dbo.MLogXGprs", "IpAdress", c => c.String());
            // The M-Bus, NTP and SD card settings start at 0, null, false and 0.0 in rows already
            // stored.
            AddColumn("dbo.MLogXSettings", "MBusPort", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXSettings", "MBusBaudrate", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXSettings", "NTPAdress", c => c.String());
            AddColumn("dbo.MLogXSettings", "IsDailyScanning", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXSettings", "SDCleanupIntervall", c => c.Double(nullable: false));
            // Without a length this column becomes nvarchar(max), lifting the 9-character limit
            // that Down sets.
            AlterColumn("dbo.MLogX", "OrderNumber", c => c.String());
            // This is altered while its index and foreign key are dropped, because SQL Server
            // refuses to alter a column that an index depends on.
            AlterColumn("dbo.MLogX", "MLogXSettings_ID", c => c.Guid());
            // newsequentialid() lets SQL Server create rising GUIDs for new settings rows; it is
            // valid only as a column default.
            AlterColumn("dbo.MLogXSettings", "ID", c => c.Guid(nullable: false, identity: true, defaultValueSql: "newsequentialid()"));
            AddPrimaryKey("dbo.MLogXSettings", "ID");
            // The index and foreign key come back only after both key columns have their final
            // types.
            CreateIndex("dbo.MLogX", "MLogXSettings_ID");
            // Without cascadeDelete, SQL Server rejects deleting a settings row that a logger
            // still references; Down restores the cascading key.
            AddForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings", "ID");
            // Dropping these columns loses their stored values; Down adds them back empty or at a
            // default.
            DropColumn("dbo.MLogXEthernets", "PrimaryIP");
            DropColumn("dbo.MLogXEthernets", "SecondaryIP");
            DropColumn("dbo.MLogXEthernets", "DHCP");
            DropColumn("dbo.MLogXEthernets", "MACAddress");
            DropColumn("dbo.MLogX", "CompanyName");
            DropColumn("dbo.MLogX", "CreatedByName");
            DropColumn("dbo.MLogX", "DataMode");
            DropColumn("dbo.MLogX", "MeterNo");
            DropColumn("dbo.MLogX", "ActivationCode");
            DropColumn("dbo.MLogX", "CreateDate");
            DropColumn("dbo.MLogX", "CompanyGuid");
            DropColumn("dbo.MLogXFtps", "Retry");
            DropColumn("dbo.MLogXFtps", "Interval");
            DropColumn("dbo.MLogXFtps", "Server");
            DropColumn("dbo.MLogXFtps", "TryOneftp");
            DropColumn("dbo.MLogXFtps", "AutoSwitch");
            // The primary and backup APN data is not moved into Apn, Username or Password, which
            // start null.
            DropColumn("dbo.MLogXGprs", "PrimaryAPN");
            DropColumn("dbo.MLogXGprs", "PrimaryAPNUser");
            DropColumn("dbo.MLogXGprs", "PrimaryAPNPass");
            DropColumn("dbo.MLogXGprs", "BackupAPNPort");
            DropColumn("dbo.MLogXGprs", "BackupAPN");
            DropColumn("dbo.MLogXGprs", "BackupAPNUser");
            DropColumn("dbo.MLogXGprs", "BackupAPNPass");
            DropColumn("dbo.MLogXGprs", "BackupAPNPort1");
            // The last columns of MLogXSettings are dropped after its key and the link to it are
            // rebuilt, since neither depends on them.
            DropColumn("dbo.MLogXSettings", "RemotePort");
            DropColumn("dbo.MLogXSettings", "Delay");
            DropColumn("dbo.MLogXSettings", "RemoteHostname");
            DropColumn("dbo.MLogXSettings", "AllowAnonymousConnection");
            DropColumn("dbo.MLogXSettings", "ConnectionTimeout");
        }
        
        /// <summary>
        /// Reverses Up in the opposite order, and rebuilds the settings key and the cascading link
        /// only after the key columns have their former types.
        /// </summary>
        public override void Down()
        {
            // The columns come back without their former values; the non-nullable ones get the
            // generator's default.
            AddColumn("dbo.MLogXSettings", "ConnectionTimeout", c => c.Double(nullable: false));
            AddColumn("dbo.MLogXSettings", "AllowAnonymousConnection", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXSettings", "RemoteHostname", c => c.String(maxLength: 45));
            AddColumn("dbo.MLogXSettings", "Delay", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXSettings", "RemotePort", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXGprs", "BackupAPNPort1", c => c.String());
            AddColumn("dbo.MLogXGprs", "BackupAPNPass", c => c.String());
            AddColumn("dbo.MLogXGprs", "BackupAPNUser", c => c.String());
            AddColumn("dbo.MLogXGprs", "BackupAPN", c => c.String());
            AddColumn("dbo.MLogXGprs", "BackupAPNPort", c => c.Int(nullable: false));
            AddColumn("dbo.MLogXGprs", "PrimaryAPNPass", c => c.String());
            AddColumn("dbo.MLogXGprs", "PrimaryAPNUser", c => c.String());
            AddColumn("dbo.MLogXGprs", "PrimaryAPN", c => c.String());
            AddColumn("dbo.MLogXFtps", "AutoSwitch", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXFtps", "TryOneftp", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXFtps", "Server", c => c.String());
            AddColumn("dbo.MLogXFtps", "Interval", c => c.Double(nullable: false));
            AddColumn("dbo.MLogXFtps", "Retry", c => c.Int(nullable: false));
            AddColumn("dbo.MLogX", "CompanyGuid", c => c.String());
            AddColumn("dbo.MLogX", "CreateDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.MLogX", "ActivationCode", c => c.String());
            AddColumn("dbo.MLogX", "MeterNo", c => c.String());
            AddColumn("dbo.MLogX", "DataMode", c => c.Int(nullable: false));
            AddColumn("dbo.MLogX", "CreatedByName", c => c.String());
            AddColumn("dbo.MLogX", "CompanyName", c => c.String());
            AddColumn("dbo.MLogXEthernets", "MACAddress", c => c.String());
            AddColumn("dbo.MLogXEthernets", "DHCP", c => c.Boolean(nullable: false));
            AddColumn("dbo.MLogXEthernets", "SecondaryIP", c => c.String());
            AddColumn("dbo.MLogXEthernets", "PrimaryIP", c => c.String());
            // This follows the same order as Up: foreign key, then index, then primary key, before
            // the two key columns can be altered.
            DropForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings");
            DropIndex("dbo.MLogX", new[] { "MLogXSettings_ID" });
            DropPrimaryKey("dbo.MLogXSettings");
            // This removes the identity default, so new settings rows then need their ID from the
            // application.
            AlterColumn("dbo.MLogXSettings", "ID", c => c.Guid(nullable: false));
            // This fails while any logger has no settings, so such rows must be given settings or
            // removed first.
            AlterColumn("dbo.MLogX", "MLogXSettings_ID", c => c.Guid(nullable: false));
            // This fails while any OrderNumber is longer than 9 characters, because SQL Server
            // does not truncate values on ALTER COLUMN.
            AlterColumn("dbo.MLogX", "OrderNumber", c => c.String(maxLength: 9));
            DropColumn("dbo.MLogXSettings", "SDCleanupIntervall");
            DropColumn("dbo.MLogXSettings", "IsDailyScanning");
            DropColumn("dbo.MLogXSettings", "NTPAdress");
            DropColumn("dbo.MLogXSettings", "MBusBaudrate");
            DropColumn("dbo.MLogXSettings", "MBusPort");
            DropColumn("dbo.MLogXGprs", "IpAdress");
            DropColumn("dbo.MLogXGprs", "Pin");
            DropColumn("dbo.MLogXGprs", "Apn");
            DropColumn("dbo.MLogXGprs", "Imei");
            DropColumn("dbo.MLogXGprs", "SignalStrength");
            DropColumn("dbo.MLogXGprs", "DNSAdress");
            DropColumn("dbo.MLogXGprs", "Password");
            DropColumn("dbo.MLogXGprs", "Username");
            DropColumn("dbo.MLogXFtps", "UseSsl");
            DropColumn("dbo.MLogXFtps", "UsePassiveMode");
            DropColumn("dbo.MLogXFtps", "Address");
            DropColumn("dbo.MLogXFtps", "UploadTimeout");
            DropColumn("dbo.MLogXFtps", "UploadInterval");
            DropColumn("dbo.MLogX", "User");
            DropColumn("dbo.MLogX", "Inserted");
            DropColumn("dbo.MLogX", "SerialNumber");
            DropColumn("dbo.MLogX", "ConstructionYear");
            DropColumn("dbo.MLogX", "TelnetPassword");
            DropColumn("dbo.MLogX", "FWVersion");
            DropColumn("dbo.MLogX", "HWVersion");
            DropColumn("dbo.MLogXEthernets", "MacAdress");
            DropColumn("dbo.MLogXEthernets", "UseDhcp");
            DropColumn("dbo.MLogXEthernets", "Adress");
            DropColumn("dbo.MLogXEthernets", "DNS2");
            // The key, index and foreign key are rebuilt only after ID and MLogXSettings_ID have
            // their former types.
            AddPrimaryKey("dbo.MLogXSettings", "ID");
            CreateIndex("dbo.MLogX", "MLogXSettings_ID");
            // With cascadeDelete, deleting a settings row deletes every logger that references it.
            AddForeignKey("dbo.MLogX", "MLogXSettings_ID", "dbo.MLogXSettings", "ID", cascadeDelete: true);
        }
    }
}
