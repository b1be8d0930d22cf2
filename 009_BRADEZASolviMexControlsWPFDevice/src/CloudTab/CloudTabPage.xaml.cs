/*
 * Builds a tab page that creates its own view model, sets it as the data context for the XAML
 * bindings, and validates it once while being constructed.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.Devices.SharedGuis.CloudTab
{
    /// <summary>
    /// Interaction logic for CloudTabPage.xaml
    /// </summary>
    public partial class CloudTabPage : TabItem
    {
        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        public CloudTabPage()
        {
            InitializeComponent();
            var vm = new CloudTabPageViewModel();
            base.DataContext = vm;
            // Validation runs once after binding, so the view model's error state reflects its
            // starting values.
            vm.Validate();
        }

        #endregion
    }
}
