using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Reads and writes the program's values under Software\BRADEZA\&lt;program&gt; of a registry hive.
    /// </summary>
    public static class RegistryHelper
    {
        private const string installationDateKey = "InstallationDate";

        /// <summary>
        /// The key of the running program, below the company key.
        /// </summary>
        public static string AppKeyPath
        {
            get
            {
                string program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
                return $@"Software\BRADEZA\{program}";
            }
        }

        private static RegistryKey OpenHive(HKey hive)
        {
            return Registry.CurrentUser;
        }

        /// <summary>
        /// Reads a value of the program, or null when it is missing (as on a system without a registry).
        /// </summary>
        public static object ReadGlobalAppKey(HKey hive, string name)
        {
            using (RegistryKey key = OpenHive(hive)?.OpenSubKey(AppKeyPath))
            {
                return key?.GetValue(name);
            }
        }

        /// <summary>
        /// Writes a value of the program; the key is created when missing.
        /// </summary>
        public static void WriteGlobalAppKey(HKey hive, string name, object value)
        {
            using (RegistryKey key = OpenHive(hive).CreateSubKey(AppKeyPath))
            {
                key.SetValue(name, value is bool ? value.ToString() : value);
            }
        }

        /// <summary>
        /// Writes a text as a binary value (its UTF-8 bytes).
        /// </summary>
        public static void WriteBinaryRegKey(HKey hive, string name, string value)
        {
            using (RegistryKey key = OpenHive(hive).CreateSubKey(AppKeyPath))
            {
                key.SetValue(name, Encoding.UTF8.GetBytes(value), RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// Reads a binary value written by <see cref="WriteBinaryRegKey"/> and converts its text to T.
        /// </summary>
        public static T ReadBinaryRegKey<T>(HKey hive, string name)
        {
            if (ReadGlobalAppKey(hive, name) is not byte[] data)
            {
                return default;
            }
            return (T)Convert.ChangeType(Encoding.UTF8.GetString(data), typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The day the program was first run for this user; stored on the first call.
        /// </summary>
        public static DateTime GetInstallationDate()
        {
            object stored = ReadGlobalAppKey(HKey.CurrentUser, installationDateKey);
            if (stored != null && DateTime.TryParse(stored.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date.Date;
            }
            WriteGlobalAppKey(HKey.CurrentUser, installationDateKey, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            return DateTime.Today;
        }

        /// <summary>
        /// The COM port names of the USB devices with the given vendor and product id.
        /// </summary>
        public static List<string> ComPortNames(string vid, string pid)
        {
            List<string> ports = new List<string>();
            Regex pattern = new Regex($"^VID_{vid}.PID_{pid}", RegexOptions.IgnoreCase);
            using (RegistryKey enumKey = Registry.LocalMachine?.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum"))
            {
                if (enumKey == null)
                {
                    return ports;
                }
                foreach (string bus in enumKey.GetSubKeyNames())
                {
                    using RegistryKey busKey = enumKey.OpenSubKey(bus);
                    foreach (string device in busKey?.GetSubKeyNames() ?? Array.Empty<string>())
                    {
                        if (!pattern.IsMatch(device))
                        {
                            continue;
                        }
                        using RegistryKey deviceKey = busKey.OpenSubKey(device);
                        foreach (string instance in deviceKey?.GetSubKeyNames() ?? Array.Empty<string>())
                        {
                            using RegistryKey parameters = deviceKey.OpenSubKey(instance + @"\Device Parameters");
                            if (parameters?.GetValue("PortName") is string port)
                            {
                                ports.Add(port);
                            }
                        }
                    }
                }
            }
            return ports;
        }
    }
}
