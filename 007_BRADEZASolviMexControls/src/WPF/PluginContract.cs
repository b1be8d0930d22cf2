using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using BRADEZA.SolviMex.PluginSystem;

namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    /// A device plug-in with its WPF surface: the view, image, menu, key bindings and settings page that the
    /// program shows for it.
    /// </summary>
    public abstract class PluginContract : BasicPluginContract
    {
        public abstract System.Drawing.Image PluginImage { get; }

        /// <summary>
        /// The view of the plug-in in the main window.
        /// </summary>
        public abstract UserControl MainContent { get; }

        public abstract List<InputBinding> GetInputBindings();

        public abstract ObservableCollection<MenuItem> GetMenuItems();

        /// <summary>
        /// The page of the plug-in in the settings dialog.
        /// </summary>
        public abstract UserControl GetSettingsControl();
    }
}
