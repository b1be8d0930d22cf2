/*
 * Checks that PluginLoader finds the MEF exports in a folder and filters them. The test copies its
 * own assembly, which exports DemoPlugin, into a fresh temp folder next to a file that only
 * pretends to be a DLL. It then loads the plug-ins by contract type, by the Name metadata and by a
 * map from PluginId to on or off. Each test instance gets its own folder name, and Dispose removes
 * that folder.
 */
using BRADEZA.SolviMex.PluginSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using Xunit;

namespace XTool.Tests.PluginSystem
{
    /// <summary>
    /// LoadByTag matches against these two metadata values: the string overload against Name, the
    /// dictionary overload against PluginId.
    /// </summary>
    [Export(typeof(IDevicePluginContract))]
    [ExportMetadata("Name", "Demo")]
    [ExportMetadata("PluginId", "5C0A3E52-7B1D-4F0E-9A61-2D8C4B7E1F30")]
    public class DemoPlugin : BasicPluginContract
    {
        // As a real plug-in names itself: the product of its assembly.
        public override string DllName => typeof(DemoPlugin).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
        public override bool PossibleCloud => false;
        public override string Title => "Demo";
        public override bool HasSettings => false;
        public override bool Usable { get; set; }
        public override string GetWindowsTitleEx() => Title;
        public override void OnImportsSatisfied() { }
        public override void RefuseSettings() { }
        public override void SaveSettings() { }
        public override bool ShowMsg(bool d) => d;
        public override void LoadFirmware() { }
    }

    public class PluginLoaderTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "xtool-plugins-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void TheExportsOfTheFolderLoadByTypeByNameAndById()
        {
            // The folder holds an assembly with an exported plug-in and a file that is no .NET assembly.
            Directory.CreateDirectory(folder);
            File.Copy(typeof(DemoPlugin).Assembly.Location, Path.Combine(folder, "Demo.dll"));
            // This file has a .dll name but is no .NET assembly, so every load below has to pass
            // over it without failing.
            File.WriteAllText(Path.Combine(folder, "Native.dll"), "MZ no assembly");
            var id = Guid.Parse("5C0A3E52-7B1D-4F0E-9A61-2D8C4B7E1F30");

            using var loader = new PluginLoader();
            Assert.IsType<DemoPlugin>(Assert.Single(loader.LoadByType<IDevicePluginContract>(folder)));
            Assert.Single(loader.LoadByTag<IDevicePluginContract>(folder, "Demo"));
            Assert.Empty(loader.LoadByTag<IDevicePluginContract>(folder, "Other"));
            // Only ids mapped to true load. The plug-in's own id mapped to false gives nothing,
            // and so does an unknown id mapped to true.
            Assert.Single(loader.LoadByTag<IDevicePluginContract>(folder, new Dictionary<Guid, bool> { { id, true } }));
            Assert.Empty(loader.LoadByTag<IDevicePluginContract>(folder, new Dictionary<Guid, bool> { { id, false } }));
            Assert.Empty(loader.LoadByTag<IDevicePluginContract>(folder, new Dictionary<Guid, bool> { { Guid.NewGuid(), true } }));
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
