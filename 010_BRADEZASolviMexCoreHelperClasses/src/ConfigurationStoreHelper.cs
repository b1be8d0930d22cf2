using System;
using System.IO;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Keeps texts of a product (such as the list of network addresses a plug-in has used) in the
    /// user's local application data, one file a key.
    /// </summary>
    public static class ConfigurationStoreHelper
    {
        private static string Store
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BRADEZA", "ConfigurationStore"); }
        }

        public static void SaveConfig(string key, string value, string product)
        {
            string folder = Path.Combine(Store, product);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, key), value);
        }

        /// <summary>
        /// The stored text, or null when there is none.
        /// </summary>
        public static string Read(string key, string product)
        {
            string file = Path.Combine(Store, product, key);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>
        /// Deletes every stored text.
        /// </summary>
        public static void DeleteConfig()
        {
            if (Directory.Exists(Store))
            {
                Directory.Delete(Store, true);
            }
        }
    }
}
