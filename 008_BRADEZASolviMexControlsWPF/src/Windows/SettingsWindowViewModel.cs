/*
 * Drives the settings dialog: DeviceButtons holds a General button and one button per plugin with
 * settings, and each runs ShowSettingsCommand to swap SettingsView between the General page and a
 * plugin's control. SaveCommand takes a bool: true saves plugin settings, both settings stores and
 * the access level, and false rejects plugin settings and reloads the stores; either way plugins
 * are notified and the window closes. Opening a plugin page changes the database assembly name,
 * and closing puts back the value seen at construction. The buttons are rebuilt on culture change,
 * on ProductionClicked and after saving.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infralution.Localization.Wpf;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Core.Commands;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.PluginSystem;
using BRADEZA.SolviMex.PluginSystem.Properties;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    public class SettingsWindowViewModel : ViewModelBase
    {
        #region NeededProperties
        /// <summary>
        ///     Anzeige des Settings und Input-Dialog
        /// </summary>
        private GeneralSettings gs;

        private GeneralSettingsViewModel gsvm;
        private ResourceHandler rh;
        private UserControl settingsView;
        private ICommand showSettingsCommand;
        private bool disposed;

        public UserControl SettingsView
        {
            get
            {
                return settingsView;
            }
            set
            {
                settingsView = value;
                NotifyPropertyChanged("SettingsView");
            }
        }

        /// <summary>
        /// Stays empty with the parameterless constructor, which leaves only the General page; the
        /// two-argument constructor replaces it with the caller's plugins.
        /// </summary>
        private ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>> ReladtedPlugins { get; set; }

        #endregion


        /// <summary>
        /// merkt sich die geladene Assambly
        /// </summary>
        private string loadedAssambly = string.Empty;

        #region ctor

        public SettingsWindowViewModel()
        {
            // Supplies the localized General button text; ShowSettings compares against the same
            // resource string to recognise that button.
            rh = new ResourceHandler(typeof(SettingsWindowViewModel),
                ControlSettings.Default.ResourceNamespace, false, "Common");

            // The parameterless constructor builds no buttons; DeviceButtons stays empty until
            // CreateSettings runs.
            deviceButtons = new ObservableCollection<Button>();
            gsvm = new GeneralSettingsViewModel();
            gsvm.ProductionClicked += Gsvm_ProductionClicked;
            gs = new GeneralSettings(gsvm);
            ReladtedPlugins = new ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>>();

            CultureManager.UICultureChanged += CultureManager_UICultureChanged;

            SettingsView = gs;

            loadedAssambly = DatabaseAbstraction.Instance.AssemblyName;
        }

        private void Gsvm_ProductionClicked(object sender, EventArgs e)
        {
            CreateSettings();
        }

        public SettingsWindowViewModel(ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>> plugins,
            string actualizeFile) : this()
        {
            ReladtedPlugins = plugins;
            // Buttons are built only after the plugin list is in place; each plugin's Lazy Value
            // is then created if needed and told that the dialog opened.
            CreateSettings();
            foreach (Lazy<IDevicePluginContract, IPluginMetadata> device in ReladtedPlugins)
            {
                device.Value.OnSettingsOpened();
            }
            gsvm.ActualizeIdentfier = actualizeFile;
        }

        void CultureManager_UICultureChanged(object sender, EventArgs e)
        {
            // Rebuilds the buttons so the General label appears in the new language.
            CreateSettings();
            // The General page is built again in the new language, on the same view model.
            SettingsView = new GeneralSettings(gsvm);
        }

        private void CreateSettings()
        {
            // Starts from an empty list each time, so repeated rebuilds do not duplicate buttons;
            // General is always first.
            deviceButtons.Clear();

            // Tag and content hold the localized text that ShowSettings matches to open the
            // General page.
            var button1 = new Button
            {
                Tag = rh.GetString("Button_Text_General")
            };

            button1.Content = button1.Tag;
            button1.Command = ShowSettingsCommand;
            deviceButtons.Add(button1);

            foreach (var device in ReladtedPlugins)
            {
                // Unless ShowAllSettings is on, only the current plugin gets a button: with
                // plugins A and B and B current, the list becomes General, then B if B has
                // settings.
                if (!Core.Properties.CoreSettings.Default.ShowAllSettings && device.Metadata.Name != PluginSettings.Default.CurrentPluginName)
                    continue;

                // Reading Value creates the plugin instance if needed; plugins without settings
                // get no button.
                if (device.Value == null || !device.Value.HasSettings) continue;

                var button = new Button
                {
                    Tag = device.Metadata.Name
                };
                // Plugin names go into a wrapping TextBlock so long names fit the button, while
                // the Tag keeps the plain name for lookup.
                var textBlock = new TextBlock
                {
                    TextWrapping = TextWrapping.Wrap,
                    Text = device.Metadata.Name
                };
                button.Command = ShowSettingsCommand;
                button.Content = textBlock;
                deviceButtons.Add(button);
            }
        }

        #endregion

        #region Properties

        public ICommand ShowSettingsCommand
        {
            get
            {
                if (showSettingsCommand == null)
                    showSettingsCommand = new Command(ShowSettings, true);

                return showSettingsCommand;
            }
        }

        public void ShowSettings(object parameter)
        {
            // The parameter is cast to string; a match with the localized General text shows a new
            // General page on the same view model.
            if ((string)parameter == rh.GetString("Button_Text_General"))
            {
                SettingsView = new GeneralSettings(gsvm);
                return;
            }

            // A plugin page is found by metadata name; showing it also switches the database
            // assembly name to that plugin until CloseSettings restores it.
            IDevicePluginContract contract = ReladtedPlugins.Where(y => y.Metadata.Name == (string)parameter).FirstOrDefault()
                .Value;
            if (contract != null && contract.HasSettings)
            {
                SettingsView = ((PluginContract) contract).GetSettingsControl();
                DatabaseAbstraction.Instance.AssemblyName = (string)parameter;
            }
        }
        #endregion

        /// <summary>
        /// Detaches from the static CultureManager event and from the general view model; the
        /// disposed flag makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                CultureManager.UICultureChanged -= CultureManager_UICultureChanged;
                if (gsvm != null)
                {
                    gsvm.ProductionClicked -= Gsvm_ProductionClicked;
                    gsvm.Dispose();
                }
            }
            disposed = true;
            base.Dispose(disposing);
        }

        #region Save / Open Parameters

        private ICommand saveCommand;

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                    saveCommand = new Command(CloseSettings, true);

                return saveCommand;
            }
        }

        private void CloseSettings(object parameter)
        {
            // With a null parameter no window is closed and only the assembly name is restored;
            // true saves, false cancels.
            Window win = FindOwnerWindow(this);

            if (parameter != null)
            {
                if ((bool) parameter)
                {
                    foreach (Lazy<IDevicePluginContract, IPluginMetadata> device in ReladtedPlugins)
                    {
                        device.Value.SaveSettings();
                    }

                    ControlSettings.Default.Save();
                    Core.Properties.CoreSettings.Default.Save();
                    // Stored as int, the only form the GeneralSettingsViewModel constructor
                    // accepts when reading it back.
                    RegistryHelper.WriteGlobalAppKey(HKey.CurrentUser, "AccessLevel",
                        (int) AccessManager.Instance.AccessLevel);

                    ThemeHelper.SwitchTheme(ControlSettings.Default.ThemePath);

                    win.DialogResult = true;

                    CreateSettings();
                }
                else
                {
                    foreach (Lazy<IDevicePluginContract, IPluginMetadata> device in ReladtedPlugins)
                    {
                        device.Value.RefuseSettings();
                    }

                    ControlSettings.Default.Reload();
                    Core.Properties.CoreSettings.Default.Reload();
                    // Reload does not touch the production flag held by AccessManager, so the
                    // snapshot from construction is written back; this also raises
                    // ProductionClicked and rebuilds the buttons.
                    gsvm.ShowProductionView = gsvm.BackupShowProductionView;
                    win.DialogResult = false;
                }
                // Runs for both save and cancel, before the views are refreshed and the window
                // closes; OnSettingsClosed comes after the close.
                foreach (Lazy<IDevicePluginContract, IPluginMetadata> device in ReladtedPlugins)
                {
                    device.Value.OnSettingsActualized();
                }
                AccessManager.Instance.NotifyAllProperties();
                DatabaseAbstraction.Instance.Restore();
                DatabaseAbstraction.Instance.NotifyAllProperties();
                gsvm.NotifyAllProperties();
                WindowCommand.CloseWindow(this);

                foreach (Lazy<IDevicePluginContract, IPluginMetadata> device in ReladtedPlugins)
                {
                    device.Value.OnSettingsClosed();
                }
            }

            //das mit der anderen Datenbank muss immmer zurück changed werden
            //unabhaengig davon ob cancelliert oder gespeichert wird
            DatabaseAbstraction.Instance.AssemblyName = loadedAssambly;
        }

        /// <summary>
        /// Returns the window whose DataContext is the view model, or else the single active
        /// window, or null when neither exists; SingleOrDefault throws if more than one window
        /// matches.
        /// </summary>
        private static Window FindOwnerWindow(object viewModel)
        {
            if (viewModel != null)
            {
                Window window = Application.Current.Windows.Cast<Window>()
                    .Where(x => x.DataContext == viewModel).SingleOrDefault();
                if (window == null)
                    foreach (Window win in Application.Current.Windows.Cast<Window>()
                        .Where(x => x.DataContext == viewModel))
                        return win;
                else
                    return window;
            }
            return Application.Current.Windows.Cast<Window>().Where(x => x.IsActive).SingleOrDefault();
        }
        #endregion

        private ObservableCollection<Button> deviceButtons;

        /// <summary>
        /// Bound list of page buttons; CreateSettings clears and refills this same collection.
        /// </summary>
        public ObservableCollection<Button> DeviceButtons
        {
            get { return deviceButtons; }
            set { deviceButtons = value; }
        }

        public override bool ModelHasError()
        {
            throw new NotImplementedException();
        }
    }
}
