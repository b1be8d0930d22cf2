/*
 * Backs an options screen for the MLogX plugin, keeping most values directly in Settings.Default
 * rather than in fields, so every getter reads and every setter writes the persisted settings. A
 * list of recent network entries is loaded from the configuration store in the constructor, edited
 * through add, remove, import and export commands, and written back only when StoreRecentOpen is
 * called. The COM port list is rebuilt from the registry on construction and again whenever the
 * drop-down command runs. The level converter setters also record what changed in Sendingmask, a
 * flag set kept in the settings as an int.
 */
namespace MLogXPlugin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Win32;
    using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
    using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
    using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
    using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
    using BRADEZA.SolviMex.Core.Classes;
    using BRADEZA.SolviMex.Core.Connection;
    using BRADEZA.SolviMex.Core.Devices.MLogX;
    using BRADEZA.SolviMex.Core.HelperClasses;
    using BRADEZA.SolviMex.Core.Serialisation;
    using BRADEZA.SolviMex.Extensions;
    using global::MLogXPlugin.Properties;
    using Ookii.Dialogs.Wpf;
    using System.IO;

    /// <summary>
    /// View model whose properties write straight through to Settings.Default; Dispose clears its
    /// collections and drops the cached commands.
    /// </summary>
    public class OptionViewModel : ViewModelBase
    {
        private ObservableCollection<string> comportList;

        private Command fileBrowserCommand;

        private Command getComPortCommand;

        private SettingsSet sendingmask;

        private NetworkRecentOpen recent;

        private bool disposed;

        /// <summary>
        /// Order matters: OpenConnections must exist before ReadRecentOpen appends to it, and
        /// ComportList before FillCB fills it.
        /// </summary>
        public OptionViewModel()
            : base()
        {
            this.Sendingmask = SettingsSet.None;
            this.ComportList = new System.Collections.ObjectModel.ObservableCollection<string>();
            this.OpenConnections = new ObservableCollection<NetworkRecentOpen>();
            this.ReadRecentOpen();
            recent = null;
            FillCB();
            this.ComPortDescription = Settings.Default.ComDescription;
            this.LevelConverterPort = Settings.Default.LevelConverterPort;
            this.Sendingmask = SettingsSet.None;
        }

        /// <summary>
        /// Finalizer path passes false, so Dispose skips clearing the managed collections and only
        /// marks the object disposed.
        /// </summary>
        ~OptionViewModel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Entries whose Context equals the fixed marker text are dropped before saving, so they
        /// never reach the store.
        /// </summary>
        public void StoreRecentOpen()
        {
            this.OpenConnections.RemoveAll(x => x.Context == "----Neues IP-Adresse----");
            // The list is serialised to bytes and saved as a hex string under the same key and
            // product that ReadRecentOpen reads.
            byte[] settings = this.OpenConnections.ToList().FormatBinary();
            ConfigurationStoreHelper.SaveConfig("RecentNetworkAdresses", settings.ToHexString(false, true, false), LibraryAssemblyInformation.LibraryAssemblyProduct);
        }

        /// <summary>
        /// A new ActionCommand is created on each read of this property.
        /// </summary>
        public ActionCommand<KeyEventArgs> RemoveElementCommand =>
            new ActionCommand<KeyEventArgs>(this.RemoveElement);

        /// <param name="e"></param>
        private void RemoveElement(KeyEventArgs e)
        {
            // A null argument lets the command run without a key event; with a key event only the
            // Delete key removes the selected entry.
            if (e == null || e.Key == Key.Delete)
            {
                this.OpenConnections.Remove(this.Recent);
                // Clearing the selection after removal keeps Recent from pointing at an item no
                // longer in the list.
                this.Recent = null;
            }
        }

        /// <summary>
        /// Appends the stored entries to OpenConnections without clearing it first, so a second
        /// call adds the same entries again.
        /// </summary>
        public void ReadRecentOpen()
        {
            try
            {
                var x = ConfigurationStoreHelper
                    .Read("RecentNetworkAdresses", LibraryAssemblyInformation.LibraryAssemblyProduct)
                    .ToByteArray();

                // A missing or unconvertible value skips loading and leaves the list unchanged.
                if (x != null)
                {
                    var s = x.FormatBinaryToObject<List<NetworkRecentOpen>>();
                    if (s != null)
                    {
                        this.OpenConnections.AddRange(s);
                    }
                }
            }
            catch (TypeLoadException)
            {
                // If the stored data names a type that cannot be loaded, the stored configuration
                // is deleted, so the next start finds nothing to read.
                ConfigurationStoreHelper.DeleteConfig();
            }
        }

        public ObservableCollection<NetworkRecentOpen> OpenConnections { get; set; }

        public bool CanExportToFile
        {
            get => Settings.Default.CanFileExport;
            set
            {
                Settings.Default.CanFileExport = value;
                this.NotifyPropertyChanged("CanExportToFile");
            }
        }

        public TransmissionInterface Channel
        {
            get
            {
                // If the stored text does not parse as a TransmissionInterface, the getter returns
                // the enum's zero value instead of throwing.
                if (Enum.TryParse<TransmissionInterface>(Settings.Default.TransmissionInterface, out TransmissionInterface value))
                {
                    return value;
                }

                return default(TransmissionInterface);
            }

            set
            {
                // The enum's description text is what gets stored, not the value's number.
                Settings.Default.TransmissionInterface = value.GetEnumDescription();
                this.NotifyPropertyChanged("Channel");
            }
        }

        public string ComPortDescription
        {
            get => Settings.Default.ComDescription;
            set
            {
                // Null or empty input is ignored: the stored description stays and no change
                // notification is raised.
                if (!string.IsNullOrEmpty(value))
                {
                    Settings.Default.ComDescription = value;
                    this.NotifyPropertyChanged("ComPortDescription");

                }

            }
        }

        public ObservableCollection<string> ComportList
        {
            get
            {
                return this.comportList;
            }

            set
            {
                this.comportList = value;
                this.NotifyPropertyChanged("ComportList");
            }
        }

        /// <summary>
        /// Created once on first access and reused, unlike the expression-bodied commands, which
        /// build a new Command on every read.
        /// </summary>
        public Command FileBrowserCommand
        {
            get
            {
                if (this.fileBrowserCommand == null)
                {
                    this.fileBrowserCommand = new Command(this.SetExportPath);
                }

                return this.fileBrowserCommand;
            }
        }

        /// <summary>
        /// Adds a NetworkRecentOpen built from the product name alone, which the user then fills in
        /// through the bound view.
        /// </summary>
        public Command AddNetworkAdressCommand =>
                                new Command(
                                    () =>
                                    {
                                        this.OpenConnections.Add(new NetworkRecentOpen(LibraryAssemblyInformation.LibraryAssemblyProduct));
                                    });

        public Command RemoveAtRightCommand =>
                                new Command(
                                    () =>
                                    {
                                        // Does nothing when no entry is selected; unlike
                                        // RemoveElement it leaves Recent set after removing.
                                        if (this.Recent != null)
                                        {
                                            this.OpenConnections.Remove(this.Recent);
                                        }
                                    });

        public Command GetComPortCommand
        {
            get
            {
                if (this.getComPortCommand == null)
                {
                    this.getComPortCommand = new Command(this.OnDropDown);
                }

                return this.getComPortCommand;
            }
        }

        /// <summary>
        /// Writes one line per entry as Text;Context, the order the import reads back as path and
        /// context.
        /// </summary>
        public Command ExportNetworkCommand =>
                                new Command(
                                    () =>
                                    {
                                        VistaSaveFileDialog saveFileDialog = new VistaSaveFileDialog();

                                        if (saveFileDialog.ShowDialog() == true)
                                        {
                                            List<string> lines = new List<string>();
                                            foreach (var a in this.OpenConnections)
                                            {
                                                string line = $"{a.Text};{a.Context}";
                                                lines.Add(line);
                                            }

                                            // AppendAllLines adds to the end of a file that
                                            // already exists rather than replacing it, and creates
                                            // the file if it is missing.
                                            File.AppendAllLines(saveFileDialog.FileName, lines);
                                        }
                                    });

        public Command ImportNetworkCommand =>
                                new Command(
                                    () =>
                                    {
                                        VistaOpenFileDialog openFileDialog = new VistaOpenFileDialog();

                                        if (openFileDialog.ShowDialog() == true)
                                        {
                                            var st = File.ReadAllLines(openFileDialog.FileName);
                                            var recentList = new List<NetworkRecentOpen>();
                                            // Each line is split on ';' as written by the export:
                                            // one field is taken as the path with an empty
                                            // context, two fields as path followed by context.
                                            // Lines with more than two fields still produce an
                                            // entry, with both values empty.
                                            foreach (var line in st)
                                            {
                                                var lstq = line.Split(';');
                                                string path = string.Empty;
                                                string context = string.Empty;
                                                if (lstq.Length == 1)
                                                {
                                                    path = lstq[0];
                                                }
                                                else if (lstq.Length == 2)
                                                {
                                                    path = lstq[0];
                                                    context = lstq[1];
                                                }

                                                recentList.Add(new NetworkRecentOpen(LibraryAssemblyInformation.LibraryAssemblyProduct, path, context));
                                            }

                                            // The user is asked whether to clear the list only
                                            // when it already holds entries; answering No keeps
                                            // them and merges the imported ones in.
                                            if (this.OpenConnections.Count > 0)
                                            {
                                                if (CustomMessageBox.Show("Möchten Sie die vorhandenen Einträge löschen?", string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                {
                                                    this.OpenConnections.Clear();
                                                }
                                            }

                                            // The imported entries are passed to
                                            // AddNonContainingRange with false as its second
                                            // argument.
                                            this.OpenConnections.AddNonContainingRange(recentList, false);
                                        }
                                    });

        /// <summary>
        /// The baud rate is kept as an int in the settings and cast to and from Baudrates on each
        /// access.
        /// </summary>
        public Baudrates LevelConverterBaudRate
        {
            get => (Baudrates)Settings.Default.LevelConverterBaudrate;
            set
            {
                // Writing only on a real change keeps the Baudrate flag from being set when the
                // same value is assigned again.
                if (Settings.Default.LevelConverterBaudrate != (int)value)
                {
                    Settings.Default.LevelConverterBaudrate = (int)value;
                    // Marks the baud rate as changed in the persisted mask so the change stays
                    // recorded until the mask is reset.
                    this.Sendingmask = this.Sendingmask.AddFlag(SettingsSet.Baudrate);
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The attribute is checked by ValidateProperty in the setter, and again when ModelHasError
        /// calls Validate.
        /// </summary>
        [AcceptingOnlyDigits(ErrorMessage = "Es ist nur die Eingabe von Zahlen erlaubt!")]
        public string LevelConverterPort
        {
            get => Settings.Default.LevelConverterPort;
            set
            {
                // Equal values return early, so neither validation, storage nor the Level flag is
                // touched.
                if (value != Settings.Default.LevelConverterPort)
                {
                    // Validation runs before the value is stored, so the error state refers to the
                    // new input.
                    this.ValidateProperty(value);
                    Settings.Default.LevelConverterPort = value;
                    this.Sendingmask = this.Sendingmask.AddFlag(SettingsSet.Level);
                    this.NotifyPropertyChanged();
                }
            }
        }

        public string LocalPath
        {
            get => Settings.Default.ConfigPath;
            set
            {
                Settings.Default.ConfigPath = value;
                this.NotifyPropertyChanged("LocalPath");
            }
        }

        /// <summary>
        /// Validation uses the NetworkAdress attribute with ',' as the separator argument; unlike
        /// the port setter, this one validates and stores on every assignment, even an unchanged
        /// one.
        /// </summary>
        [NetworkAdress(NetworkValidator.DefaultNetworkAdress, ',')]
        public string NetworkPath
        {
            get => Settings.Default.NetworkAdress;
            set
            {
                this.ValidateProperty(value);
                Settings.Default.NetworkAdress = value;
                this.NotifyPropertyChanged("NetworkPath");
            }
        }

        /// <summary>
        /// Selected entry in OpenConnections, used by both remove commands and the Delete key
        /// handler.
        /// </summary>
        public NetworkRecentOpen Recent
        {
            get
            {
                return this.recent;
            }

            set
            {
                this.recent = value;
                this.NotifyPropertyChanged("Recent");
            }
        }

        public Baudrates ScanBaudRate
        {
            get => (Baudrates)Settings.Default.ScanBaudrate;
            set
            {
                // Unlike the level converter setters, a change here adds no flag to Sendingmask.
                if (Settings.Default.ScanBaudrate != (int)value)
                {
                    Settings.Default.ScanBaudrate = (int)value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Flags are stored as their int value in the settings, so the mask survives restarts; the
        /// setter raises no change notification.
        /// </summary>
        public SettingsSet Sendingmask
        {
            get => (SettingsSet)Settings.Default.ChangedSettings;
            set => Settings.Default.ChangedSettings = (int)value;
        }

        /// <returns></returns>
        public override bool ModelHasError()
        {
            // Runs full validation first so HasErrors reflects every property, not only those
            // whose setters have run.
            this.Validate();
            return this.HasErrors;
        }

        /// <param name="data"></param>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
          
        }

        private void FillCB()
        {
            // The list is cleared before refilling, so ports that have disappeared drop out
            // instead of piling up.
            this.ComportList.Clear();
            // Only ports that RegistryHelper returns for the two identifiers passed are listed.
            var ports = RegistryHelper.ComPortNames("1FC9", "80D7");
            this.ComportList.AddRange(ports);
        }

        /// <summary>
        /// Refreshes the port list, then reselects the stored description if that port is still
        /// present; if it is absent, the stored value is left as it was.
        /// </summary>
        private void OnDropDown()
        {
            this.FillCB();
            if (!string.IsNullOrEmpty(Settings.Default.ComDescription))
            {
                var defa = this.ComportList.Where(x => x == Settings.Default.ComDescription).FirstOrDefault();
                if (!string.IsNullOrEmpty(defa))
                {
                    // Assigning the matching entry raises ComPortDescription's change
                    // notification, so a bound control can select it again in the new list.
                    this.ComPortDescription = defa;
                }
            }
        }

        /// <summary>
        /// If the folder dialog is cancelled, LocalPath keeps its previous value.
        /// </summary>
        private void SetExportPath(object param)
        {
            VistaFolderBrowserDialog openFolderDialog = new VistaFolderBrowserDialog();
            if (openFolderDialog.ShowDialog() == true)
            {
                this.LocalPath = openFolderDialog.SelectedPath;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls, including a later finalizer call, do nothing.
            if (this.disposed)
            {
                return;
            }

            // Managed collections and cached commands are released only on an explicit Dispose,
            // when disposing is true.
            if (disposing)
            {
                this.OpenConnections.Clear();
                this.comportList.Clear();
                this.fileBrowserCommand = null;
                this.getComPortCommand = null;
            }

            this.disposed = true;
            // The base class is disposed after local state has been cleared and the flag has been
            // set.
            base.Dispose(disposing);
        }
    }
}
