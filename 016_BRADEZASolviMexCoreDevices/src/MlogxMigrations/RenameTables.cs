/*
 * Renames the MLoX-prefixed table, the column that references it and that column's index to the
 * MLogX prefix. Down undoes the three renames in reverse order.
 */
namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class RenameTables : DbMigration
    {
        public override void Up()
        {
            RenameTable("dbo.MLoXFtps", "MLogXFtps");
            RenameColumn(table: "dbo.MLogX", name: "MLoXFtp_ID", newName: "MLogXFtp_ID");
            // The index name follows the pattern IX_ plus the column name, so it is renamed
            // together with the column.
            RenameIndex(table: "dbo.MLogX", name: "IX_MLoXFtp_ID", newName: "IX_MLogXFtp_ID");
        }
        
        public override void Down()
        {
            RenameIndex(table: "dbo.MLogX", name: "IX_MLogXFtp_ID", newName: "IX_MLoXFtp_ID");
            RenameColumn(table: "dbo.MLogX", name: "MLogXFtp_ID", newName: "MLoXFtp_ID");
            RenameTable("dbo.MLogXFtps", "MLoXFtps");
        }
    }
}
