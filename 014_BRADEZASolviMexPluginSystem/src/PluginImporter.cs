/*
 * Discovers exports of type T in a directory through MEF. Each load call builds a fresh catalog
 * and container over the path and composes this object, which fills Plugins with lazy exports
 * carrying IPluginMetadata. The load methods then pick entries by metadata name or by plugin id,
 * and reading Value creates the instance. The container from the last import stays in a field so
 * Dispose can release it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;

namespace BRADEZA.SolviMex.PluginSystem
{
    public class PluginImporter<T> : IPartImportsSatisfiedNotification, IDisposable
    {
        /// <summary>
        /// Creates the directory when missing so the catalog has a folder to scan; the next
        /// DoImport replaces this catalog.
        /// </summary>
        public PluginImporter(string path) : this()
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            directoryCatalog = new SafeDirectoryCatalog(path);
        }

        private PluginImporter()
        {
        }

        protected SafeDirectoryCatalog directoryCatalog;
        
        private CompositionContainer container;

        [ImportMany(AllowRecomposition = true)]
        public IEnumerable<Lazy<T, IPluginMetadata>> Plugins;

        /// <summary>
        /// Each call replaces both catalog and container, so Plugins reflects only the most recent
        /// path.
        /// </summary>
        protected void DoImport(string path)
        {
            directoryCatalog = new SafeDirectoryCatalog(path);
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(directoryCatalog);

            container = new CompositionContainer(catalog);

            container.ComposeParts(this);
        }

        /// <summary>
        /// A null or empty name keeps every export; otherwise only exports whose metadata Name
        /// equals name exactly are kept, e.g. "Scale" keeps only entries named "Scale".
        /// </summary>
        public ICollection<T> LoadPluginByMEF(string path, string name = null)
        {
            var controls = new List<T>();

            if (string.IsNullOrEmpty(path))
            {
                throw new System.ArgumentException();
            }

            DoImport(path);

            foreach (var item in Plugins)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    if (item.Metadata.Name == name)
                    {
                        controls.Add(item.Value);
                    }
                }
                else
                {
                    controls.Add(item.Value);
                }

            }

            container.Dispose();

            return controls;
        }

        

        public ICollection<T> LoadPluginByMEF(string path, Dictionary<Guid, bool> activePlugins)
        {
            var controls = new List<T>();

            DoImport(path);

            foreach (var item in Plugins)
            {
                // Guid.Parse throws FormatException when a PluginId is not a valid GUID; ids
                // absent from activePlugins count as inactive.
                var id = Guid.Parse(item.Metadata.PluginId);
                if (activePlugins.ContainsKey(id) ? activePlugins[id] : false)
                {
                    controls.Add(item.Value);
                }
            }

            return controls;
        }

        /// <summary>
        /// Returns the lazy entries without creating any plugin instance.
        /// </summary>
        public IEnumerable<Lazy<T, IPluginMetadata>> GetLoadesPlugins(string path)
        {
            DoImport(path);
            return Plugins;
        }

        [ImportMany("ComplexRule", typeof(Func<bool, bool>))]
        public IEnumerable<Lazy<Func<bool, bool>>> ParseMethod { get; set; }

        public void OnImportsSatisfied()
        {
        }

        ~PluginImporter()
        {
            Dispose(false);
        }

        private bool disposed;
        public bool Disposed
        {
            get
            {
                return disposed;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// From the finalizer disposing is false, so the container is not touched, since it may
        /// already have been finalized.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if(disposing && container != null)
                {
                    container.Dispose();
                }
                disposed = true;
            }
        }
        
        
    }
}
