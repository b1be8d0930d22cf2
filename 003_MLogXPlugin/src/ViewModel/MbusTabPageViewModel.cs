/*
 * Backs the M-Bus tab: it holds the list of configured meters and the bus state, fills both from
 * device readouts, and turns user edits back into device commands. Readouts arrive through the
 * ReadoutFinished handler, go through the interpreter and land in StoreValue. StoreValue routes
 * each key/value pair to the meter list, the state object or the stored level converter settings.
 * After a load, the backup copies are refreshed so that ReturnValues sends only values that differ
 * from them. A scan started here sends a start command and then polls info and config on a five
 * second timer until the reported scan address reaches 100 percent.
 */
namespace MLogXPlugin.ViewModel
{
    using KellermanSoftware.CompareNetObjects;
    using global::MLogXPlugin.Model;
    using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
    using BRADEZA.SolviMex.Controls.WPF.Collections;
    using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
    using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
    using BRADEZA.SolviMex.Core;
    using BRADEZA.SolviMex.Core.Classes;
    using BRADEZA.SolviMex.Core.Commands.MLogX.Model;
    using BRADEZA.SolviMex.Core.Devices;
    using BRADEZA.SolviMex.Core.Devices.MLogX;
    using BRADEZA.SolviMex.Core.Event_Arguments;
    using BRADEZA.SolviMex.Core.HelperClasses;
    using BRADEZA.SolviMex.Core.QueueHandling;
    using BRADEZA.SolviMex.Core.ResourceAccess;
    using BRADEZA.SolviMex.Extensions;
    using BRADEZA.SolviMex.Extensions.ValueTypes;
    using BRADEZA.SolviMex.Protocols;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Diese Klasse realisiert das ViewModel der Mbus Tab-Page.
    /// </summary>
    public class MbusTabPageViewModel : MLogTabPageViewModelBase
    {
        private ActionCommand<KeyEventArgs> deleteConfCommand;
        private bool isIndeterminate;
        private bool isMBusEditable;
        private MBusValues mbus;
        private MbusStateValues mbusState;
        private bool disposed = false;
        /// <summary>
        /// Cached result of the last StoreValue pass, which is true when every listed meter has
        /// LoggingInterval None. The Alltrans getter falls back to this value.
        /// </summary>
        private bool alltrans;
        public ActionCommand<System.Windows.Input.KeyEventArgs> DeleteConfCommand
        {
            get
            {
                // Created once on first access and reused, so each binding gets the same command
                // instance.
                if (this.deleteConfCommand is null)
                {
                    this.deleteConfCommand = new ActionCommand<System.Windows.Input.KeyEventArgs>(this.ResetMBusCounterInfo);
                }

                return this.deleteConfCommand;
            }
        }

        private Command deleteConfContextCommand;
        public Command DeleteConfContextCommand
        {
            get
            {
                if (this.deleteConfContextCommand is null)
                {
                    this.deleteConfContextCommand = new Command(() =>
                    {
                        // Reset does nothing when no meter is selected, and editability is then
                        // recomputed from the current selection.
                        this.Reset();
                        this.IsMBusEditable = this.mbus is not null;
                    });
                }

                return this.deleteConfContextCommand;
            }
        }

        internal Command DeleteMBusCollectionCommand
        {
            get
            {
                // A new Command is built on every read of this property. Running it empties the
                // displayed meter list but leaves the backup list as it is.
                return new Command(() =>
                {
                    this.MBusDeviceCollection.Clear();
                });
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                return this.isIndeterminate;
            }

            set
            {
                this.isIndeterminate = value;
                this.NotifyPropertyChanged("IsIndeterminate");
            }
        }

        public bool IsMBusEditable
        {
            get
            {
                return this.isMBusEditable;
            }

            set
            {
                this.isMBusEditable = value;
                this.NotifyPropertyChanged("IsMBusEditable");
            }
        }

        public MBusValues MBus
        {
            get
            {
                return this.mbus;
            }

            set
            {
                this.mbus = value;
                // Editing is enabled exactly when a meter is selected, so clearing the selection
                // also locks the editor.
                this.IsMBusEditable = this.mbus is not null;
                this.NotifyPropertyChanged("MBus");
            }
        }

        /// <summary>
        /// Live list bound to the view. Its entries are matched by DeviceNumber, not by position,
        /// when readouts come in.
        /// </summary>
        public ThreadSafeObservableCollection<MBusValues> MBusDeviceCollection
        {
            get; set;
        }

        /// <summary>
        /// Snapshot of the list as last read from or written to the device. ReturnValues compares
        /// against it, index by index, to find changed meters.
        /// </summary>
        public ThreadSafeObservableCollection<MBusValues> BackupMBusDeviceCollection
        {
            get; set;
        }

        public MbusStateValues MbusState
        {
            get
            {
                return this.mbusState;
            }

            set
            {
                this.mbusState = value;
                this.NotifyPropertyChanged("MbusState");
            }
        }

        /// <summary>
        /// Snapshot of the bus state as last received. It is compared against MbusState only for
        /// the daily scan flag.
        /// </summary>
        public MbusStateValues BackupMbusState
        {
            get; set;
        }

        public string StateDescription
        {
            get
            {
                return this.stateDescription;
            }

            set
            {
                this.stateDescription = value;
                this.NotifyPropertyChanged("StateDescription");
            }
        }

        /// <summary>
        /// Überprüft alle Mbus-Geräte auf Validierungsfehler.
        /// </summary>
        /// <returns>True wenn Eingaben fehlerhaft, sonst False</returns>
        public override bool ModelHasError()
        {
            // An empty collection has nothing to check and so reports no error.
            var hasError = false;
            foreach (MBusValues item in this.MBusDeviceCollection)
            {
                var model = item as NotifyBase;
                // Validate runs before HasErrors is read, so the flag reflects the current values
                // rather than a stale check. The loop stops at the first meter with errors.
                model.Validate();
                hasError = model.HasErrors;
                if (hasError)
                {
                    break;
                }
            }

            return hasError;
        }

        /// <summary>
        /// Setzt alle Werte auf Default zurück.
        /// </summary>
        private void Reset()
        {
            // Does nothing when no meter is selected, because MBus is then null.
            this.MBus?.Reset();
        }

        private void ResetMBusCounterInfo(System.Windows.Input.KeyEventArgs e)
        {
            // The handler runs for every key event, but only the Delete key clears the selected
            // meter. Editability is refreshed after any key.
            if (e.Key == Key.Delete)
            {
                this.Reset();
            }

            this.IsMBusEditable = this.mbus is not null;
        }

        private string stateDescription = string.Empty;

        private string processText = string.Empty;
        public MbusTabPageViewModel()
        {
            // Resource lookups for this class, such as the per-command description text in
            // CallSignalStrength, go through this handler.
            this.rm = new ResourceHandler(typeof(MbusTabPageViewModel), global::MLogXPlugin.Properties.Settings.Default.ResourceNamespace);
            this.MbusState = new MbusStateValues();
            this.BackupMbusState = new MbusStateValues();

            this.MBusDeviceCollection = new ThreadSafeObservableCollection<MBusValues>();
            this.BackupMBusDeviceCollection = new ThreadSafeObservableCollection<MBusValues>();

            // Readouts reach this view model only through this subscription, which Dispose removes
            // again.
            MainViewModel.ReadoutFinished += this.MainWindowViewModel_InfoReadoutFinishedEvent;
        }

        private List<KeyValuePair<string, VariableDataMediums>> mediumList;

        public List<KeyValuePair<string, VariableDataMediums>> MediumList
        {
            get
            {
                // Built lazily once, with one entry per enum value. The key is the value's
                // description text, so a view can show the text and bind the enum value.
                if (this.mediumList is null)
                {
                    this.mediumList = new List<KeyValuePair<string, VariableDataMediums>>();
                    foreach (var item in Enum.GetValues(typeof(VariableDataMediums)))
                    {
                        var desctription = ((Enum)item).GetEnumDescription();
                        var keyPair = new KeyValuePair<string, VariableDataMediums>(desctription, (VariableDataMediums)item);
                        this.mediumList.Add(keyPair);
                    }
                }

                return this.mediumList;
            }
        }

        /// <summary>
        /// Erstellt ein Mbus-Value Objekt mit den übergebenen Werten.
        /// </summary>
        /// <param name="number">Mbus-Nummer.</param>
        /// <param name="data">Werte.</param>
        /// <returns>Ein gefüllter MbusValue.</returns>
        public MBusValues CreateMbus(int number, string data)
        {
            try
            {
                // Expects exactly seven comma-separated fields, in the same order ReturnValues
                // writes them: primary id, secondary id, manufacturer, generation, medium, baud
                // rate and logging interval. Any other count returns an MBusValues with none of
                // these fields set.
                var arrayData = data.Split(new[] { ',' });
                MBusValues mbus = new MBusValues();
                if (arrayData.Length == 7)
                {
                    mbus.DeviceNumber = number;
                    int i = 0;
                    // A primary id that is not an integer leaves PrimaryID at its default instead
                    // of failing the whole record.
                    if (int.TryParse(arrayData[0], out i))
                    {
                        mbus.PrimaryID = i;
                    }

                    mbus.SecondaryID = arrayData[1];
                    mbus.ManufacturerByte = arrayData[2];
                    mbus.GenerationByte = arrayData[3];
                    mbus.MediumByte = arrayData[4];
                    // Enum.Parse accepts either the member name or its numeric text, so "2" and a
                    // baud rate name both parse.
                    mbus.Baudrate = (Baudrates)Enum.Parse(typeof(Baudrates), arrayData[5]);
                    mbus.LoggingInterval = (LogIntervals)Enum.Parse(typeof(LogIntervals), arrayData[6]);
                }

                arrayData = null;

                return mbus;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
        }

        private void RestoreBackup()
        {
            // Copies back slot by slot, and only when both lists have the same length. Otherwise
            // the live list is left unchanged.
            if (this.MBusDeviceCollection.Count == this.BackupMBusDeviceCollection.Count)
            {
                for (int i = 0; i < this.MBusDeviceCollection.Count; i++)
                {
                    this.MBusDeviceCollection[i] = this.BackupMBusDeviceCollection[i];
                }
            }
        }

        /// <summary>
        /// Builds the command-to-value map for everything that differs from the last snapshot. On a
        /// factory reset it includes every value instead. The snapshots are then refreshed, so an
        /// immediate second call without edits returns only the level converter entries, if their
        /// changed-settings flags are set.
        /// </summary>
        public override Dictionary<string, string> ReturnValues()
        {
            Dictionary<string, string> returns = new Dictionary<string, string>();
            StringBuilder resultCommand = new StringBuilder();
            try
            {
                for (int i = 0; i < this.MBusDeviceCollection.Count; i++)
                {
                    // Only indexes below MainViewModel.mbusDeviceCount are considered. A meter is
                    // sent when the comparer finds any difference from its backup at the same
                    // index, or when a factory reset forces it.
                    if (i < MainViewModel.mbusDeviceCount && (!MLogXPlugin.Compare(this.MBusDeviceCollection[i], this.BackupMBusDeviceCollection[i]).AreEqual || MLogXPlugin.FactoryReset))
                    {
                        resultCommand.Append(this.MBusDeviceCollection[i].PrimaryID);
                        resultCommand.Append(',');
                        // The value is written in the same seven-field order that CreateMbus
                        // reads. For example, PrimaryID 5, SecondaryID "1234" and manufacturer
                        // "AB" start as "5,00001234,00AB,...", because the ids are zero-padded to
                        // 8 and 4 characters.
                        resultCommand.Append(this.MBusDeviceCollection[i].SecondaryID.PadLeft(8, '0'));
                        resultCommand.Append(',');
                        resultCommand.Append(this.MBusDeviceCollection[i].ManufacturerByte.PadLeft(4, '0'));
                        resultCommand.Append(',');
                        resultCommand.Append(this.MBusDeviceCollection[i].GenerationByte);
                        resultCommand.Append(',');
                        resultCommand.Append(this.MBusDeviceCollection[i].MediumByte);
                        resultCommand.Append(',');
                        resultCommand.Append((int)this.MBusDeviceCollection[i].Baudrate);
                        resultCommand.Append(',');
                        resultCommand.Append((int)this.MBusDeviceCollection[i].LoggingInterval);
                        // Each meter's key is the channel config command followed by its
                        // DeviceNumber. The builder is cleared right after, so the next meter
                        // starts from an empty string.
                        returns.Add(MLogXCommands.ChannelConfig + this.MBusDeviceCollection[i].DeviceNumber.ToString(), resultCommand.ToString());
                        resultCommand.Clear();
                    }
                }

                // The count is stored after the loop, so the bound used in the loop is the one
                // from the previous call.
                MainViewModel.mbusDeviceCount = (ushort)this.MBusDeviceCollection.Count;
 
                int changedSettings = Properties.Settings.Default.ChangedSettings;
                // Level converter port and baud rate come from the stored application settings,
                // not from this tab's models. They are sent when their flag is set in
                // ChangedSettings, or on a factory reset.
                if (FlagsHelper.IsSet((SettingsSet)changedSettings, SettingsSet.Level) || MLogXPlugin.FactoryReset)
                {
                    returns.Add(MLogXCommands.PegelwandlerPort, Properties.Settings.Default.LevelConverterPort.ToString());
                }

                if (FlagsHelper.IsSet((SettingsSet)changedSettings, SettingsSet.Baudrate) || MLogXPlugin.FactoryReset)
                {
                    returns.Add(MLogXCommands.PegelwandlerBaudrate, Properties.Settings.Default.LevelConverterBaudrate.ToString());
                }

                // Only a difference in IsDailyScanning triggers this entry. Other state
                // differences, such as current or overload, are never sent from here.
                if (MLogXPlugin.Compare(this.MbusState, this.BackupMbusState)
                 .Differences.Where(diff => diff.PropertyName == nameof(MbusStateValues.IsDailyScanning)).Any()
                 || MLogXPlugin.FactoryReset)
                {
                    returns.Add(MLogXCommands.DailyMBusScan, Convert.ToInt32(this.MbusState.IsDailyScanning).ToString());
                }

                // During a factory reset the snapshots are kept, so the values that were just
                // forced stay marked as different.
                if (!MLogXPlugin.FactoryReset)
                {
                    this.BackupMbusState = this.MbusState.DeepCopy();
                    this.BackupMBusDeviceCollection = this.MBusDeviceCollection.Clone();
                }

                return returns;
            }
            finally
            {
                resultCommand.Clear();
                resultCommand = null;
            }
        }

        /// <summary>
        /// Applies one batch of interpreted readout pairs. Keys for meters and channel configs end
        /// in a device number and are matched with Contains; the other commands must match exactly.
        /// After the loop, the backups, property notifications and the cached Alltrans flag are all
        /// refreshed once for the whole batch.
        /// </summary>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
            for (int count = 0; count < data.Count; count++)
            {
                if (data[count].Key.Contains(MLogXCommands.MbusSlaves))
                {
                    // Slave status lines are ignored while a scan is running, so partial scan
                    // results do not enter the meter list.
                    if (!this.MbusState.IsMbusScanning)
                    {
                        MBusValues item = new MBusValues();
                        int i = 0;
                        if (int.TryParse(data[count].Key.Replace(MLogXCommands.MbusSlaves, string.Empty), out i))
                        {
                            item.DeviceNumber = i;
                            // Parsing ignores case. An unknown status text leaves
                            // CommunicationState at its default, but the meter is still added or
                            // updated.
                            if (Enum.TryParse<Confirmations>(data[count].Value, true, out Confirmations value))
                            {
                                item.CommunicationState = value;
                            }

                            this.SetInfoData(item);
                        }
                    }
                }
                else if (data[count].Key.Contains(MLogXCommands.ChannelConfig))
                {
                    int i = 0;
                    if (int.TryParse(data[count].Key.Replace(MLogXCommands.ChannelConfig, string.Empty), out i))
                    {
                        // A record with the wrong field count yields an MBusValues without its
                        // fields set, and it still reaches SetConfigData. Null comes back only
                        // from an index error.
                        var temp = this.CreateMbus(i, data[count].Value);
                        if (temp is not null)
                        {
                            this.SetConfigData(temp);
                        }
                    }
                }
                else if (data[count].Key.Equals(MLogXCommands.MbusScan))
                {
                    bool value = true;
                    if (data[count].Value.ExtendedTryParseBool(out value))
                    {
                        this.MbusState.IsMbusScanning = value;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            // Each received state value is also copied into the backup, unless a
                            // factory reset is active, so that readout values do not count as user
                            // changes in ReturnValues.
                            this.BackupMbusState.IsMbusScanning = this.MbusState.IsMbusScanning.DeepCopy();
                        }

                        if (!this.MbusState.IsMbusScanning)
                        {
                            // When scanning stops while progress is between 0 and 100, a fixed
                            // scan address is fed back through StoreValue, so the progress path
                            // runs once more before the fields below are cleared.
                            if (this.Process is not 0.0 && this.Process < 100)
                            {
                                var temp2 = new List<KeyValuePair<string, string>>()
                                {
                                    new KeyValuePair<string, string>(BRADEZA.SolviMex.Core.Devices.MLogXCommands.MbusScanAdress, "0100000000")
                                };
                                this.StoreValue(temp2);
                            }

                            this.Process = 0;
                            this.ProcessText = string.Empty;
                            // Resetting start lets the next scan address that arrives set a fresh
                            // reference time and start address for the time-left estimate.
                            start = default;
                            this.IsIndeterminate = false;
                        }

                        else if (this.MbusState.IsMbusScanning)
                        {
                            // The bar switches to indeterminate only when a scan is running and
                            // the batch has neither config nor scan address data, because in that
                            // case no percentage can be shown.
                            if (!data.Any(y => y.Key.Contains(MLogXCommands.ChannelConfig)))
                            {
                                if (!data.Any(y => y.Key.Contains(MLogXCommands.MbusScanAdress)) && !this.IsIndeterminate)
                                {
                                    this.IsIndeterminate = true;
                                }
                            }
                        }
                    }
                }
                else if (data[count].Key.Equals(MLogXCommands.MbusShort))
                {
                    bool value = false;
                    if (data[count].Value.ExtendedTryParseBool(out value))
                    {
                        this.MbusState.HasMBusShort = value;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            this.BackupMbusState.HasMBusShort = this.MbusState.HasMBusShort.DeepCopy();
                        }
                    }
                }
                else if (data[count].Key.Equals(MLogXCommands.MbusOverload))
                {
                    bool value = false;
                    if (data[count].Value.ExtendedTryParseBool(out value))
                    {
                        this.MbusState.IsMBusOverload = value;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            this.BackupMbusState.IsMBusOverload = this.MbusState.IsMBusOverload.DeepCopy();
                        }
                    }
                }
                else if (data[count].Key.Equals(MLogXCommands.MbusCurrent))
                {
                    double value = 0;
                    if (double.TryParse(data[count].Value, out value))
                    {
                        this.MbusState.Current = value;
                        if (!MLogXPlugin.FactoryReset)
                        {
                            this.BackupMbusState.Current = this.MbusState.Current.DeepCopy();
                        }
                    }
                }
                else if (data[count].Key.Equals(MLogXCommands.PegelwandlerBaudrate))
                {
                    // The received baud rate text is parsed as a Baudrates member, and its numeric
                    // value is saved to the settings at once.
                    Properties.Settings.Default.LevelConverterBaudrate = (int)Enum.Parse(typeof(Baudrates), data[count].Value);
                    Properties.Settings.Default.Save();
                }
                else if (data[count].Key == MLogXCommands.PegelwandlerPort)
                {
                    Properties.Settings.Default.LevelConverterPort = data[count].Value;
                    Properties.Settings.Default.Save();
                }
                else if (data[count].Key == MLogXCommands.MbusScanAdress)
                {
                    var all = 100000000;
                    // The hex letters A to F are replaced by '0', so that only decimal digits
                    // remain for the BCD decoding into an integer address.
                    int scanned = (data[count].Value.Replace('A', '0').Replace('B', '0').Replace('C', '0').Replace('D', '0').Replace('E', '0').Replace('F', '0')).ToByteArray().BcdToInt(false);
                    // Progress is the decoded address taken as a share of the fixed total in the
                    // variable all.
                    var percentage = scanned.CalcProgressBarPercentage(all);
                    // The time left is taken from the moment the scan command was sent and the
                    // share of addresses already done; for a scan not started here, from the first
                    // scan address seen and the time it came.
                    if (start == default)
                    {
                        start = DateTime.Now;
                        startAddress = scanned;
                    }

                    this.ProcessText = "Adresse: " + data[count].Value + " - Restzeit: " + start.EtaLeft(scanned - startAddress, all - startAddress).ToReadableString(false, false, false);
                    this.Process = percentage;

                    // The success message is shown and the timer stopped only when a timer exists,
                    // which is the case for a scan started from this tab. A final info and config
                    // request is sent in either case.
                    if (percentage == 100)
                    {
                        if (this.dispatcherTimer is not null)
                        {
                            this.dispatcherTimer.Stop();
                            this.dispatcherTimer = null;
                            CustomMessageBox.Show("Scan erfolgreich durchgeführt!", string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        }

                        this.ScanValid();
                    }
                }
                else if (data[count].Key == MLogXCommands.DailyMBusScan)
                {
                    this.MbusState.IsDailyScanning = data[count].Value.ToBoolean();
                    if (!MLogXPlugin.FactoryReset)
                    {
                        this.BackupMbusState.IsDailyScanning = this.MbusState.IsDailyScanning.DeepCopy();
                    }
                }
            }

            // Snapshots the meter list after the batch, so that values loaded from the device are
            // not sent back as changes.
            if (!MLogXPlugin.FactoryReset)
            {
                this.BackupMBusDeviceCollection = this.MBusDeviceCollection.Clone();
            }

            this.NotifyAllProperties();

            // All returns true for an empty list, so with no meters this cached flag is true.
            this.alltrans = this.MBusDeviceCollection.All(x => x.LoggingInterval == LogIntervals.None);
        }


        /// <summary>
        /// Reference time and address for the time-left estimate. Both are set when a scan starts
        /// here, or on the first scan address seen otherwise.
        /// </summary>
        private DateTime start;
        private int startAddress;
        public double Process
        {
            get
            {
                return this.process;
            }

            set
            {
                this.process = value;
                this.NotifyPropertyChanged("Process");
            }
        }

        public string ProcessText
        {
            get
            {
                return this.processText;
            }

            set
            {
                this.processText = value;
                this.NotifyPropertyChanged("ProcessText");
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.ScanValid();
        }

        private DispatcherTimer dispatcherTimer;

        private void MainWindowViewModel_InfoReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var content = e.Content;
            if (e.Interpreter is not null)
            {
                var temp = e.Interpreter.InterpredValues(
                        ref content,
                        BRADEZA.SolviMex.Core.Devices.MLogXCommands.MbusState,
                        BRADEZA.SolviMex.Core.Devices.MLogXCommands.DailyMBusScan,
                        BRADEZA.SolviMex.Core.Devices.MLogXCommands.PegelwandlerBaudrate,
                        BRADEZA.SolviMex.Core.Devices.MLogXCommands.PegelwandlerPort,
                        BRADEZA.SolviMex.Core.Devices.MLogXCommands.ChannelConfig);

                this.StoreValue(temp);
            }

            this.IsMBusEditable = this.mbus is not null;
        }

        private Command callSignalStrengthCommand;
        public Command CallSignalStrengthCommand
        {
            get
            {
                if (this.callSignalStrengthCommand is null)
                {
                    this.callSignalStrengthCommand = new Command(this.CallSignalStrength);
                }

                return this.callSignalStrengthCommand;
            }
        }

        public bool Alltrans
        {
            get
            {
                // A non-empty list with every interval at None forces true. In all other cases the
                // last cached or assigned value is returned.
                if (this.MBusDeviceCollection.Any() && this.MBusDeviceCollection.All(x => x.LoggingInterval == LogIntervals.None))
                {
                    return true;
                }

                return this.alltrans;
            }

            set
            {
                this.alltrans = value;
            }
        }

        private double process;

        /// <summary>
        /// Switches every meter's logging interval to None, then sends the resulting changes as a
        /// queued batch. The connection stays open while the batch runs.
        /// </summary>
        private void CallSignalStrength()
        {
            try
            {
                foreach (var item in MBusDeviceCollection)
                {
                    item.LoggingInterval = LogIntervals.None;
                }

                // ReturnValues also refreshes the snapshots, so the meters changed here are
                // written once and then match their backups.
                var temp = this.ReturnValues().ToList();
                var workerContext = new WorkerContext
                {
                    Step = 1,
                    CloseConnetion = false
                };


                for (var count = 0; count < temp.Count; count++)
                {
                    var item = temp[count];
                    // Items are numbered in list order and wait 50 between each other. Each
                    // description is the resource format string filled in with the command key.
                    var queueItem = new QueueItem
                    {
                        Transmission = MainViewModel.CreateTransmission(item.Key, item.Value),
                        Step = count,
                        WaitTimeForNextItem = 50,
                        ConfigurationDescription = string.Format(this.rm.GetString("Function_Configure"), item.Key)
                    };

                    workerContext.WorkerCommands.Add(queueItem);
                }

                this.OnCommandSend(workerContext);
                // Alltrans is computed in its getter, so the view has to be told to read it again
                // after the intervals change.
                this.NotifyPropertyChanged("Alltrans");
            }
            catch (Exception)
            {
            }
        }

        private Command mBusScanCommand;

        public Command MBusScanCommand
        {
            get
            {
                if (this.mBusScanCommand is null)
                {
                    this.mBusScanCommand = new Command(this.OnScanMBusDevices);
                }

                return this.mBusScanCommand;
            }
        }

        private void OnScanMBusDevices()
        {
            // Setting the flag right away makes StoreValue ignore slave status lines until the
            // device reports that the scan has stopped.
            this.MbusState.IsMbusScanning = true;

            // The scan uses its own stored baud rate setting, which is appended to the start
            // command and followed by "!".
            var baudrateLevelConverter = Properties.Settings.Default.ScanBaudrate;

            SendEventArgs commands = new SendEventArgs(MLogXCommands.StartMbusScan + baudrateLevelConverter.ToString() + "!");

            // A new timer requests info and config every five seconds while the scan runs, so
            // progress and the scan flag keep updating; it is stopped when 100 percent is
            // reported or when a new scan replaces it.
            this.dispatcherTimer?.Stop();
            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Tick += this.DispatcherTimer_Tick;
            this.dispatcherTimer.Interval = new TimeSpan(0, 0, 5);
            if (!this.dispatcherTimer.IsEnabled)
            {
                this.dispatcherTimer.Start();
            }

            // The time-left estimate starts at address 0 and at the moment the command is sent.
            start = DateTime.Now;
            startAddress = 0;
            this.OnCommandSend(commands);
        }

        private void ScanValid()
        {
            // Both commands are sent without a value, which makes this a read request for device
            // info and configuration.
            var commands = new Dictionary<string, string>()
            {
                { MLogXCommands.GetInfo, null },
                { MLogXCommands.GetConfig, null }
            };

            var returnValue = new SendEventArgs(commands);
            // The request is marked as timer-based and carries a SpecialTaskInformation object, so
            // the sender can handle it apart from user-initiated sends.
            returnValue.TimerBased = true;
            returnValue.Information = new SpecialTaskInformation();
            this.OnCommandSend(returnValue);
        }

        private void SetConfigData(MBusValues mbus)
        {
            try
            {
                // MediumByte is read as hex text, so "0C" gives medium 12. Text that cannot be
                // parsed falls back to the fixed value below instead of throwing.
                mbus.Medium = (VariableDataMediums)int.Parse(mbus.MediumByte, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            catch
            {
                mbus.Medium = (VariableDataMediums)0xFF;
            }

            // A meter that is not yet listed is added with its Medium, as a listed one is replaced.
            if (!MBusDeviceCollection.Where(item => item.DeviceNumber == mbus.DeviceNumber).Any())
            {
                MBusDeviceCollection.Add(mbus);
            }
            else
            {
                for (int count = 0; count < MBusDeviceCollection.Count; count++)
                {
                    // An existing entry is replaced only when the new config differs from it. The
                    // entry's CommunicationState, which comes from info data, is carried over
                    // because config records do not carry one.
                    if (MBusDeviceCollection[count].DeviceNumber == mbus.DeviceNumber && !MBusDeviceCollection[count].Equals(mbus))
                    {
                        var currentItem = this.MBusDeviceCollection[count].CommunicationState;
                        mbus.CommunicationState = currentItem;
                        this.MBusDeviceCollection[count] = mbus;
                    }
                }
            }

            mbus = null;
            // The parameter hides the mbus field and has just been set to null, so this step
            // always leaves IsMBusEditable false.
            this.IsMBusEditable = mbus is not null;
        }

        /// <summary>
        /// Takes only the communication state from an info line. A meter seen for the first time is
        /// added with just its number and that state, and its config fields are filled in later by
        /// SetConfigData.
        /// </summary>
        private void SetInfoData(MBusValues mbus)
        {
            if (!MBusDeviceCollection.Where(item => item.DeviceNumber == mbus.DeviceNumber).Any())
            {
                MBusDeviceCollection.Add(mbus);
            }
            else
            {
                for (int count = 0; count < MBusDeviceCollection.Count; count++)
                {
                    if (MBusDeviceCollection[count].DeviceNumber == mbus.DeviceNumber)
                    {
                        var temp = this.MBusDeviceCollection[count];
                        // The same object is written back into its slot after the update. An
                        // existing meter keeps its config values and gets the new status.
                        temp.CommunicationState = mbus.CommunicationState;
                        this.MBusDeviceCollection[count] = temp;
                        temp = null;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposing = true;
                // The handler is removed from ReadoutFinished, so disposed instances stop
                // receiving readouts.
                MainViewModel.ReadoutFinished -= this.MainWindowViewModel_InfoReadoutFinishedEvent;
            }

            base.Dispose(disposing);
        }
    }
}
