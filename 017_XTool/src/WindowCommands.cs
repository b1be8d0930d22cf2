using BRADEZA.SolviMex.Controls.WPF.Dialogs;
using BRADEZA.SolviMex.Controls.WPF.Windows;
using BRADEZA.SolviMex.PluginSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace XTool
{
    public static class WindowCommands
    {
        static SettingsWindow settings;

        public static void ShowAbout()
        {
            using (var d = new AboutDialog())
            {
                d.ShowDialog();
            }
        }

        public static void ShowProtocolViewCommand()
        {
            ProtocolView pw = new ProtocolView();
            // Modeless, so every call opens another independent instance.
            pw.Show();
        }

        public static void ShowTelegramViewCommand()
        {
            MBusTelegramView pw = new MBusTelegramView();
            pw.Show();
        }

        public static bool ShowSettingsCommand(System.Collections.ObjectModel.ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>> plugins)
        {
            if (settings == null)
            {
                // The update file path is read from settings each time the window is created.
                settings = new SettingsWindow() { DataContext = new SettingsWindowViewModel(plugins, Properties.Settings.Default.ActualizationFile) };
            }

            settings.ShowDialog();

            var result = settings.DialogResult;
            // A closed WPF window cannot be shown again, so clearing the field makes the next call
            // build a fresh window and view model; the old view model is disposed, which detaches it
            // from the culture change.
            ((SettingsWindowViewModel)settings.DataContext).Dispose();
            settings = null;
            // DialogResult stays null when the window closes without being confirmed, which counts
            // as false.
            return result.GetValueOrDefault();
        }

        static void AddItemView_Closed(object sender, EventArgs e)
        {
            settings = null;
        }

        static Action EmptyDelegate = delegate () { };
    }
}
