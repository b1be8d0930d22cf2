using System;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.HelperClasses;

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// What the user may see and do: the access level and the production view, read from the registry values
    /// that XTool and the settings dialog write (AccessLevel, ShowProductionView).
    /// </summary>
    public class AccessManager : NotifyBase
    {
        private static AccessManager instance;

        private AccessLevel accessLevel;

        private AccessManager()
        {
            if (RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "AccessLevel") is int level)
            {
                accessLevel = (AccessLevel)level;
            }
        }

        public static AccessManager Instance
        {
            get { return instance ??= new AccessManager(); }
        }

        /// <summary>
        /// The access level; the settings dialog stores it when its settings are saved.
        /// </summary>
        public AccessLevel AccessLevel
        {
            get { return accessLevel; }
            set
            {
                accessLevel = value;
                NotifyPropertyChanged(nameof(AccessLevel));
            }
        }

        /// <summary>
        /// Whether the production view is shown (registry value ShowProductionView, which XTool keeps false on a
        /// PC that is no production PC); set, it is stored at once.
        /// </summary>
        public bool IsProduction
        {
            get { return Convert.ToBoolean(RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "ShowProductionView") ?? false); }
            set
            {
                RegistryHelper.WriteGlobalAppKey(HKey.CurrentUser, "ShowProductionView", value);
                NotifyPropertyChanged(nameof(IsProduction));
            }
        }

        /// <summary>
        /// Whether the device being set up is a cloud device; nothing in the program marks one, so false.
        /// </summary>
        public bool IsCloud { get; }

        /// <summary>
        /// Whether the device being set up takes the network settings of the pages; nothing in the program says
        /// otherwise, so true.
        /// </summary>
        public bool IsNormalDevice { get; } = true;

        /// <summary>
        /// A cloud device set up in the production view.
        /// </summary>
        public bool IsProductionCloud
        {
            get { return IsProduction && IsCloud; }
        }
    }
}
