/*
 * Loads the wireless M-Bus keys into a per-user key store named WMBusKeys, checks key strings for
 * format, and lists the stored keys on Windows.
 */
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.HelperClasses;

using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Protocols.M_Bus
{
    public class WirelessKeyManager
    {
        private static readonly string wmKeyPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Config", "WMBus.wmkey");
        private static readonly string tempPath = Path.Combine(Path.GetTempPath(), "WMBus.wmkey");

        /// <summary>
        /// The lock stops concurrent imports from writing the shared temp file at the same time.
        /// </summary>
        private static object lockObject = new object();

        public static void ImportKeys()
        {
            lock (lockObject)
            {
                // The Config folder beside the application is tried first. Only if that fails is
                // the embedded copy written to the temp folder and imported, and the temp file is
                // deleted only when that import succeeds.
                if (EncryptionKeyManager.ImportKey(HKey.CurrentUser, "WMBusKeys", wmKeyPath) == false)
                {
                    using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("BRADEZA.SolviMex.Protocols.Resources.WMBus.wmkey"))
                    {
                        using (var fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                        {
                            resource.CopyTo(fileStream);
                        }

                        if (EncryptionKeyManager.ImportKey(HKey.CurrentUser, "WMBusKeys", tempPath) == true && File.Exists(tempPath)) File.Delete(tempPath);
                    }
                }
            }
        }

        public static bool ValidateKey(string input)
        {
            // Accepts exactly 16 two-digit hex bytes, each optionally followed by whitespace, so
            // 32 hex characters with or without spaces. A null input makes Regex.IsMatch throw.
            return Regex.IsMatch(input, "^([0-9A-Fa-f]{2}\\s*){16}$");
        }

        public static string[] GetDefaultKeys()
        {
            if (OperatingSystemHelper.IsWindows())
            {
                return EncryptionKeyManager.ListKeys(HKey.CurrentUser, "WMBusKeys").ToArray();
            }

            return new string[0];
        }
    }
}
