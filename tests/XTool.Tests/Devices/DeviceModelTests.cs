using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace XTool.Tests.Devices
{
    public class DeviceModelTests
    {
        private static readonly XNamespace edmx = "http://schemas.microsoft.com/ado/2009/11/edmx";

        /// <summary>
        /// The EDMX that EF6 builds for the context on SQL Server 2012 or later, without connecting.
        /// </summary>
        private static XDocument Model(Type context)
        {
            using (var instance = new DbContextInfo(context, new DbProviderInfo("System.Data.SqlClient", "2012")).CreateInstance())
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
                {
                    EdmxWriter.WriteEdmx(instance, writer);
                }
                stream.Position = 0;
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// The migration's Target as EF6 reads it: base64 of the gzipped EDMX.
        /// </summary>
        private static XDocument Target(Type migration)
        {
            var metadata = (IMigrationMetadata)Activator.CreateInstance(migration);
            using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(metadata.Target)), CompressionMode.Decompress))
            {
                return XDocument.Load(gzip);
            }
        }

        [Fact]
        public void ContextsBuildTheirSqlServerModelAndEveryMigrationHasItsTarget()
        {
            var assembly = typeof(MLogXContext).Assembly;
            XDocument mlogx = Model(typeof(MLogXContext));
            XDocument mlogpro = Model(assembly.GetType("BRADEZA.SolviMex.Core.Devices.DatabaseContext.MLogProContext"));

            var tables = mlogpro.Descendants().Where(e => e.Name.LocalName == "EntitySet" && e.Attribute("Table") != null)
                .Select(e => e.Attribute("Table").Value).OrderBy(t => t);
            Assert.Equal(new[] { "MLogCloudPro", "MlogProEthernets", "MlogProFtps" }, tables);
            Assert.Contains(mlogpro.Descendants(), e => e.Name.LocalName == "Property" && (string)e.Attribute("Name") == "Discriminator");

            var migrations = assembly.GetTypes().Where(t => typeof(DbMigration).IsAssignableFrom(t))
                .OrderBy(t => ((IMigrationMetadata)Activator.CreateInstance(t)).Id).ToList();
            Assert.Equal(12, migrations.Count);
            foreach (var migration in migrations)
            {
                Assert.Equal(edmx + "Edmx", Target(migration).Root.Name);
            }

            // The last migration of each context describes the model as it is: no pending changes.
            Assert.True(XNode.DeepEquals(mlogx, Target(migrations.Last(t => t.Namespace.EndsWith(".MlogxMigrations")))));
            Assert.True(XNode.DeepEquals(mlogpro.Root.Descendants(edmx + "StorageModels").Single(),
                Target(migrations.Last(t => t.Namespace.EndsWith(".DatabaseContext"))).Root.Descendants(edmx + "StorageModels").Single()));
        }
    }
}
