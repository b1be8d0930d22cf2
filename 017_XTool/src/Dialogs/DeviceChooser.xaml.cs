/*
 * Builds a WPF window whose view model controls when it closes: the constructor that takes plugins
 * builds the view model from them, binds it and closes the window when it raises RequestClose.
 */
using BRADEZA.SolviMex.PluginSystem;
using System.Collections.Generic;
using System.Windows;

namespace XTool.Dialogs {
    public partial class DeviceChooser : Window {
        public DeviceChooser() {
            InitializeComponent();
        }

        private void Vm_RequestClose(object sender, System.EventArgs e) {
            ((DeviceChooserViewModel)DataContext).RequestClose -= Vm_RequestClose;
            Close();
        }

        public DeviceChooser(ICollection<System.Lazy<IDevicePluginContract, IPluginMetadata>> plugins) : this() {
            DeviceChooserViewModel vm = new(ref plugins);
            vm.RequestClose += Vm_RequestClose;
            DataContext = vm;
        }
    }
}
