using System;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Tells the operating system the program runs on.
    /// </summary>
    public static class OperatingSystemHelper
    {
        /// <summary>
        /// True on Windows, where the registry and the WPF windows are at hand.
        /// </summary>
        public static bool IsWindows()
        {
            return OperatingSystem.IsWindows();
        }
    }
}
