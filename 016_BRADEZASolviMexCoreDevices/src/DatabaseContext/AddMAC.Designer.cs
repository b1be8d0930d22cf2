namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddMAC : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddMAC));
        
        string IMigrationMetadata.Id
        {
            get { return "202012210741532_AddMAC"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
