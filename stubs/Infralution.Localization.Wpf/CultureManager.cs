// Stand-in for Infralution.Localization.Wpf.CultureManager (package not served): holds the user interface culture
// of the program and tells when it changes.
using System;
using System.Globalization;
using System.Threading;

namespace Infralution.Localization.Wpf
{
    /// <summary>
    /// The culture the user interface is shown in.
    /// </summary>
    public static class CultureManager
    {
        private static CultureInfo uiCulture;

        /// <summary>
        /// Raised after <see cref="UICulture"/> has changed.
        /// </summary>
        public static event EventHandler UICultureChanged;

        /// <summary>
        /// The user interface culture; setting another one makes it the culture of this thread and of threads started
        /// later, then raises <see cref="UICultureChanged"/>.
        /// </summary>
        public static CultureInfo UICulture
        {
            get => uiCulture ?? Thread.CurrentThread.CurrentUICulture;
            set
            {
                if (value == null || value.Equals(UICulture))
                {
                    return;
                }
                uiCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                UICultureChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
