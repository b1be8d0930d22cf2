namespace BRADEZA.SolviMex.Core.Devices.MlogxMigrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class SetSimColAsString : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(SetSimColAsString));

        string IMigrationMetadata.Id
        {
            get { return "202102180833095_SetSimColAsString"; }
        }

        string IMigrationMetadata.Source
        {
            get { return Resources.GetString("Source"); }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
