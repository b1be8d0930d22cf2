using System.Configuration;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Upgrades a settings class to the settings of the last version, and keeps values under keys made at run
    /// time (a user setting of type string that is added to the settings class when first used).
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>
        /// Takes over the settings of the previous version once after an update of the program: while the user
        /// setting UpgradeRequired (declared, or added here) is true.
        /// </summary>
        public static void DoUpgrade(this ApplicationSettingsBase settings)
        {
            AddSetting(settings, "UpgradeRequired", typeof(bool), "True");
            if ((bool)settings["UpgradeRequired"])
            {
                settings.Upgrade();
                settings["UpgradeRequired"] = false;
                settings.Save();
            }
        }

        /// <summary>
        /// The value kept under the key, or null when none is kept.
        /// </summary>
        public static string ReadSetting(ApplicationSettingsBase settings, string key)
        {
            AddSetting(settings, key, typeof(string), null);
            return settings[key]?.ToString();
        }

        /// <summary>
        /// Keeps the value (as text) under the key; with <paramref name="save"/> the settings are saved at once.
        /// </summary>
        public static void StoreSetting(ApplicationSettingsBase settings, string key, object value, bool save)
        {
            AddSetting(settings, key, typeof(string), null);
            settings[key] = value?.ToString();
            if (save)
            {
                settings.Save();
            }
        }

        private static void AddSetting(ApplicationSettingsBase settings, string key, System.Type type, string defaultValue)
        {
            if (settings.Properties[key] != null)
            {
                return;
            }
            SettingsProvider provider = settings.Providers["LocalFileSettingsProvider"];
            if (provider == null)
            {
                provider = new LocalFileSettingsProvider();
                provider.Initialize(null, null);
                settings.Providers.Add(provider);
            }
            var property = new SettingsProperty(key)
            {
                PropertyType = type,
                DefaultValue = defaultValue,
                Provider = provider,
                SerializeAs = SettingsSerializeAs.String
            };
            property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
            settings.Properties.Add(property);
        }
    }
}
