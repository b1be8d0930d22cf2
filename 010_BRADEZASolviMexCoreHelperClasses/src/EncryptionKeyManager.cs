using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Keeps key stores of the program in the registry (Software\BRADEZA\&lt;store&gt;), one value a key.
    /// </summary>
    public static class EncryptionKeyManager
    {
        private static readonly Regex keyPattern = new Regex("^([0-9A-Fa-f]{2}\\s*)+$");

        private static string StorePath(string store)
        {
            return $@"Software\BRADEZA\{store}";
        }

        /// <summary>
        /// Adds the keys of the key file (hex text, one key a line) to the store; false when the file
        /// cannot be read or the registry cannot be written.
        /// </summary>
        public static bool ImportKey(HKey hive, string store, string file)
        {
            try
            {
                List<string> keys = File.ReadAllLines(file).Select(x => x.Trim()).Where(x => keyPattern.IsMatch(x)).ToList();
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StorePath(store)))
                {
                    foreach (string item in keys)
                    {
                        key.SetValue(item, item);
                    }
                }
                return keys.Count > 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is PlatformNotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// The keys of the store; empty when it does not exist.
        /// </summary>
        public static List<string> ListKeys(HKey hive, string store)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StorePath(store)))
            {
                return key?.GetValueNames().ToList() ?? new List<string>();
            }
        }
    }
}
