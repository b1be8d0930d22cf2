/*
 * Keeps the main window's monitor, position, size and state per user in one shared, synchronized
 * settings instance. Each property goes through the base class indexer under its own name, and the
 * values come from the DefaultSettingValue texts until a value is saved.
 */
using System.Configuration;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Properties
{
    /// <summary>
    /// The placement of the main window between runs and the monitor it was on.
    /// </summary>
    public sealed class WindowHelper : ApplicationSettingsBase
    {
        private static readonly WindowHelper defaultInstance = (WindowHelper)Synchronized(new WindowHelper());

        public static WindowHelper Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Starts empty, so no monitor is recorded until a placement has been saved.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DisplayDevice
        {
            get { return (string)this["DisplayDevice"]; }
            set { this["DisplayDevice"] = value; }
        }

        /// <summary>
        /// With the defaults, a first start places an 800 by 600 window 100 units from the top and
        /// from the left.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Top
        {
            get { return (double)this["Top"]; }
            set { this["Top"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Left
        {
            get { return (double)this["Left"]; }
            set { this["Left"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("600")]
        public double Height
        {
            get { return (double)this["Height"]; }
            set { this["Height"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("800")]
        public double Width
        {
            get { return (double)this["Width"]; }
            set { this["Width"] = value; }
        }

        /// <summary>
        /// The text "Normal" is parsed into WindowState.Normal when nothing is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public WindowState WindowState
        {
            get { return (WindowState)this["WindowState"]; }
            set { this["WindowState"] = value; }
        }
    }
}
