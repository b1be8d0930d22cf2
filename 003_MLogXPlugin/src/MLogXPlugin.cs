/*
 * Exports the MLog-X device plug-in to the host through MEF as one shared instance, and builds its
 * UI only when the host first asks for it. MainContent and the Parametrierung menu both go through
 * GetMainViewModel, so the menu's Read, Send, Save and Restore commands act on the same view model
 * the main view shows. The options view has its own OptionViewModel. SaveSettings and
 * RefuseSettings persist or reload the shared Settings.Default. The static FactoryReset flag is
 * switched from the menu and is also set for a moment by MainViewModel.Restore.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BRADEZA.SolviMex.Controls.WPF;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.PluginSystem;
using KellermanSoftware.CompareNetObjects;
using MLogXPlugin.Properties;
using MLogXPlugin.Resources;
using MLogXPlugin.ViewModel;

namespace MLogXPlugin
{
    /// <summary>
    /// The plug-in of the MLog-X data logger: its pages for reading and sending the logger's
    /// configuration, the production page, the options page and the "Parametrierung" menu.
    /// </summary>
    [Export(typeof(IDevicePluginContract))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportMetadata("Name", "MLog-X")]
    [ExportMetadata("PluginId", "81EDA176-BF11-4A90-9CFD-95056923FF38")]
    public class MLogXPlugin : PluginContract
    {
        /// <summary>
        /// Set by the first Dispose so that later calls return at once.
        /// </summary>
        private bool disposed;
        private UserControl mainControl;
        private UserControl settingsControl;
        private MainViewModel mainViewModel;
        private OptionViewModel optionViewModel;

        public MLogXPlugin()
        {
            // Runs once per instance; with CreationPolicy.Shared that means once per host
            // container.
            Settings.Default.DoUpgrade();
        }

        /// <summary>
        /// While set, Send writes every value, and a read leaves the pages' comparison values as
        /// they were.
        /// </summary>
        public static bool FactoryReset { get; set; }

        /// <summary>
        /// Compares two values of a page; the result names every property that differs.
        /// </summary>
        public static ComparisonResult Compare(object expected, object actual)
        {
            // MaxDifferences is raised to int.MaxValue so the comparison does not stop at the
            // library's default limit and lists every differing property.
            return new CompareLogic(new ComparisonConfig { MaxDifferences = int.MaxValue }).Compare(expected, actual);
        }

        public override System.Drawing.Image PluginImage => null;

        public override string DllName => LibraryAssemblyInformation.LibraryAssemblyProduct;

        public override string Title => LibraryAssemblyInformation.LibraryAssemblyTitle;

        public override bool PossibleCloud => true;

        public override bool HasSettings => true;

        /// <summary>
        /// Unlike the other flags this can be changed by the host; it starts as true.
        /// </summary>
        public override bool Usable { get; set; } = true;

        public override UserControl MainContent
        {
            get
            {
                // Built on first access and then reused, so the host always gets the same view
                // bound to the one shared MainViewModel.
                return mainControl ??= new View.MainView { DataContext = GetMainViewModel() };
            }
        }

        public override UserControl GetSettingsControl()
        {
            // Both the view and its view model are created once; SaveSettings relies on
            // optionViewModel being null until this runs.
            return settingsControl ??= new View.OptionView { DataContext = optionViewModel ??= new OptionViewModel() };
        }

        public override ObservableCollection<MenuItem> GetMenuItems()
        {
            var viewModel = GetMainViewModel();
            // The check mark is taken from FactoryReset only when the menu is built, so a menu
            // built later shows the current state.
            var factoryDefault = new MenuItem { Header = Strings.Menu_Parametrization_FactoryDefault, IsCheckable = true, IsChecked = FactoryReset };
            // IsCheckable toggles IsChecked before Click fires, so the handler copies the new
            // state into the static flag.
            factoryDefault.Click += (sender, e) => FactoryReset = factoryDefault.IsChecked;
            var menu = new MenuItem { Header = Strings.Menu_Parametrization };
            menu.Items.Add(new MenuItem { Header = Strings.Menu_Parametrization_Read, Command = viewModel.ReadCommand });
            menu.Items.Add(new MenuItem { Header = Strings.Menu_Parametrization_Send, Command = viewModel.SendCommand });
            var save = new MenuItem { Header = Strings.Menu_Parametrization_Save, Command = viewModel.SaveCommand };
            // IsEnabled follows Settings.CanFileExport through a binding, so turning the option
            // off disables Save without rebuilding the menu.
            save.SetBinding(MenuItem.IsEnabledProperty, new Binding(nameof(Settings.CanFileExport)) { Source = Settings.Default });
            menu.Items.Add(save);
            menu.Items.Add(new MenuItem { Header = Strings.Menu_Parametrization_Resore, Command = viewModel.RestoreCommand });
            menu.Items.Add(factoryDefault);
            return new ObservableCollection<MenuItem> { menu };
        }

        public override List<InputBinding> GetInputBindings()
        {
            return new List<InputBinding>();
        }

        public override string GetWindowsTitleEx()
        {
            return string.Empty;
        }

        public override void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Stores the options and the list of network addresses.
        /// </summary>
        public override void SaveSettings()
        {
            // The options view model exists only once the settings control has been shown;
            // otherwise only Settings.Default is saved.
            optionViewModel?.StoreRecentOpen();
            Settings.Default.Save();
        }

        public override void RefuseSettings()
        {
            // Drops unsaved changes, so Settings.Default returns to its last stored values.
            Settings.Default.Reload();
        }

        public override bool ShowMsg(bool d)
        {
            return false;
        }

        public override void LoadFirmware()
        {
        }

        private MainViewModel GetMainViewModel()
        {
            // The single place where the main view model is created, shared by MainContent and
            // GetMenuItems.
            return mainViewModel ??= new MainViewModel();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // The view models are disposed before the controls are released.
                mainViewModel?.Dispose();
                optionViewModel?.Dispose();
                mainControl = null;
                settingsControl = null;
            }

            disposed = true;
            // The base class is called only on the first Dispose.
            base.Dispose(disposing);
        }
    }
}
