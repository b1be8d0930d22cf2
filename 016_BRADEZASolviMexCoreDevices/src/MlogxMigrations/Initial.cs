/*
 * Defines the first database schema for the device records. It uses four tables: a central MLogX
 * table that can point to one row in each of an Ethernet, a GPRS and an FTP settings table through
 * Guid foreign keys. Up creates the tables with their keys and indexes. Down undoes this by
 * removing the constraints and indexes before the tables they depend on.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System;
    using System.Data.Entity.Infrastructure.Annotations;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    
    public partial class Initial : DbMigration
    {
        /// <summary>
        /// Only the MLogX key is marked as identity, so the database generates it; the other three
        /// tables expect the caller to supply their Guid keys on insert.
        /// </summary>
        public override void Up()
        {
            // String columns declared without length or nullable arguments, here and below, are
            // nullable and have no length limit.
            CreateTable(
                "dbo.MLogXEthernets",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        PrimaryIP = c.String(),
                        SecondaryIP = c.String(),
                        DNS = c.String(),
                        Gateway = c.String(),
                        SubnetMask = c.String(),
                        DHCP = c.Boolean(nullable: false),
                        MACAddress = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            // The three link columns are Guids with no nullable argument, so they accept null and
            // a device can exist without Ethernet, GPRS or FTP settings. Each link column gets its
            // own foreign key and its own index.
            CreateTable(
                "dbo.MLogX",
                c => new
                    {
                        ID = c.Guid(nullable: false, identity: true),
                        Name = c.String(),
                        CompanyName = c.String(),
                        CreatedByName = c.String(),
                        DataMode = c.Int(nullable: false),
                        MeterNo = c.String(),
                        ActivationCode = c.String(),
                        CreateDate = c.DateTime(nullable: false),
                        LastModified = c.DateTime(nullable: false),
                        CompanyGuid = c.String(),
                        MLogXEthernet_ID = c.Guid(),
                        MLogXGprs_ID = c.Guid(),
                        MLoXFtp_ID = c.Guid(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("dbo.MLogXEthernets", t => t.MLogXEthernet_ID)
                .ForeignKey("dbo.MLogXGprs", t => t.MLogXGprs_ID)
                .ForeignKey("dbo.MLoXFtps", t => t.MLoXFtp_ID)
                .Index(t => t.MLogXEthernet_ID)
                .Index(t => t.MLogXGprs_ID)
                .Index(t => t.MLoXFtp_ID);
            
            CreateTable(
                "dbo.MLogXGprs",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        PrimaryAPN = c.String(),
                        PrimaryAPNUser = c.String(),
                        PrimaryAPNPass = c.String(),
                        BackupAPNPort = c.Int(nullable: false),
                        BackupAPN = c.String(),
                        BackupAPNUser = c.String(),
                        BackupAPNPass = c.String(),
                        BackupAPNPort1 = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            // Retry, Interval, Port and both flags are non-null columns with no default, so every
            // inserted row must give them values.
            CreateTable(
                "dbo.MLoXFtps",
                c => new
                    {
                        ID = c.Guid(nullable: false),
                        Retry = c.Int(nullable: false),
                        Interval = c.Double(nullable: false),
                        Server = c.String(),
                        Port = c.Int(nullable: false),
                        Username = c.String(),
                        Password = c.String(),
                        TryOneftp = c.Boolean(nullable: false),
                        AutoSwitch = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first because the referenced tables cannot be dropped while
            // MLogX constraints still point at them; the indexes on the link columns follow.
            DropForeignKey("dbo.MLogX", "MLoXFtp_ID", "dbo.MLoXFtps");
            DropForeignKey("dbo.MLogX", "MLogXGprs_ID", "dbo.MLogXGprs");
            DropForeignKey("dbo.MLogX", "MLogXEthernet_ID", "dbo.MLogXEthernets");
            DropIndex("dbo.MLogX", new[] { "MLoXFtp_ID" });
            DropIndex("dbo.MLogX", new[] { "MLogXGprs_ID" });
            DropIndex("dbo.MLogX", new[] { "MLogXEthernet_ID" });
            // Once no constraints remain, the tables are dropped in the reverse of the order Up
            // created them.
            DropTable("dbo.MLoXFtps");
            DropTable("dbo.MLogXGprs");
            DropTable("dbo.MLogX");
            DropTable("dbo.MLogXEthernets");
        }
    }
}
