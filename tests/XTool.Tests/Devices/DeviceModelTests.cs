/*
 * Checks the Entity Framework 6 models of the device contexts against their code-first migrations
 * without a database server. Model builds a context's EDMX offline for SQL Server, and Target
 * unpacks the EDMX that a migration stores. The first test compares the two and counts the
 * migrations. The second test prepares each migration chain's operations with Operations, the way
 * DbMigrator orders them, and applies them to Database, an in-memory model of an empty SQL Server
 * database that fails an assertion wherever SQL Server would refuse a statement. It then compares
 * that model's Describe lines with the context's store model and runs every Down in reverse until
 * no table is left.
 */
using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.SqlServer;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace XTool.Tests.Devices
{
    public class DeviceModelTests
    {
        /// <summary>
        /// These are the namespaces of EF6's version 3 EDMX and of its store schema (SSDL); every
        /// element lookup below goes through them, so metadata of another schema version would
        /// match nothing.
        /// </summary>
        private static readonly XNamespace edmx = "http://schemas.microsoft.com/ado/2009/11/edmx";
        private static readonly XNamespace ssdl = "http://schemas.microsoft.com/ado/2009/11/edm/ssdl";

        /// <summary>
        /// The EDMX that EF6 builds for the context on SQL Server 2012 or later, without connecting.
        /// </summary>
        private static XDocument Model(Type context)
        {
            // DbProviderInfo fixes the provider and the manifest token 2012, so the model is built
            // for SQL Server without opening a connection; the context instance is disposed along
            // with the stream.
            using (var instance = new DbContextInfo(context, new DbProviderInfo("System.Data.SqlClient", "2012")).CreateInstance())
            using (var stream = new MemoryStream())
            {
                // The writer must be disposed before the stream is read so its buffered output is
                // flushed; the position is then reset to 0 so the load starts at the beginning.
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
            // Each migration class is created through its parameterless constructor; its Target is
            // base64 text that is decoded and then gunzipped into the EDMX XML.
            var metadata = (IMigrationMetadata)Activator.CreateInstance(migration);
            using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(metadata.Target)), CompressionMode.Decompress))
            {
                return XDocument.Load(gzip);
            }
        }

        [Fact]
        public void ContextsBuildTheirSqlServerModelAndEveryMigrationHasItsTarget()
        {
            // MLogProContext is looked up by its full name in the same assembly as MLogXContext.
            var assembly = typeof(MLogXContext).Assembly;
            XDocument mlogx = Model(typeof(MLogXContext));
            XDocument mlogpro = Model(assembly.GetType("BRADEZA.SolviMex.Core.Devices.DatabaseContext.MLogProContext"));

            // The table names of all EntitySets with a Table attribute, sorted, must be exactly
            // these three; a Discriminator property shows that several entity types share one
            // table.
            var tables = mlogpro.Descendants().Where(e => e.Name.LocalName == "EntitySet" && e.Attribute("Table") != null)
                .Select(e => e.Attribute("Table").Value).OrderBy(t => t);
            Assert.Equal(new[] { "MLogCloudPro", "MlogProEthernets", "MlogProFtps" }, tables);
            Assert.Contains(mlogpro.Descendants(), e => e.Name.LocalName == "Property" && (string)e.Attribute("Name") == "Discriminator");

            // Every DbMigration in the assembly counts, across both chains. EF migration Ids start
            // with a timestamp, so ordering by Id gives their creation order.
            var migrations = assembly.GetTypes().Where(t => typeof(DbMigration).IsAssignableFrom(t))
                .OrderBy(t => ((IMigrationMetadata)Activator.CreateInstance(t)).Id).ToList();
            Assert.Equal(14, migrations.Count);
            foreach (var migration in migrations)
            {
                // Every stored Target must decompress to a document whose root is edmx:Edmx.
                Assert.Equal(edmx + "Edmx", Target(migration).Root.Name);
            }

            // The last migration of each context describes the model as it is: no pending changes.
            Assert.True(XNode.DeepEquals(mlogx, Target(migrations.Last(t => t.Namespace.EndsWith(".MlogxMigrations")))));
            // For MLogProContext only the StorageModels sections are compared, so the conceptual
            // and mapping parts may differ from that target while the tables must match exactly.
            // Last takes the greatest Id in the namespace.
            Assert.True(XNode.DeepEquals(mlogpro.Root.Descendants(edmx + "StorageModels").Single(),
                Target(migrations.Last(t => t.Namespace.EndsWith(".DatabaseContext"))).Root.Descendants(edmx + "StorageModels").Single()));
        }

        /// <summary>
        /// Each chain as the program's initializer applies it (the migrations of the configuration's namespace in
        /// the order of their Id, scripted by EF's SQL Server generator) on an empty database, then taken down again.
        /// </summary>
        [Theory]
        [InlineData("MlogxMigrations.Configuration", "DatabaseContext.MLogXContext")]
        [InlineData("DatabaseContext.ProductionConfiguration", "DatabaseContext.ProductionContext")]
        public void EachMigrationChainCreatesTheTablesAndColumnsItsModelMaps(string configuration, string context)
        {
            // The configuration type is used only for its namespace, which selects the chain;
            // ordering by Id gives the order in which the initializer applies it.
            var assembly = typeof(MLogXContext).Assembly;
            var space = assembly.GetType("BRADEZA.SolviMex.Core.Devices." + configuration).Namespace;
            var migrations = assembly.GetTypes().Where(t => t.Namespace == space && typeof(DbMigration).IsAssignableFrom(t))
                .OrderBy(t => ((IMigrationMetadata)Activator.CreateInstance(t)).Id).ToList();
            var database = new Database();
            foreach (var migration in migrations)
            {
                // Each Up receives its own Target so that foreign keys without principal columns
                // can take them from the model that migration produces.
                database.Apply(Operations(migration, true, Target(migration)));
            }

            // The expected state is the store schema (SSDL) of the context the chain belongs to.
            XElement model = Model(assembly.GetType("BRADEZA.SolviMex.Core.Devices." + context)).Descendants(ssdl + "Schema").Single();
            List<string> expected = Describe(model), actual = database.Describe();
            // Lines expected but not produced are reported as missing, and produced but not
            // expected as extra; an empty text means both sides agree.
            var difference = string.Join("\n", expected.Except(actual).Select(l => "missing " + l).Concat(actual.Except(expected).Select(l => "extra " + l)));
            Assert.True(difference.Length == 0, difference);

            // Down runs from the last migration to the first. Each Down gets the Target of the
            // migration before it, because that is the model the database returns to; the first
            // Down gets null, so its principal columns must come from tables created in the same
            // operation list.
            for (var i = migrations.Count - 1; i >= 0; i--)
            {
                database.Apply(Operations(migrations[i], false, i > 0 ? Target(migrations[i - 1]) : null));
            }
            Assert.Empty(database.Tables);
        }

        /// <summary>
        /// The operations of Up or Down as DbMigrator runs them: a foreign key without principal columns gets the
        /// key of its principal from the target model or from the table the migration creates, and the keys of
        /// tables created in the migration come last. EF's SQL Server generator must script them.
        /// </summary>
        private static List<MigrationOperation> Operations(Type type, bool up, XDocument target)
        {
            // Up and Down only record operations into DbMigration's non-public Operations
            // property; nothing runs against a database, and reflection reads the recorded list.
            var migration = (DbMigration)Activator.CreateInstance(type);
            if (up)
            {
                migration.Up();
            }
            else
            {
                migration.Down();
            }
            var operations = ((IEnumerable<MigrationOperation>)typeof(DbMigration)
                .GetProperty("Operations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(migration)).ToList();
            var created = operations.OfType<CreateTableOperation>().ToList();
            // A foreign key whose principal columns are empty takes them from the target's
            // EntitySet whose "Schema.Table" matches the principal table, compared
            // case-insensitively, for example Schema dbo and Table MlogProFtps for
            // dbo.MlogProFtps. Failing that, it takes them from the primary key of that table's
            // CreateTable in this list; Single throws if there is none or more than one.
            foreach (var key in operations.OfType<AddForeignKeyOperation>().Where(k => !k.PrincipalColumns.Any()))
            {
                var set = target?.Descendants(ssdl + "EntitySet").SingleOrDefault(e => Same((string)e.Attribute("Schema") + "." + (string)e.Attribute("Table"), key.PrincipalTable));
                var columns = set == null ? created.Single(t => Same(t.Name, key.PrincipalTable)).PrimaryKey.Columns
                    : target.Descendants(ssdl + "EntityType").Single(e => (string)e.Attribute("Name") == (string)set.Attribute("Name"))
                        .Element(ssdl + "Key").Elements().Select(e => (string)e.Attribute("Name")).ToList();
                foreach (var column in columns)
                {
                    key.PrincipalColumns.Add(column);
                }
            }
            // Foreign keys on tables created in this migration are moved to the end in their
            // existing order, so every table exists before a key refers to it; Except removes them
            // by reference and Concat appends them again.
            var late = operations.OfType<AddForeignKeyOperation>().Where(k => created.Any(t => Same(t.Name, k.DependentTable))).ToList();
            operations = operations.Except(late).Concat(late).ToList();
            // The generator throws on any operation it cannot script for the 2008 manifest; ToList
            // forces the whole sequence to be produced, and the statements themselves are
            // discarded.
            new SqlServerMigrationSqlGenerator().Generate(operations, "2008").ToList();
            return operations;
        }

        /// <summary>
        /// Table, column and constraint names are compared ordinally and ignoring case throughout.
        /// </summary>
        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The store model as lines: each column with type, nullability and identity; each table's key, indexes and
        /// foreign keys.
        /// </summary>
        private static List<string> Describe(XElement schema)
        {
            var lines = new List<string>();
            // Maps "Self." plus the EntitySet name to "schema.table", for example dbo.MlogProFtps.
            // The lookups by EntityType name and by an End's Type both rely on each store set
            // having the same name as its type.
            var tables = schema.Descendants(ssdl + "EntitySet").ToDictionary(e => "Self." + (string)e.Attribute("Name"), e => (string)e.Attribute("Schema") + "." + (string)e.Attribute("Table"));
            foreach (var type in schema.Elements(ssdl + "EntityType"))
            {
                var table = tables["Self." + (string)type.Attribute("Name")];
                // One key line per table, for example "dbo.T key (Id)".
                lines.Add(table + " key (" + string.Join(", ", type.Element(ssdl + "Key").Elements().Select(e => (string)e.Attribute("Name"))) + ")");
                foreach (var property in type.Elements(ssdl + "Property"))
                {
                    var length = (string)property.Attribute("MaxLength");
                    // A Type of nvarchar with MaxLength 50 gives "nvarchar(50)". A missing
                    // Nullable attribute counts as null, and only an Identity
                    // StoreGeneratedPattern adds " identity".
                    lines.Add(table + "." + (string)property.Attribute("Name") + " " + (string)property.Attribute("Type") + (length == null ? "" : "(" + length + ")")
                        + ((string)property.Attribute("Nullable") == "false" ? " not null" : " null")
                        + ((string)property.Attribute("StoreGeneratedPattern") == "Identity" ? " identity" : ""));
                    // The index annotation is an attribute with the local name Index whose text
                    // contains "Name: X". Only the first such name is taken, paired with this
                    // property alone; SingleOrDefault throws if there are several such attributes.
                    var index = property.Attributes().SingleOrDefault(a => a.Name.LocalName == "Index");
                    if (index != null)
                    {
                        lines.Add(table + " index " + Regex.Match(index.Value, @"Name: (\w+)").Groups[1].Value + " (" + (string)property.Attribute("Name") + ")");
                    }
                }
            }
            // Each association becomes one foreign key line. end finds the End element for a role,
            // whose Type is the "Self." key of tables; the key cascades when the principal's End
            // carries OnDelete.
            foreach (var association in schema.Elements(ssdl + "Association"))
            {
                Func<string, XElement> end = role => association.Elements(ssdl + "End").Single(e => (string)e.Attribute("Role") == role);
                var principal = association.Descendants(ssdl + "Principal").Single();
                var dependent = association.Descendants(ssdl + "Dependent").Single();
                lines.Add(Key(tables[(string)end((string)dependent.Attribute("Role")).Attribute("Type")], dependent.Elements().Select(e => (string)e.Attribute("Name")),
                    tables[(string)end((string)principal.Attribute("Role")).Attribute("Type")], principal.Elements().Select(e => (string)e.Attribute("Name")),
                    end((string)principal.Attribute("Role")).Element(ssdl + "OnDelete") != null));
            }
            // Both descriptions are sorted ordinally, and Except at the comparison ignores order
            // and duplicates anyway.
            return lines.OrderBy(l => l, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// For example, "dbo.B (AId) references dbo.A (Id) on delete cascade".
        /// </summary>
        private static string Key(string table, IEnumerable<string> columns, string principal, IEnumerable<string> principalColumns, bool cascade) =>
            table + " (" + string.Join(", ", columns) + ") references " + principal + " (" + string.Join(", ", principalColumns) + ")" + (cascade ? " on delete cascade" : "");

        /// <summary>
        /// A column as EF's SQL Server generator writes it: store type, NULL or NOT NULL, and a Guid identity as
        /// the default newsequentialid() (CreateTable, AddColumn) or the default SQL it is given (AlterColumn too).
        /// </summary>
        private sealed class Column
        {
            public Column(ColumnModel model, bool altered)
            {
                // Strings map to nvarchar(n), or to nvarchar(max) when no MaxLength is set; any
                // primitive kind missing from the dictionary throws KeyNotFoundException.
                Type = model.Type == PrimitiveTypeKind.String ? "nvarchar" + (model.MaxLength == null ? "(max)" : "(" + model.MaxLength + ")")
                    : new Dictionary<PrimitiveTypeKind, string> { [PrimitiveTypeKind.Guid] = "uniqueidentifier", [PrimitiveTypeKind.Boolean] = "bit",
                        [PrimitiveTypeKind.Int32] = "int", [PrimitiveTypeKind.Int64] = "bigint", [PrimitiveTypeKind.Double] = "float", [PrimitiveTypeKind.DateTime] = "datetime" }[model.Type];
                // Only an explicit false makes a column NOT NULL; null counts as nullable.
                Nullable = model.IsNullable != false;
                // Explicit default SQL always wins. Otherwise a Guid identity gets
                // newsequentialid() only when created or added, not when altered, and
                // Database.Describe reads that default as identity.
                Default = model.DefaultValueSql ?? (!altered && model.IsIdentity && model.Type == PrimitiveTypeKind.Guid ? "newsequentialid()" : null);
            }

            public string Type { get; }
            public bool Nullable { get; }
            public string Default { get; }
        }

        /// <summary>
        /// Key is null only after DropPrimaryKey; column and index names are looked up
        /// case-insensitively, like Same.
        /// </summary>
        private sealed class Table
        {
            public Dictionary<string, Column> Columns { get; } = new Dictionary<string, Column>(StringComparer.OrdinalIgnoreCase);
            public string Key { get; set; }
            public List<string> KeyColumns { get; set; } = new List<string>();
            public Dictionary<string, List<string>> Indexes { get; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Table and Columns are the dependent side; Principal and PrincipalColumns are the
        /// referenced side.
        /// </summary>
        private sealed class ForeignKey
        {
            public string Table { get; set; }
            public List<string> Columns { get; set; }
            public string Principal { get; set; }
            public List<string> PrincipalColumns { get; set; }
            public bool Cascade { get; set; }
        }

        /// <summary>
        /// An empty SQL Server database that each operation changes as the statement EF's generator writes for
        /// it does; where SQL Server refuses that statement, the assertion fails. Dropping a foreign key or an
        /// index that does not exist does nothing, as the generated statement checks for it first.
        /// </summary>
        private sealed class Database
        {
            /// <summary>
            /// Tables are keyed by "schema.table" as the operations name them, and foreign keys by
            /// constraint name.
            /// </summary>
            public Dictionary<string, Table> Tables { get; } = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, ForeignKey> keys = new Dictionary<string, ForeignKey>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Both Get overloads assert existence first, so a missing table or column fails with
            /// its name instead of a KeyNotFoundException.
            /// </summary>
            private Table Get(string name)
            {
                Assert.True(Tables.ContainsKey(name), "no table " + name);
                return Tables[name];
            }

            private Column Get(string table, string column)
            {
                Assert.True(Get(table).Columns.ContainsKey(column), "no column " + table + "." + column);
                return Tables[table].Columns[column];
            }

            /// <summary>SQL Server refuses to alter or drop a column that a key, an index or a foreign key uses.</summary>
            private void Free(string table, string column)
            {
                Get(table, column);
                var t = Tables[table];
                // A column counts as in use when it is in the primary key, in any index, or on
                // either side of any foreign key.
                Assert.False(t.KeyColumns.Contains(column, StringComparer.OrdinalIgnoreCase)
                    || t.Indexes.Values.Any(i => i.Contains(column, StringComparer.OrdinalIgnoreCase))
                    || keys.Values.Any(k => Same(k.Table, table) && k.Columns.Contains(column, StringComparer.OrdinalIgnoreCase)
                        || Same(k.Principal, table) && k.PrincipalColumns.Contains(column, StringComparer.OrdinalIgnoreCase)), table + "." + column + " is in use");
            }

            /// <summary>
            /// Primary and foreign key names share one namespace, so a new constraint name must not
            /// match either kind.
            /// </summary>
            private void Constraint(string name) =>
                Assert.False(keys.ContainsKey(name) || Tables.Values.Any(t => Same(t.Key, name)), "constraint " + name + " exists");

            public void Apply(IEnumerable<MigrationOperation> operations)
            {
                foreach (var operation in operations)
                {
                    Apply(operation);
                }
            }

            private void Apply(MigrationOperation operation)
            {
                switch (operation)
                {
                    case CreateTableOperation o:
                        // A new table must not exist yet, and its primary key name must not
                        // already be in use.
                        Assert.False(Tables.ContainsKey(o.Name), "table " + o.Name + " exists");
                        Constraint(o.PrimaryKey.Name);
                        var table = new Table { Key = o.PrimaryKey.Name, KeyColumns = o.PrimaryKey.Columns.ToList() };
                        o.Columns.ToList().ForEach(c => table.Columns.Add(c.Name, new Column(c, false)));
                        Tables.Add(o.Name, table);
                        break;
                    case RenameTableOperation o:
                        // The new name keeps the old schema prefix: "dbo.Old" renamed to "New"
                        // becomes "dbo.New". Without a dot, IndexOf returns -1 and the bare new
                        // name is used.
                        var renamed = o.Name.Substring(0, o.Name.IndexOf('.') + 1) + o.NewName;
                        Assert.False(Tables.ContainsKey(renamed), "table " + renamed + " exists");
                        // The same Table object moves under the new name, so its columns, key and
                        // indexes carry over.
                        Tables.Add(renamed, Get(o.Name));
                        Tables.Remove(o.Name);
                        // EF's statement renames the primary key along with the table, not the foreign keys.
                        if (Same(Tables[renamed].Key, "PK_" + o.Name))
                        {
                            Tables[renamed].Key = "PK_" + renamed;
                        }
                        // Foreign keys keep their names but follow the table on both sides.
                        keys.Values.Where(k => Same(k.Table, o.Name)).ToList().ForEach(k => k.Table = renamed);
                        keys.Values.Where(k => Same(k.Principal, o.Name)).ToList().ForEach(k => k.Principal = renamed);
                        break;
                    case DropTableOperation o:
                        Get(o.Name);
                        // A table cannot be dropped while another table's foreign key refers to
                        // it; its own keys, including self-references, go with it.
                        Assert.DoesNotContain(keys.Values, k => Same(k.Principal, o.Name) && !Same(k.Table, o.Name));
                        keys.Where(k => Same(k.Value.Table, o.Name)).ToList().ForEach(k => keys.Remove(k.Key));
                        Tables.Remove(o.Name);
                        break;
                    case AddColumnOperation o:
                        Assert.False(Get(o.Table).Columns.ContainsKey(o.Column.Name), "column " + o.Table + "." + o.Column.Name + " exists");
                        Tables[o.Table].Columns.Add(o.Column.Name, new Column(o.Column, false));
                        break;
                    case AlterColumnOperation o:
                        // The altered column must be free and is replaced with altered set, so a
                        // Guid identity keeps a default only if the operation gives default SQL.
                        Free(o.Table, o.Column.Name);
                        Tables[o.Table].Columns[o.Column.Name] = new Column(o.Column, true);
                        break;
                    case DropColumnOperation o:
                        Free(o.Table, o.Name);
                        Tables[o.Table].Columns.Remove(o.Name);
                        break;
                    case RenameColumnOperation o:
                        Get(o.Table, o.Name);
                        // The Column object moves to the new name, and the key, index and foreign
                        // key column lists follow the rename.
                        var columns = Tables[o.Table].Columns;
                        Assert.False(columns.ContainsKey(o.NewName), "column " + o.Table + "." + o.NewName + " exists");
                        columns.Add(o.NewName, columns[o.Name]);
                        columns.Remove(o.Name);
                        Func<List<string>, List<string>> rename = l => l.Select(c => Same(c, o.Name) ? o.NewName : c).ToList();
                        Tables[o.Table].KeyColumns = rename(Tables[o.Table].KeyColumns);
                        Tables[o.Table].Indexes.Keys.ToList().ForEach(i => Tables[o.Table].Indexes[i] = rename(Tables[o.Table].Indexes[i]));
                        keys.Values.Where(k => Same(k.Table, o.Table)).ToList().ForEach(k => k.Columns = rename(k.Columns));
                        keys.Values.Where(k => Same(k.Principal, o.Table)).ToList().ForEach(k => k.PrincipalColumns = rename(k.PrincipalColumns));
                        break;
                    case AddPrimaryKeyOperation o:
                        // The table must have no primary key yet, the name must be unused, and
                        // every key column must be NOT NULL, as SQL Server requires.
                        Assert.Null(Get(o.Table).Key);
                        Constraint(o.Name);
                        Assert.All(o.Columns, c => Assert.False(Get(o.Table, c).Nullable));
                        Tables[o.Table].Key = o.Name;
                        Tables[o.Table].KeyColumns = o.Columns.ToList();
                        break;
                    case DropPrimaryKeyOperation o:
                        // The name must match the current key, and no foreign key may still refer
                        // to the table.
                        Assert.Equal(o.Name, Get(o.Table).Key);
                        Assert.DoesNotContain(keys.Values, k => Same(k.Principal, o.Table));
                        Tables[o.Table].Key = null;
                        Tables[o.Table].KeyColumns = new List<string>();
                        break;
                    case AddForeignKeyOperation o:
                        Constraint(o.Name);
                        var principal = Get(o.PrincipalTable);
                        // The principal columns must equal the principal's key columns in order,
                        // compared with case. Their types must match the dependent columns
                        // pairwise, for example uniqueidentifier with uniqueidentifier.
                        Assert.Equal(principal.KeyColumns, o.PrincipalColumns);
                        Assert.Equal(o.PrincipalColumns.Select(c => principal.Columns[c].Type), o.DependentColumns.Select(c => Get(o.DependentTable, c).Type));
                        keys.Add(o.Name, new ForeignKey { Table = o.DependentTable, Columns = o.DependentColumns.ToList(), Principal = o.PrincipalTable,
                            PrincipalColumns = o.PrincipalColumns.ToList(), Cascade = o.CascadeDelete });
                        break;
                    case DropForeignKeyOperation o:
                        keys.Remove(o.Name);
                        break;
                    case CreateIndexOperation o:
                        // Every indexed column must exist, and the index name must be new on that
                        // table.
                        Assert.All(o.Columns, c => Get(o.Table, c));
                        Assert.False(Tables[o.Table].Indexes.ContainsKey(o.Name), "index " + o.Name + " exists");
                        Tables[o.Table].Indexes.Add(o.Name, o.Columns.ToList());
                        break;
                    case RenameIndexOperation o:
                        Assert.True(Get(o.Table).Indexes.ContainsKey(o.Name), "no index " + o.Name);
                        Tables[o.Table].Indexes.Add(o.NewName, Tables[o.Table].Indexes[o.Name]);
                        Tables[o.Table].Indexes.Remove(o.Name);
                        break;
                    case DropIndexOperation o:
                        // The table must exist, but a missing index is ignored.
                        Get(o.Table).Indexes.Remove(o.Name);
                        break;
                    case SqlOperation o:
                        // Only two shapes of SQL are accepted: "update T set C = D" or "set C =
                        // newid()", and "insert into T (columns) select values from S".
                        var update = Regex.Match(o.Sql, @"^update (\S+) set (\w+) = (\w+|newid\(\))$", RegexOptions.IgnoreCase);
                        var insert = Regex.Match(o.Sql, @"^insert into (\S+) \(([\w, ]+)\) select ([\w, ]+) from (\S+)$", RegexOptions.IgnoreCase);
                        Assert.True(update.Success || insert.Success, "unexpected SQL " + o.Sql);
                        if (update.Success)
                        {
                            // The updated column must exist. newid() may only go into a
                            // uniqueidentifier column; otherwise the source column must exist in
                            // the same table.
                            Column set = Get(update.Groups[1].Value, update.Groups[2].Value);
                            if (Same(update.Groups[3].Value, "newid()"))
                            {
                                Assert.Equal("uniqueidentifier", set.Type);
                            }
                            else
                            {
                                Get(update.Groups[1].Value, update.Groups[3].Value);
                            }
                            break;
                        }
                        // Each column of the insert takes a column of the source or a number; SQL Server refuses rows
                        // that leave a NOT NULL column without a default empty.
                        string[] into = insert.Groups[2].Value.Split(", "), values = insert.Groups[3].Value.Split(", ");
                        Assert.Equal(into.Length, values.Length);
                        Assert.All(into, c => Get(insert.Groups[1].Value, c));
                        // Values that parse as int are literals; every other value must be a
                        // column of the source table.
                        Assert.All(values.Where(v => !int.TryParse(v, out _)), v => Get(insert.Groups[4].Value, v));
                        Assert.All(Tables[insert.Groups[1].Value].Columns.Where(c => !c.Value.Nullable && c.Value.Default == null),
                            c => Assert.Contains(c.Key, into, StringComparer.OrdinalIgnoreCase));
                        break;
                    default:
                        // Any other kind of operation fails, so a new kind must be modelled here
                        // before a migration may use it.
                        Assert.Fail("unexpected operation " + operation.GetType().Name);
                        break;
                }
            }

            /// <summary>The database in the lines of <see cref="DeviceModelTests.Describe(XElement)"/>.</summary>
            public List<string> Describe()
            {
                // Uses the line formats of the store description. identity is inferred only from a
                // newsequentialid() default, and foreign key lines come from keys rather than from
                // the tables.
                var lines = new List<string>();
                foreach (var table in Tables)
                {
                    lines.Add(table.Key + " key (" + string.Join(", ", table.Value.KeyColumns) + ")");
                    lines.AddRange(table.Value.Columns.Select(c => table.Key + "." + c.Key + " " + c.Value.Type + (c.Value.Nullable ? " null" : " not null")
                        + (c.Value.Default == "newsequentialid()" ? " identity" : "")));
                    lines.AddRange(table.Value.Indexes.Select(i => table.Key + " index " + i.Key + " (" + string.Join(", ", i.Value) + ")"));
                }
                lines.AddRange(keys.Values.Select(k => Key(k.Table, k.Columns, k.Principal, k.PrincipalColumns, k.Cascade)));
                // The ordinal sort matches the order of the store description.
                return lines.OrderBy(l => l, StringComparer.Ordinal).ToList();
            }
        }
    }
}
