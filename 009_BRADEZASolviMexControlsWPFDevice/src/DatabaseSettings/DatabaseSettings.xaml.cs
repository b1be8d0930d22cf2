/*
 * Hosts the database settings control, creating a new view model as its data context and
 * validating it once, in the same way as the cloud tab page.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.Devices.SharedGuis.DatabaseSettings
{
    /// <summary>
    /// Interaction logic for DatabaseSettings.xaml
    /// </summary>
    public partial class DatabaseSettings : UserControl
    {
        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        public DatabaseSettings()
        {
            InitializeComponent();
            DatabaseSettingsViewModel vm = new DatabaseSettingsViewModel();
            base.DataContext = vm;

            // Validation runs after the data context is set, so its starting state is checked
            // before any user input.
            vm.Validate();
        }
        #endregion
    }
}
