/*
 * Caches plugin importers per directory path and per plugin type, and forwards load requests to
 * them. Each path maps to a list, and GetImporter adds a PluginImporter for T only when none is
 * present, so later calls for the same path and type reuse it and its container. Lookups without a
 * path use the plugins folder under the application base directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRADEZA.SolviMex.PluginSystem
{
    public class PluginLoader : IDisposable {
        private bool disposed;
        /// <summary>
        /// Keys are compared as exact strings, so "plugins" and "plugins\" become two separate
        /// entries.
        /// </summary>
        private Dictionary<string, List<object>> importers = new Dictionary<string, List<object>>();
        public virtual ICollection<T> LoadByTag<T>(string path, string tag)
        {
            return GetImporter<T>(path).LoadPluginByMEF(path, tag);
        }

        public virtual ICollection<T> LoadByTag<T>(string path, Dictionary<Guid, bool> activePlugins)
        {
            return GetImporter<T>(path).LoadPluginByMEF(path, activePlugins);
        }

        protected PluginImporter<T> GetImporter<T>(string path)
        {
            var importerList = GetImporterList(path);

            // OfType matches the exact closed generic type, so an importer for one T is never
            // returned for another.
            var imp = importerList.OfType<PluginImporter<T>>().FirstOrDefault();

            if (imp == null)
            {
                imp = new PluginImporter<T>(path);
                importerList.Add(imp);
            }

            return imp;
        }

        public virtual IEnumerable<Lazy<T, IPluginMetadata>> GetPlugins<T>()
        {
            return GetImporter<T>(GetPathByName()).GetLoadesPlugins(GetPathByName());
        }

        

        protected List<object> GetImporterList(string path)
        {
            if (!importers.ContainsKey(path))
            {
                importers.Add(path, new List<object>());
            }
            return importers[path];
        }

        /// <summary>
        /// Passing an empty tag calls the string overload, which then keeps every export of type T.
        /// </summary>
        public virtual ICollection<T> LoadByType<T>(string path)
        {
            return LoadByTag<T>(path, string.Empty);
        }

        
        /// <summary>
        /// Returns the first export whose metadata Name matches, or default(T) when none does.
        /// </summary>
        public T GetControlByName<T>(string name)
        {
            return LoadByTag<T>(GetPathByName(), name).FirstOrDefault();
        }

        /// <summary>
        /// The path is built by plain concatenation with the base directory, e.g. "...\App\" gives
        /// "...\App\plugins\" (the separator is the platform's).
        /// </summary>
        private string GetPathByName()
        {
            return AppDomain.CurrentDomain.BaseDirectory + "plugins" + System.IO.Path.DirectorySeparatorChar;
        }

        public void Dispose(){
            if(this != null){
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        
        /// <summary>
        /// Only records disposal; the cached importers are kept in the dictionary as they are.
        /// </summary>
        private void Dispose(bool disposing){
            if(disposed){
                return;
            }
            disposed = true;
        }
        ~PluginLoader(){
            Dispose(false);
        }
    }
}
