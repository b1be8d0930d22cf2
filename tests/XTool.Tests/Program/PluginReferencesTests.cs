using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

namespace XTool.Tests.Program
{
    /// <summary>
    /// XTool's built output with its folder plugins, as the build of the tests leaves it in 017_XTool/bin.
    /// </summary>
    public class PluginReferencesTests
    {
        /// <summary>
        /// The assembly version of a .NET assembly, null for another file.
        /// </summary>
        private static Version VersionOf(string file)
        {
            using var pe = new PEReader(File.OpenRead(file));
            return pe.HasMetadata ? pe.GetMetadataReader().GetAssemblyDefinition().Version : null;
        }

        /// <summary>
        /// Every assembly that a file in plugins/ (PluginLoader loads each) references resolves, at its version or
        /// higher, to the copy that the runtime takes when XTool runs: the one XTool's deps.json lists, else the one
        /// of XTool's frameworks, else the file of that name in plugins/.
        /// </summary>
        [Fact]
        public void EveryReferenceOfThePluginsResolvesAtItsVersionOrHigher()
        {
            // tests/XTool.Tests/bin/<configuration>/<framework>/ beside 017_XTool/bin/<configuration>/<framework>/
            var tests = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string project = Path.Combine(tests.Parent.Parent.Parent.Parent.Parent.FullName, "017_XTool");
            string output = Path.Combine(project, "bin", tests.Parent.Name, tests.Name);
            string[] plugins = Directory.GetFiles(Path.Combine(output, "plugins"), "*.dll").Where(x => VersionOf(x) != null).ToArray();
            var resolved = new Dictionary<string, (Version Version, string From)>(StringComparer.OrdinalIgnoreCase);
            foreach (string file in plugins)
            {
                resolved[Path.GetFileNameWithoutExtension(file)] = (VersionOf(file), "plugins");
            }
            // Microsoft.NETCore.App as it runs here; Microsoft.WindowsDesktop.App, which the tests don't run on, by the
            // list of its reference pack: the one XTool's build restored, or the SDK's own where it has one.
            foreach (string file in Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll").Where(x => VersionOf(x) != null))
            {
                resolved[Path.GetFileNameWithoutExtension(file)] = (VersionOf(file), "Microsoft.NETCore.App");
            }
            using (JsonDocument assets = JsonDocument.Parse(File.ReadAllText(Path.Combine(project, "obj", "project.assets.json"))))
            {
                string packages = assets.RootElement.GetProperty("packageFolders").EnumerateObject().First().Name;
                string sdkPacks = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", "..", "..", "packs", "Microsoft.WindowsDesktop.App.Ref"));
                string list = new[] { Path.Combine(packages, "microsoft.windowsdesktop.app.ref"), sdkPacks }.Where(Directory.Exists)
                    .SelectMany(x => Directory.GetDirectories(x, Environment.Version.Major + ".*"))
                    .Select(x => Path.Combine(x, "data", "FrameworkList.xml")).Last(File.Exists);
                foreach (XElement file in XDocument.Load(list).Root.Elements("File").Where(x => (string)x.Attribute("Type") == "Managed"))
                {
                    resolved[(string)file.Attribute("AssemblyName")] = (Version.Parse((string)file.Attribute("AssemblyVersion")), "Microsoft.WindowsDesktop.App");
                }
            }
            using (JsonDocument deps = JsonDocument.Parse(File.ReadAllText(Path.Combine(output, "XTool.deps.json"))))
            {
                foreach (JsonProperty library in deps.RootElement.GetProperty("targets").EnumerateObject().First().Value.EnumerateObject())
                {
                    if (library.Value.TryGetProperty("runtime", out JsonElement runtime))
                    {
                        foreach (JsonProperty file in runtime.EnumerateObject())
                        {
                            // The copy that the runtime loads for a name that deps.json lists is the one in the output.
                            resolved[Path.GetFileNameWithoutExtension(file.Name)] = (VersionOf(Path.Combine(output, Path.GetFileName(file.Name))), "XTool.deps.json");
                        }
                    }
                }
            }

            var missing = new List<string>();
            foreach (string file in plugins)
            {
                using var pe = new PEReader(File.OpenRead(file));
                MetadataReader reader = pe.GetMetadataReader();
                foreach (AssemblyReference reference in reader.AssemblyReferences.Select(reader.GetAssemblyReference))
                {
                    string name = reader.GetString(reference.Name);
                    if (!resolved.TryGetValue(name, out var found) || found.Version < reference.Version)
                    {
                        missing.Add($"{Path.GetFileName(file)}: {name} {reference.Version} -> {found.Version?.ToString() ?? "-"} {found.From}");
                    }
                }
            }
            Assert.NotEmpty(plugins);
            Assert.True(missing.Count == 0, string.Join(Environment.NewLine, missing));
        }
    }
}
