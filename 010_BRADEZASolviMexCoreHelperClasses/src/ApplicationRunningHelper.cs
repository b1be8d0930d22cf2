using Microsoft.Win32;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// How the program is started by Windows.
    /// </summary>
    public static class ApplicationRunningHelper
    {
        private const string runKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Removes the program (its entry named by the assembly title) from the programs that start at the user's
        /// logon; nothing happens when it has none.
        /// </summary>
        public static void RemoveApplicationFromCurrentUserStartup()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runKeyPath, true))
            {
                key?.DeleteValue(ApplicationAssemblyInformtion.AssemblyTitle, false);
            }
        }
    }
}
