namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddingPrefixCol : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddingPrefixCol));
        
        string IMigrationMetadata.Id
        {
            get { return "201907120614542_AddingPrefixCol"; }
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
