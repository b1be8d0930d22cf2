/*
 * Shows the general settings view and makes its DataContext either a new GeneralSettingsViewModel
 * or the one the caller passes, set after the XAML is loaded.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    /// <summary>
    /// Interaktionslogik für GeneralSettings.xaml
    /// </summary>
    public partial class GeneralSettings : UserControl
    {
        public GeneralSettings()
        {
            InitializeComponent();
            DataContext = new GeneralSettingsViewModel();
        }

        public GeneralSettings(GeneralSettingsViewModel gs)
        {
            InitializeComponent();
            DataContext = gs;
        }
    }
}
