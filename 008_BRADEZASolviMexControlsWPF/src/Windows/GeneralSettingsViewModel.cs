/*
 * Exposes the general application settings to the settings dialog by reading and writing the
 * shared CoreSettings.Default and ControlSettings.Default stores and the AccessManager singleton
 * directly, so every setter changes live values without saving them; SettingsWindowViewModel later
 * saves or reloads those stores. The constructor loads the theme list, records the current
 * production flag for a later cancel, and applies the access level kept in the registry. Setting
 * ShowAllSettings or ShowProductionView raises ProductionClicked so the owning window can rebuild
 * its page buttons.
 */
using System;
using System.Collections.ObjectModel;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    public class GeneralSettingsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Identifier handed to AutoUpdater.Start; SettingsWindowViewModel sets it after
        /// constructing this view model.
        /// </summary>
        private string actualizeIdentfier;
        /// <summary>
        /// Scratch value used only by the IsProduction getter.
        /// </summary>
        private bool showing;
        /// <summary>
        /// The getter clears this field in its finally block, so each read of
        /// SendNewParamizationCommand returns a newly built Command.
        /// </summary>
        private Command sendNewParamizationCommand;
        private readonly ObservableCollection<string> themes;

        #endregion

        #region Constructors

        public GeneralSettingsViewModel()
        {
            themes = new ObservableCollection<string>();

            // The theme list is filled once, at construction.
            Themes.AddRange(ThemeHelper.ThemeFiles);

            // Snapshot used by the settings window on cancel, because the production flag lives in
            // AccessManager and reloading the settings stores does not restore it.
            BackupShowProductionView = AccessManager.Instance.IsProduction;

            // The registry value arrives boxed, so it is unboxed as int before the enum cast; any
            // other type, or a null result, leaves the current access level unchanged.
            object alevel = RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "AccessLevel");

            if (alevel is int)
                AccessManager.Instance.AccessLevel = (AccessLevel) (int) alevel;
        }

        #endregion

        #region Instance-Properties

        public Command SendNewParamizationCommand
        {
            get
            {
                try
                {
                    return sendNewParamizationCommand ?? (sendNewParamizationCommand = new Command(() =>
                    {
                        // A null or empty identifier makes the command do nothing.
                        if (!string.IsNullOrEmpty(ActualizeIdentfier))
                            AutoUpdaterDotNET.AutoUpdater.Start(ActualizeIdentfier);
                    }, true));
                }
                finally
                {
                    sendNewParamizationCommand = null;
                }
            }
        }

        public AccessLevel AccessLevel
        {
            get { return AccessManager.Instance.AccessLevel; }
            set { AccessManager.Instance.AccessLevel = value; }
        }

        public bool AllowMultipleInstances
        {
            get { return Core.Properties.CoreSettings.Default.AllowMultipleInstance; }
            set { Core.Properties.CoreSettings.Default.AllowMultipleInstance = value; }
        }
        public bool ShowAllSettings
        {
            get { return Core.Properties.CoreSettings.Default.ShowAllSettings;}
            set
            {
                Core.Properties.CoreSettings.Default.ShowAllSettings = value;
                // Raising ProductionClicked lets the settings window rebuild its buttons, because
                // it shows pages for plugins other than the current one only while ShowAllSettings
                // is true.
                OnProductionClicked();
            }
        }

        public bool AutoUpdate
        {
            get { return Core.Properties.CoreSettings.Default.CheckForUpdates; }
            set { Core.Properties.CoreSettings.Default.CheckForUpdates = value; }
        }

        public bool LoadLastConfig
        {
            get { return Core.Properties.CoreSettings.Default.LoadLastConfig; }
            set { Core.Properties.CoreSettings.Default.LoadLastConfig = value; }
        }

        public string CurrentTheme
        {
            get { return ControlSettings.Default.ThemePath; }
            set { ControlSettings.Default.ThemePath = value; }
        }

        public bool BackupShowProductionView { get; set; }

        /// <summary>
        /// Reads the registry on every get, independently of ShowProductionView; a missing value or
        /// text that bool.TryParse rejects gives false.
        /// </summary>
        public bool IsProduction
        {
            get
            {
                showing = false;
                bool.TryParse(RegistryHelper.ReadGlobalAppKey(HKey.CurrentUser, "IsProduction")?.ToString(),
                    out showing);
                return showing;
            }
        }

        public bool ShowComputeCommand
        {
            get { return Core.Properties.CoreSettings.Default.ShowComputeCommand; }
            set { Core.Properties.CoreSettings.Default.ShowComputeCommand = value; }
        }

        public bool ShowProductionView
        {
            get { return AccessManager.Instance.IsProduction; }
            set
            {
                AccessManager.Instance.IsProduction = value;
                OnProductionClicked();
            }
        }

        void OnProductionClicked()
        {
            ProductionClicked.Raise(this, null);
        }


        /// <summary>
        /// Subscribed by SettingsWindowViewModel, which rebuilds its page buttons each time it is
        /// raised.
        /// </summary>
        internal event EventHandler<EventArgs> ProductionClicked;

        #endregion

        public bool TraceSendingReceiving
        {
            get { return Core.Properties.CoreSettings.Default.TraceBytes; }
            set
            {
                Core.Properties.CoreSettings.Default.TraceBytes = value;
                // Switching byte tracing off also switches ASCII display off; switching it on
                // leaves ShowAsciiFormat as it was.
                if (!value)
                    ShowAsciiFormat = value;
            }
        }

        public bool ShowAsciiFormat
        {
            get { return Core.Properties.CoreSettings.Default.ShowAsciiFormat; }
            set { Core.Properties.CoreSettings.Default.ShowAsciiFormat = value; }
        }

        public bool TraceTimeSendingReceiving
        {
            get { return Core.Properties.CoreSettings.Default.TraceShowDate; }
            set { Core.Properties.CoreSettings.Default.TraceShowDate = value; }
        }

        /// <summary>
        /// No validation: this page never reports an error.
        /// </summary>
        public override bool ModelHasError()
        {
            return false;
        }

        public ObservableCollection<string> Themes
        {
            get { return themes; }
        }

        public bool LoadLastChosen
        {
            get { return ControlSettings.Default.LoadLastChosen; }
            set { ControlSettings.Default.LoadLastChosen = value; }
        }

        public bool CloseDialogAutomatically
        {
            get { return ControlSettings.Default.CloseDialogAutomatically;}
            set { ControlSettings.Default.CloseDialogAutomatically = value;}
        }

        public bool AlwaysShowDialog
        {
            get { return ControlSettings.Default.AlwayShowDialog; }
            set { ControlSettings.Default.AlwayShowDialog = value; }
        }

        public string ActualizeIdentfier
        {
            get { return actualizeIdentfier; }
            set
            {
                actualizeIdentfier = value;
            }
        }
    }
}
