using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.PluginSystem;

namespace XTool.Dialogs
{
    /// <summary>
    /// Lists the loaded device plug-ins that may be used on this PC and closes the chooser with the one picked.
    /// </summary>
    public class DeviceChooserViewModel : ViewModelBase
    {
        public DeviceChooserViewModel(ref ICollection<Lazy<IDevicePluginContract, IPluginMetadata>> plugins)
        {
            Plugins = plugins.Where(x => x.Value.Usable).ToList();
            ChooseCommand = new Command(Choose);
        }

        public event EventHandler RequestClose;

        public List<Lazy<IDevicePluginContract, IPluginMetadata>> Plugins { get; }

        /// <summary>
        /// The plug-in picked; null while none is.
        /// </summary>
        public Lazy<IDevicePluginContract, IPluginMetadata> SelectedPlugin { get; private set; }

        /// <summary>
        /// Picks the plug-in of the parameter and closes the chooser; without one nothing happens.
        /// </summary>
        public ICommand ChooseCommand { get; }

        private void Choose(object parameter)
        {
            if (parameter is Lazy<IDevicePluginContract, IPluginMetadata> plugin)
            {
                SelectedPlugin = plugin;
                RequestClose?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
