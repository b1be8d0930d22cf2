/*
 * Holds the library's per-user settings in one shared, synchronized instance. Each property reads
 * and writes the base class indexer under a key equal to its own name, so the text and the
 * property name must stay the same. Until a value is saved for the user, the DefaultSettingValue
 * text is converted to the property type: "False" becomes false, and "" becomes an empty path.
 */
using System.Configuration;

namespace BRADEZA.SolviMex.Controls.WPF.Properties
{
    /// <summary>
    /// The user's settings of the control library: theme, texts, dialogs and the protocol tools. Further values
    /// (such as the last serial numbers) are kept under keys made at run time through SettingsHelper.
    /// </summary>
    public sealed class ControlSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that access from several threads is serialized.
        /// Default returns this one wrapper, so every caller sees the same values.
        /// </summary>
        private static readonly ControlSettings defaultInstance = (ControlSettings)Synchronized(new ControlSettings());

        public static ControlSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ThemePath
        {
            // The base class finds settings by the names of the attributed properties, so an
            // indexer key that matches no property name throws instead of returning a value.
            get { return (string)this["ThemePath"]; }
            set { this["ThemePath"] = value; }
        }

        /// <summary>
        /// The namespace of the library's resources (sets "Common", "ProtocolView").
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("BRADEZA.SolviMex.Controls.WPF.Resources")]
        public string ResourceNamespace
        {
            get { return (string)this["ResourceNamespace"]; }
            set { this["ResourceNamespace"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SyncPath
        {
            get { return (string)this["SyncPath"]; }
            set { this["SyncPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefinatorDescPath
        {
            get { return (string)this["DefinatorDescPath"]; }
            set { this["DefinatorDescPath"] = value; }
        }

        /// <summary>
        /// Like the other flags below, this starts as false when nothing is stored for the user.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LoadLastChosen
        {
            get { return (bool)this["LoadLastChosen"]; }
            set { this["LoadLastChosen"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CloseDialogAutomatically
        {
            get { return (bool)this["CloseDialogAutomatically"]; }
            set { this["CloseDialogAutomatically"] = value; }
        }

        /// <summary>
        /// The key keeps the spelling of the property name; renaming one without the other breaks
        /// the lookup.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AlwayShowDialog
        {
            get { return (bool)this["AlwayShowDialog"]; }
            set { this["AlwayShowDialog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowOriginalValue
        {
            get { return (bool)this["ShowOriginalValue"]; }
            set { this["ShowOriginalValue"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SyncTelegrams
        {
            get { return (bool)this["SyncTelegrams"]; }
            set { this["SyncTelegrams"] = value; }
        }
    }
}
