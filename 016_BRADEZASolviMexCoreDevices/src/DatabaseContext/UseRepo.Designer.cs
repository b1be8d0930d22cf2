namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class UseRepo : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(UseRepo));
        
        string IMigrationMetadata.Id
        {
            get { return "202012180948466_UseRepo"; }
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
