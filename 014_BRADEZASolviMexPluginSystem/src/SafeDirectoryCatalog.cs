using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BRADEZA.SolviMex.PluginSystem
{
    /// <summary>
    /// The parts of the assemblies (*.dll) in a folder. A file that is no .NET assembly, or whose
    /// types fail to load, is left out instead of failing the whole catalog.
    /// </summary>
    public class SafeDirectoryCatalog : ComposablePartCatalog
    {
        private readonly AggregateCatalog catalog = new AggregateCatalog();

        public SafeDirectoryCatalog(string path)
        {
            foreach (var file in Directory.EnumerateFiles(path, "*.dll"))
            {
                try
                {
                    var assemblyCatalog = new AssemblyCatalog(file);
                    // Reading the parts loads the assembly's types, so a failing type shows here.
                    _ = assemblyCatalog.Parts.ToList();
                    catalog.Catalogs.Add(assemblyCatalog);
                }
                catch (Exception e) when (e is BadImageFormatException || e is ReflectionTypeLoadException || e is IOException)
                {
                }
            }
        }

        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return catalog.Parts; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                catalog.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
