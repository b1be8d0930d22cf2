/*
 * Edits a device's GPRS settings on a tab page. When the main view model finishes a readout, the
 * GPRS values are interpreted and stored into Gprs, and unless a factory reset is pending they are
 * also stored into BackupGprs as a snapshot. ReturnValues compares Gprs against that snapshot and
 * emits a write command only for each changed property, or for every property when FactoryReset is
 * set. Provider presets live in Provider.ini: ReadProvider lists its sections, SetProvider fills
 * APN, user and password from one section, and ReturnValues saves the current provider back.
 * Signal strength is requested by queuing a worker command that runs either repeatedly or once.
 */
using KellermanSoftware.CompareNetObjects;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Commands.MLogX.Model;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Core.Serialisation.Ini;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Extensions.ValueTypes;
using BRADEZA.SolviMex.Protocols;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace MLogXPlugin.ViewModel
{
    internal class GprsTabPageViewModel : MLogTabPageViewModelBase
    {
        #region events handling
        public event EventHandler<CancelCommandEventArgs> AutoCheckBoxChanged;

        /// <summary>
        /// Raises AutoCheckBoxChanged through the Raise extension, passing this instance as sender.
        /// </summary>
        protected virtual void OnAutoCheckBoxChanged(CancelCommandEventArgs e)
        {
            AutoCheckBoxChanged.Raise(this, e);
        }
        #endregion

        #region Members
        private Command callSignalStrengthCommand;
        /// <summary>
        /// Starts empty and only grows, because ReadProvider adds entries and never removes them.
        /// </summary>
        private ObservableCollection<String> providerItems = new ObservableCollection<string>();
        private Command readProviderCommand;
        private Command setProviderCommand;
        private bool disposed;
        #endregion

        #region Construction
        /// <summary>
        /// The readout subscription made here lasts until Dispose removes it, so an undisposed
        /// instance keeps receiving and storing readouts.
        /// </summary>
        public GprsTabPageViewModel()
        {
            Gprs = new GprsValues();
            BackupGprs = new GprsValues();
            MainViewModel.ReadoutFinished += MainWindowViewModel_InfoReadoutFinishedEvent;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Created on first access and reused afterwards, so every binding shares one Command
        /// instance.
        /// </summary>
        public Command CallSignalStrengthCommand
        {
            get
            {
                if (callSignalStrengthCommand == null)
                {
                    callSignalStrengthCommand = new Command(CallSignalStrength, true);
                }
                return callSignalStrengthCommand;
            }
        }
        #endregion

        #region Model
        /// <summary>
        /// Gprs holds the values being edited, and BackupGprs holds the values last read from the
        /// device. ReturnValues compares the two to decide which properties are written.
        /// </summary>
        public GprsValues Gprs { get; set; }
        public GprsValues BackupGprs { get; set; }

        public ObservableCollection<String> ProviderItems
        {
            get { return providerItems; }
            set { providerItems = value; }
        }

        public Command ReadProviderCommand
        {
            get
            {
                if (readProviderCommand == null)
                {
                    readProviderCommand = new Command(ReadProvider, true);
                }
                return readProviderCommand;
            }
        }

        public Command SetProviderCommand
        {
            get
            {
                if (setProviderCommand == null)
                {
                    setProviderCommand = new Command(SetProvider, true);
                }
                return setProviderCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The parameter is cast to bool. True queues a repeating signal query that keeps the
        /// connection open and cannot be cancelled. False queues one query with a 200 wait before
        /// the next item. A null or non-bool parameter throws on the cast, and the empty catch
        /// swallows it, so nothing is sent.
        /// </summary>
        private void CallSignalStrength(object parameter)
        {
            try
            {
                if ((bool)parameter)
                {
                    var context = new WorkerContext
                    {
                        Step = 1,
                        IsIndeterminate = true,
                        CloseConnetion = false,
                        CanCancel = false
                    };

                    var item = new QueueItem(1, ExecutionState.StartNow)
                    {
                        Transmission = MainViewModel.CreateTransmission(MLogXCommands.GprsAskSignalRepeatly, null),
                        ConfigurationDescription = "Test"
                    };

                    context.WorkerCommands.Add(item);

                    OnCommandSend(context);
                }
                else
                {
                    var context = new WorkerContext
                    {
                        Step = 1,
                        IsIndeterminate = true
                    };

                    var item = new QueueItem(1, ExecutionState.StartNow)
                    {
                        Transmission = MainViewModel.CreateTransmission(MLogXCommands.GprsAskSignal, null),
                        ConfigurationDescription = "Test",
                        WaitTimeForNextItem = 200
                    };

                    context.WorkerCommands.Add(item);

                    OnCommandSend(context);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the Gprs command group is extracted from the readout, and nothing is stored when
        /// the event carries no interpreter. The content is passed by ref, so the interpreter may
        /// replace the local reference but not e.Content itself.
        /// </summary>
        private void MainWindowViewModel_InfoReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var dictionary = e.Content;
            if (e.Interpreter != null)
            {
                var data = e.Interpreter.InterpredValues(ref dictionary, MLogXCommands.Gprs);
                StoreValue(data);
            }
        }

        /// <summary>
        /// Each section name in the ini file becomes a provider entry. Names already in the list
        /// are skipped, so repeated reads add no duplicates. Any failure, such as a missing file,
        /// is swallowed and leaves the list as it was.
        /// </summary>
        private void ReadProvider(object parameter)
        {
            try
            {
                // The path is built from the Personal folder, the assembly title, "Provider" and
                // "Provider.ini".
                using (var iniFile = new IniFile(Path.Combine(
                         Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                           ApplicationAssemblyInformtion.AssemblyTitle, "Provider", "Provider.ini"), false))
                {
                    var sections = iniFile.GetExistigSection();
                    foreach (var sectionItem in sections)
                    {
                        if (!ProviderItems.Contains(sectionItem))
                        {
                            ProviderItems.Add(sectionItem);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The parameter's string form names the ini section. The APN comes from reading that
        /// section, and the user and password come from its "User" and "Password" keys. A null
        /// parameter changes nothing, and read errors are swallowed.
        /// </summary>
        private void SetProvider(object parameter)
        {
            try
            {
                if (parameter != null)
                { 
                    using (var iniFile = new IniFile(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        ApplicationAssemblyInformtion.AssemblyTitle, "Provider", "Provider.ini"), false))
                    {
                        Gprs.Apn = iniFile.ReadIniSection(parameter.ToString());
                        Gprs.Username = iniFile.ReadIniKey("User", parameter.ToString());
                        Gprs.Password = iniFile.ReadIniKey("Password", parameter.ToString());
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Writes the User and Password keys under a section named after the current APN, which
        /// ReadProvider later lists as a provider. A null or empty APN writes nothing. Exceptions
        /// are not caught here.
        /// </summary>
        private void StoreProviderInIni()
        {
            if (!string.IsNullOrEmpty(Gprs.Apn))
            {
                using (var iniFile = new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        ApplicationAssemblyInformtion.AssemblyTitle, "Provider", "Provider.ini"), false))
                {
                    iniFile.WriteToIni("User", Gprs.Username, Gprs.Apn);
                    iniFile.WriteToIni("Password", Gprs.Password, Gprs.Apn);
                }
            }
        }

        /// <summary>
        /// Validate runs first so that HasErrors reflects the current values rather than an earlier
        /// check.
        /// </summary>
        public override bool ModelHasError()
        {
            Gprs.Validate();
            return Gprs.HasErrors;
        }

        /// <summary>
        /// Builds a map from command to value for the properties to write. The map is empty when
        /// the device is not a normal device. For example, if only Apn differs from the backup and
        /// FactoryReset is false, the map holds just GprsApn.
        /// </summary>
        public override Dictionary<string, string> ReturnValues()
        {
            var commands = new Dictionary<string, string>();

            if (AccessManager.Instance.IsNormalDevice)
            {
                // The comparison runs before the production-cloud defaults below are filled in. A
                // default is therefore sent only if that property already differed from the
                // backup, or on factory reset.
                var result = MLogXPlugin.Compare(Gprs, BackupGprs);

                if (AccessManager.Instance.IsProductionCloud)
                {
                    //Set parameter default values production cloud
                    if (string.IsNullOrEmpty(Gprs.Pin)) Gprs.Pin = "0000";

                    if (string.IsNullOrEmpty(Gprs.Apn)) Gprs.Apn = "apn.cloud.example";

                    if (string.IsNullOrEmpty(Gprs.Username)) Gprs.Username = "ExampleCloudUser";

                    if (string.IsNullOrEmpty(Gprs.Password)) Gprs.Password = "<cloud-password>";
                }

                if (result.Differences.Where(diff => diff.PropertyName == "DNSAdress").Any() || MLogXPlugin.FactoryReset)
                {
                    commands.Add(MLogXCommands.GprsDns, Gprs.DNSAdress);
                }

                //Only write pin when its changed. otherwise the pin timer is set from count vision and not needed
                if (!Gprs.Pin.StartsWith("$"))
                {
                    // Reached only when the Pin does not begin with "$". Such a Pin is never sent,
                    // even on factory reset.
                    if (result.Differences.Where(diff => diff.PropertyName == "Pin").Any() || MLogXPlugin.FactoryReset)
                    {
                        commands.Add(MLogXCommands.GprsPin, Gprs.Pin);
                    }
                }

                if (result.Differences.Where(diff => diff.PropertyName == "Apn").Any() || MLogXPlugin.FactoryReset)
                {
                    commands.Add(MLogXCommands.GprsApn, Gprs.Apn);
                }

                if (result.Differences.Where(diff => diff.PropertyName == "Username").Any() || MLogXPlugin.FactoryReset)
                {
                    commands.Add(MLogXCommands.GprsUser, Gprs.Username);
                }

                //Only write password when its changed. otherwise the password is set from count vision and not needed
                if (!Gprs.Password.StartsWith("$"))
                {
                    // Reached only when the Password does not begin with "$". As with the Pin,
                    // such a password is never sent, even on factory reset.
                    if (result.Differences.Where(diff => diff.PropertyName == "Password").Any() || MLogXPlugin.FactoryReset)
                    {
                        commands.Add(MLogXCommands.GprsPassword, Gprs.Password);
                    }
                }

                if (result.Differences.Where(diff => diff.PropertyName == "IpAdress").Any() || MLogXPlugin.FactoryReset)
                {
                    commands.Add(MLogXCommands.GprsIp, Gprs.IpAdress);
                }

                // The ini save runs after the commands are collected. An
                // UnauthorizedAccessException is ignored so the write can proceed, while any other
                // exception leaves ReturnValues.
                try
                {
                    //Current provider store in ini
                    StoreProviderInIni();
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }

            return commands;
        }

        /// <summary>
        /// Each pair whose key matches a GPRS command overwrites the matching Gprs property, and
        /// unmatched keys are ignored. If a key appears twice, the later value wins. Without a
        /// factory reset, each stored value is also deep-copied into BackupGprs, so the snapshot
        /// tracks what the device reported and later edits show up as differences.
        /// </summary>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (AccessManager.Instance.IsNormalDevice)
                {
                    if (data[i].Key == MLogXCommands.GprsDns)
                    {
                        Gprs.DNSAdress = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.DNSAdress = Gprs.DNSAdress.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsPassword)
                    {
                        Gprs.Password = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.Password = Gprs.Password.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsUser)
                    {
                        Gprs.Username = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.Username = Gprs.Username.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsImei)
                    {
                        Gprs.Imei = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.Imei = Gprs.Imei.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsApn)
                    {
                        Gprs.Apn = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.Apn = Gprs.Apn.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsIp)
                    {
                        Gprs.IpAdress = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.IpAdress = Gprs.IpAdress.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.GprsPin)
                    {
                        Gprs.Pin = data[i].Value;
                        //Backup value
                        if (!MLogXPlugin.FactoryReset)
                        {
                            BackupGprs.Pin = Gprs.Pin.DeepCopy();
                        }
                    }
                }

                // Signal strength is handled for every device type and is never copied into the
                // backup. Only integer text is accepted: "17" sets 17, while a non-numeric value
                // leaves the previous strength unchanged.
                if (data[i].Key == MLogXCommands.GprsSignal)
                {
                    if (int.TryParse(data[i].Value, out int signalstrength))
                    {
                        Gprs.SignalStrength = signalstrength;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Detaches the readout handler before the base class disposes, so a disposed page stops
        /// updating from readouts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                MainViewModel.ReadoutFinished -= MainWindowViewModel_InfoReadoutFinishedEvent;
            }

            base.Dispose(disposing);
        }
    }
}
