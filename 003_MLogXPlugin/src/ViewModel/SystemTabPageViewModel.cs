/*
 * Keeps two SystemValues models for the device's system tab: System is bound to the view and
 * edited, while BackupSystem holds the values last read from the device. When the main view model
 * finishes a readout, the handler interprets the system section and StoreValue writes each
 * recognised key into System and, outside a factory reset, into BackupSystem too. ReturnValues
 * later compares the two and builds the key/value commands to write back, while SD formatting is
 * sent immediately after a confirmation dialog. Dispose detaches the readout handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MLogXPlugin;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.Commands.MLogX.Model;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Extensions.ValueTypes;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    /// is the viewmodel for the system tab in the settings dialog
    /// </summary>
    public class SystemTabPageViewModel : MLogTabPageViewModelBase
    {
        private Command? _formatSDCardCommand;

        /// <summary>
        /// initialize the class
        /// </summary>
        public SystemTabPageViewModel()
        {
            // Both models exist before the readout subscription below, so StoreValue never sees a
            // null model.
            System = new SystemValues();
            BackupSystem = new SystemValues();

            MainViewModel.ReadoutFinished += MainWindowViewModel_InfoReadoutFinishedEvent;

            // A serial number pushed through the cloud update event replaces the shown one, but
            // only when the access manager is in both cloud and production mode; the backup is not
            // touched, so the new number goes out with the next ReturnValues.
            EventAggregatorHelper.Current.GetEvent<CloudUpdateEvent>().Subscribe((uint sn) =>
            {
                if (AccessManager.Instance.IsCloud && AccessManager.Instance.IsProduction)
                {
                    System.SerialNumber = sn;
                }
            });
        }

        /// <summary>
        /// Baseline for change detection in ReturnValues; it stays at its previous values for keys
        /// read during a factory reset, so every compared field can differ.
        /// </summary>
        private SystemValues BackupSystem { get; set; }

        /// <summary>
        /// stores the device system settings
        /// </summary>
        public SystemValues System { get; set; }

        /// <summary>
        /// indicates if the model has error
        /// </summary>
        /// <returns>true, if the model has error</returns>
        public override bool ModelHasError()
        {
            // Reports no error in every case; this tab applies no validation of its own.
            return false;
        }

        /// <summary>
        /// returns if the values are changed
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, string> ReturnValues()
        {
            var tmp = new Dictionary<string, string>();

            if (AccessManager.Instance.IsProduction)
            {
                // In production a missing password, or any factory reset, gets a freshly generated
                // key; this runs before the comparison so the new key counts as a difference and
                // is sent.
                if (string.IsNullOrEmpty(System.RemotePassword) || MLogXPlugin.FactoryReset)
                {
                    System.RemotePassword = KeyGeneratorHelper.GetUniqueKey(20);
                }
            }

            var valuesChanged = MLogXPlugin.Compare(System, BackupSystem);

            // Differences are matched by property name string, so renaming the SystemValues
            // property would silently stop this command from being sent.
            if (valuesChanged.Differences.Where(diff => diff.PropertyName == "SDCleanupIntervall").Any() || MLogXPlugin.FactoryReset)
            {
                tmp.Add(MLogXCommands.CleanupIntervall, System.SDCleanupIntervall.ToString());
            }

            if (valuesChanged.Differences.Where(diff => diff.PropertyName == "RemotePassword").Any() || MLogXPlugin.FactoryReset)
            {
                // A password beginning with "$" is kept only locally and is never sent to the
                // device.
                if (!System.RemotePassword.StartsWith("$")) // Backup-Password (not be stored in device eeprom)
                {
                    tmp.Add(MLogXCommands.RemotePassword, System.RemotePassword);
                }
            }

            // The production-only values below are sent whenever they are set, whether or not they
            // changed.
            if (!string.IsNullOrEmpty(System.HardwareVersion) && AccessManager.Instance.IsProduction)
            {
                tmp.Add(MLogXCommands.HardwareVersion, System.HardwareVersion);
            }

            if (!string.IsNullOrEmpty(System.FirmwareVersion) && AccessManager.Instance.IsProduction)
            {
                tmp.Add(MLogXCommands.FirmwareVersion, System.FirmwareVersion);
            }

            if (System.ConstructionYear > 0 && AccessManager.Instance.IsProduction)
            {
                // The device stores a two-digit year: 2023 becomes "23" and 2005 becomes "05",
                // matching the +2000 applied when reading.
                tmp.Add(MLogXCommands.ConstructionYear, (System.ConstructionYear - 2000).ToString("D2"));
            }

            if (System.SerialNumber > 0 && AccessManager.Instance.IsProduction)
            {
                tmp.Add(MLogXCommands.Serialnumber, System.SerialNumber.ToString());
            }

            //--- SD format will add on formatSDCardCammand

            return tmp;
        }

        /// <summary>
        /// handles all received data and store them for a later comparison
        /// </summary>
        /// <param name="data">contains all received data from pge1274 device</param>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
            // Unknown keys are ignored; a key that appears twice is applied twice, so the later
            // value wins.
            for (var counter = 0; counter < data.Count; counter++)
            {
                if (data[counter].Key == MLogXCommands.CleanupIntervall)
                {
                    if (double.TryParse(data[counter].Value, out var intdata))
                    {
                        // During a factory reset only System is updated, leaving the backup
                        // different so the value is written again.
                        System.SDCleanupIntervall = intdata;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupSystem.SDCleanupIntervall = System.SDCleanupIntervall.DeepCopy();
                        }
                    }
                }
                else if (data[counter].Key == MLogXCommands.FreeSDCardSpace)
                {
                    if (long.TryParse(data[counter].Value, out var longdata))
                    {
                        // The product is computed in long, so 16 becomes 16 * 1024 * 1024 =
                        // 16777216 bytes without int overflow.
                        System.SDFreeSpace = longdata * 1024 * 1024; // mebibytes to bytes
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupSystem.SDFreeSpace = System.SDFreeSpace.DeepCopy();
                        }
                    }
                }
                else if (data[counter].Key == MLogXCommands.TotalSDCardSpace)
                {
                    if (long.TryParse(data[counter].Value, out var totaldata))
                    {
                        System.SDTotalSpace = totaldata * 1024 * 1024; // mebibytes to bytes
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupSystem.SDTotalSpace = System.SDTotalSpace.DeepCopy();
                        }
                    }
                }
                else if (data[counter].Key == MLogXCommands.FirmwareVersion)
                {
                    System.FirmwareVersion = data[counter].Value;
                    if (!MLogXPlugin.FactoryReset)
                    {
                        BackupSystem.FirmwareVersion = System.FirmwareVersion.DeepCopy();
                    }
                }
                else if (data[counter].Key == MLogXCommands.HardwareVersion)
                {
                    System.HardwareVersion = data[counter].Value;
                    // Unlike the other keys, the hardware version backup is updated even during a
                    // factory reset, so it only differs from System after a local edit.
                    BackupSystem.HardwareVersion = System.HardwareVersion.DeepCopy();
                }
                else if (data[counter].Key == MLogXCommands.ConstructionYear)
                {
                    if (int.TryParse(data[counter].Value, out var tmpYear))
                    {
                        // Two-digit year from the device: "23" becomes 2023.
                        System.ConstructionYear = tmpYear + 2000;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupSystem.ConstructionYear = System.ConstructionYear.DeepCopy();
                        }
                    }
                }
                else if (data[counter].Key == MLogXCommands.Devicename)
                {
                    System.DeviceName = data[counter].Value;
                    if (!MLogXPlugin.FactoryReset)
                    {
                        BackupSystem.DeviceName = System.DeviceName.DeepCopy();
                    }
                }
                else if (data[counter].Key == MLogXCommands.Serialnumber)
                {
                    // uint.Parse throws on a non-numeric or negative value instead of skipping it
                    // like the TryParse branches.
                    System.SerialNumber = uint.Parse(data[counter].Value);
                    if (!MLogXPlugin.FactoryReset)
                    {
                        BackupSystem.SerialNumber = System.SerialNumber.DeepCopy();
                    }
                }
                else if (data[counter].Key == MLogXCommands.RemotePassword)
                {
                    // While the local password starts with "$", the value read from the device is
                    // ignored so the local-only password survives the readout.
                    if (!System.RemotePassword.StartsWith("$")) // on failure save remote password (not be stored in device)
                    {
                        System.RemotePassword = data[counter].Value;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupSystem.RemotePassword = System.RemotePassword.DeepCopy();
                        }
                    }
                }
            }
        }

        private void MainWindowViewModel_InfoReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var content = e.Content;
            // Readouts without an interpreter are ignored and leave both models unchanged.
            if (e.Interpreter != null)
            {
                // Only the system section is interpreted; content is passed by reference, so the
                // interpreter may change it.
                var result = e.Interpreter.InterpredValues(ref content, MLogXCommands.System);

                StoreValue(result);
            }
        }

        /// <summary>
        /// command to format the SD card
        /// </summary>
        public Command FormatSDCardCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // instance.
                _formatSDCardCommand ??= new Command(ONFormatSDCard, true);
                return _formatSDCardCommand;
            }
        }

        private void ONFormatSDCard()
        {
            // The dialog defaults to No, so dismissing it without choosing Yes formats nothing.
            var result = CustomMessageBox.Show("Möchsten Sie wirklich die SD-Karte formtieren? Dieser Vorgang kann nicht rückgängig gemacht werden." + Environment.NewLine + Environment.NewLine +
                                               " Möchten Sie fortfahren?", "SD-Karte formatieren", global::System.Windows.MessageBoxButton.YesNo, global::System.Windows.MessageBoxImage.Warning,
                                               global::System.Windows.MessageBoxResult.No);

            if (result == global::System.Windows.MessageBoxResult.Yes)
            {
                // The key alone carries the request, so its value is null; the command is sent at
                // once rather than through ReturnValues.
                var tmp = new Dictionary<string, string> { { MLogXCommands.FormatSDCard, null! } };
                var sendSettings = new SendEventArgs(tmp);
                OnCommandSend(sendSettings);
            }
        }

        /// <summary>
        /// Leaves the readouts of the main view model, which it heard since construction.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Without this removal the main view model would keep calling into a disposed tab on
            // every readout.
            MainViewModel.ReadoutFinished -= MainWindowViewModel_InfoReadoutFinishedEvent;
            base.Dispose(disposing);
        }
    }
    /// <summary>
    /// Tells whether data is kept in a database or in a file.
    /// </summary>
    public enum Storing
    {
        /// <summary>
        /// Stored to database
        /// </summary>
        InDatabase,
        /// <summary>
        /// Stored to file
        /// </summary>
        InFile,
    }
}
