namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class AddMAC : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.MlogProEthernets", "MacAdress", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.MlogProEthernets", "MacAdress");
        }
    }
}
