namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class MatchModel : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(MatchModel));

        string IMigrationMetadata.Id
        {
            get { return "202612141233437_MatchModel"; }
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
