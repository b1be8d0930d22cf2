/*
 * Lets the user pick telegram files, interprets each one with an interpreter chosen from its
 * bytes, and exposes the resulting telegrams, hex dumps and a validity flag for binding. Loading
 * runs LoadFile, then ReadFile, which fills a per-path cache and rebuilds the bound list through
 * SetTelegram. Display options are saved in ControlSettings. Changing one either converts the
 * cached telegrams in place or rereads every file, and the selection is then restored by matching
 * raw bytes. Export writes the formatted telegrams to text files on the desktop from a background
 * task.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Protocols.Objects;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    /// <summary>
    /// State sits in three layers that must stay in step: files holds the chosen paths,
    /// ReadedTelegrams maps each path to its interpreted telegrams, and Telegrams is the bound list
    /// rebuilt from that map for all paths or for one.
    /// </summary>
    internal class ProtocolViewViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the full paths from the open dialog. Items exposes only the file names, and
        /// SelectedFile is matched back to the path of that file name.
        /// </summary>
        private readonly List<string> files;

        private ITelegram selectedTelegram;
        private string selectedFile;

        private Command taskAbortCommand;
        /// <summary>
        /// Backs JobDone. ReadFile clears it for each file and sets it for non-MBusInterpreter
        /// results. SelectedFile sets it when the first cached telegram of that file is an
        /// Icg2Telegram.
        /// </summary>
        private bool jobDone;

        /// <summary>
        /// The getter reads the saved setting, so it never shows a value the user declined. The
        /// setter acts only when files are loaded and the user confirms. It then saves the flag and
        /// converts every cached telegram in place instead of rereading the files.
        /// </summary>
        public bool ShowOriginal
        {
            get
            {
                return ControlSettings.Default.ShowOriginalValue;
            }
            set
            {
                if (files.Any())
                {
                    if (CustomMessageBox.Show(value ? "Sollen die Originalwerte angezeigt werden?" : "Sollen die Werte normalisiert werden?", "Werteanzeige umschalten?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        ControlSettings.Default.ShowOriginalValue = value;
                        ControlSettings.Default.Save();

                        foreach (ITelegram tel in ReadedTelegrams.Values.SelectMany(x => x))
                        {
                            if (value)
                            {
                                tel.UnNormalizeValue();
                            }
                            else
                            {
                                tel.NormalizeValue();
                            }
                        }

                        // Clearing the selection before assigning it again raises change
                        // notifications for the converted telegram, even when the same object is
                        // found again.
                        if (SelectedTelegram != null)
                        {
                            byte[] data = SelectedTelegram.RawData;
                            SelectedTelegram = null;
                            var tmp = Telegrams.Where(x => x.RawData == data).FirstOrDefault();

                            SelectedTelegram = tmp;
                        }
                    }
                }

                // This runs even when nothing changed, so after a declined dialog the bound
                // controls read the stored setting again and revert.
                NotifyAllProperties();
            }
        }

        /// <summary>
        /// ReadFile passes synchronisation to InterpreteData while it interprets, so a confirmed
        /// change must reread every file rather than convert the cached telegrams.
        /// </summary>
        public bool SynchronizeValues
        {
            get
            {
                return ControlSettings.Default.SyncTelegrams;
            }
            set
            {
                if (CustomMessageBox.Show(value ? "Sollen die Telegramme synchronisiert werden?" : "Soll das nicht synchronisierte Telegramm angezeigt werden?", "Synchronisierung?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    ControlSettings.Default.SyncTelegrams = value;
                    ControlSettings.Default.Save();

                    ReadFile();

                    // ReadFile creates new telegram objects, so the old selection is found again
                    // by comparing raw bytes element by element. If no telegram has identical
                    // bytes, the selection stays null.
                    if (SelectedTelegram != null)
                    {
                        byte[] data = SelectedTelegram.RawData;
                        SelectedTelegram = null;
                        var tmp = Telegrams.Where(x => x.RawData != null && x.RawData.SequenceEqual(data)).FirstOrDefault();

                        SelectedTelegram = tmp;
                    }

                    NotifyPropertyChanged(nameof(SynchronizeValues));
                }
            }
        }

        public bool JobDone
        {
            get { return jobDone; }
            set { jobDone = value; NotifyPropertyChanged(nameof(JobDone)); }
        }

        /// <summary>
        /// The collections must exist before the wireless setters below run, because
        /// ShowWirelessContainer calls ReadFile, which clears them. With no files loaded yet, that
        /// pass only resets state and sets SelectAll.
        /// </summary>
        public ProtocolViewViewModel()
        {
            files = new List<string>();
            ReadedTelegrams = new Dictionary<string, List<ITelegram>>();
            Telegrams = new ObservableCollection<ITelegram>();
            Telegrams.Clear();
            TelegramHexData = string.Empty;

            // Order matters here: ShowWirelessContainer is already true, so the
            // InterpretWirelessContainer setter walks the empty cache instead of rereading.
            ShowWirelessContainer = true;
            InterpretWirelessContainer = false;

            rm = new ResourceHandler(typeof(ProtocolViewViewModel), ControlSettings.Default.ResourceNamespace, true, "ProtocolView");

            // At startup this loads the hash lookup tables from the saved sync path, if that
            // directory exists.
            FileNameChangedCommand.DoExecute(null);
        }

        public ITelegram SelectedTelegram
        {
            get
            {
                return selectedTelegram;
            }
            // Assigning a telegram also writes its raw bytes as hex into SelectedRaw, which checks
            // them again through CheckSelectedRaw. Assigning null leaves SelectedRaw as it was.
            set
            {
                selectedTelegram = value;
                NotifyPropertyChanged(nameof(SelectedTelegram));

                if (value != null)
                {
                    SelectedRaw = selectedTelegram.RawData.ToHexString(false, true);
                }
            }
        }

        public string SelectedFile
        {
            get
            {
                return selectedFile;
            }
            // Receives a bare file name from Items and maps it back to the first stored path with
            // that name. For example, with files a\x.dat and b\y.dat, selecting "y.dat" resolves
            // to b\y.dat.
            set
            {
                selectedFile = value;
                string file = string.Empty;
                NotifyPropertyChanged(nameof(SelectedFile));

                if (value != null && !string.IsNullOrEmpty(value))
                {
                    file = files.Where(x => Path.GetFileName(x) == selectedFile).FirstOrDefault();

                    // On a match, the hex view shows the whole file, read from disk again, and
                    // SelectAll is turned off. SelectAll clears SelectedFile only when set to
                    // true, so this does not recurse.
                    if (!string.IsNullOrEmpty(file))
                    {
                        var tmp = ReadedTelegrams.Where(x => x.Key == file).FirstOrDefault().Value?.FirstOrDefault();
                        JobDone = tmp is Icg2Telegram;
                        byte[] data = File.ReadAllBytes(file);
                        SelectedRaw = data.ToHexString(false, true);
                        SelectAll = false;
                    }
                }

                // This also runs for null or unmatched names. In that case file stays empty and
                // SetTelegram lists the telegrams of every file.
                SetTelegram(file);
            }
        }

        public Command TaskAbortCommand
        {
            get
            {
                // Created once and reused. Executing it runs LoadFile, which opens the file dialog
                // and rereads the chosen files.
                if (taskAbortCommand == null)
                {
                    taskAbortCommand = new Command(LoadFile, true);
                }

                return taskAbortCommand;
            }
        }

        public Command ExportCommand
        {
            get
            {
                return new Command(() =>
                {
                    // By default every file is exported separately. The question is asked only
                    // when one file is selected and several are loaded, and answering Yes limits
                    // the export to the telegrams currently listed.
                    bool exportAll = true;

                    if (!SelectAll && files.Count > 1)
                    {
                        exportAll = CustomMessageBox.Show($@"Möchten Sie nur die Datei:{Environment.NewLine}""{SelectedFile}"" exportieren?", "Zählerexport", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No;
                    }

                    var t = Task.Run(() =>
                    {
                        if (exportAll)
                        {
                            // Each cached file gets its own StringBuilder and its own output file,
                            // and its telegrams are separated by two blank lines.
                            Parallel.ForEach(ReadedTelegrams, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, (read) =>
                            {
                                StringBuilder tmp = new StringBuilder();

                                foreach (var r in read.Value)
                                {
                                    tmp.AppendLine(r.OutputFormated());
                                    tmp.AppendLine(string.Empty);
                                    tmp.AppendLine(string.Empty);
                                }

                                Export(read.Key, tmp.ToString());
                            });
                        }
                        else
                        {
                            StringBuilder tmp = new StringBuilder();

                            foreach (var r in Telegrams)
                            {
                                tmp.AppendLine(r.OutputFormated());
                                tmp.AppendLine(string.Empty);
                                tmp.AppendLine(string.Empty);
                            }

                            Export(SelectedFile, tmp.ToString());
                        }
                    });

                    // The continuation runs on the synchronization context captured when the
                    // command executes, so the error box appears on the UI thread with the base
                    // exception of the faulted task.
                    t.ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            CustomMessageBox.Show("Der Export konnte nicht abgeschlossen werden.",
                                                  "Fehler beim Export",
                                                  MessageBoxButton.OK,
                                                  MessageBoxImage.Hand,
                                                  task.Exception.GetBaseException());
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }, true);
            }
        }

        /// <summary>
        /// Writes to the desktop under the source file name plus .txt, so a\x.dat becomes
        /// x.dat.txt. An existing file with that name is overwritten.
        /// </summary>
        private void Export(string fileName, string data)
        {
            using (StreamWriter file = new(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(fileName) + ".txt")))
            {
                file.Write(data);
            }
        }

        public bool SelectAll
        {
            get
            {
                return selectAll;
            }
            // Setting this to true clears SelectedFile, whose setter then calls SetTelegram with
            // an empty filter, so the telegrams of every file are listed.
            set
            {
                selectAll = value;
                NotifyPropertyChanged(nameof(SelectAll));

                if (value)
                {
                    SelectedFile = null;
                }
            }
        }

        private Dictionary<string, List<ITelegram>> ReadedTelegrams { get; set; }

        public ObservableCollection<ITelegram> Telegrams { get; set; }

        public Command UnselectCommand
        {
            get
            {
                // Clears the hex view and sets SelIndex to -1, so the bound list loses its
                // selection.
                return new Command(new Action<object>((item) =>
                {
                    SelectedRaw = string.Empty;
                    SelIndex = -1;
                }), true);
            }
        }

        private Command lvSelChangendCommand;
        private int selIndex;

        public Command LvSelChangendCommand
        {
            get
            {
                if (lvSelChangendCommand == null)
                {
                    lvSelChangendCommand = new Command(() => { }, true);
                }

                return lvSelChangendCommand;
            }
        }

        public List<string> Items
        {
            // A new list is built from the stored paths on every read, so raising a change for
            // Items is enough for the view to pick up a new file list.
            get { return new List<string>(files.Select(n => Path.GetFileName(n))); }
        }

        public override bool ModelHasError()
        {
            return true;
        }

        private void LoadFile()
        {
            // The list is cleared before the dialog opens, so cancelling leaves no files and the
            // following ReadFile empties every view.
            files.Clear();

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Config-File |*.dat|Text-File |*.txt|Zählerbeschreibung |*.xcml";
            ofd.Multiselect = true;

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                files.AddRange(ofd.FileNames);
            }

            ReadFile();

            // ReadFile changes the collections in place. These notifications make the view rebind
            // Telegrams and fetch a fresh Items list.
            NotifyPropertyChanged(nameof(Telegrams));
            NotifyPropertyChanged(nameof(Items));

            ofd.Dispose();
        }

        private string fail;

        public string Fail
        {
            get { return fail; }
            set { fail = value; NotifyPropertyChanged(nameof(Fail)); }
        }

        private string rawData;
        private string selectedRaw;

        public string TelegramHexData
        {
            get { return rawData; }
            set { rawData = value; NotifyPropertyChanged(nameof(TelegramHexData)); }
        }

        public string SelectedRaw
        {
            get { return selectedRaw; }
            // Every assignment, including the empty string from UnselectCommand, runs
            // CheckSelectedRaw again to update Fail.
            set { selectedRaw = value; NotifyPropertyChanged(nameof(SelectedRaw)); CheckSelectedRaw(value); }
        }

        public int SelIndex
        {
            get { return selIndex; }
            set { selIndex = value; NotifyPropertyChanged(nameof(SelIndex)); }
        }

        private bool showWirelessContainer;

        public bool ShowWirelessContainer
        {
            get { return showWirelessContainer; }
            // The bytes of the current selection are saved before ReadFile replaces all telegram
            // objects. The new flag is stored first because ReadFile reads it when it builds the
            // wireless settings.
            set
            {
                byte[] data = new byte[0];
                if (SelectedTelegram != null)
                {
                    data = SelectedTelegram.RawData;
                    SelectedTelegram = null;
                }

                showWirelessContainer = value;  

                ReadFile();

                NotifyPropertyChanged(nameof(ShowWirelessContainer));

                // An empty array means nothing was selected, so no lookup is attempted.
                if (data.Length > 0)
                {
                    var tmp = Telegrams.Where(x => x.RawData != null && x.RawData.SequenceEqual(data)).FirstOrDefault();
                    SelectedTelegram = tmp;
                }
            }
        }

        private bool interpretWirelessContainer;

        public bool InterpretWirelessContainer
        {
            get { return interpretWirelessContainer; }
            // The field is set before any reread because ReadFile reads it. When containers are
            // shown, the wireless container is added to or removed from each MBusTelegramObject in
            // place. Otherwise every file is interpreted again.
            set
            {
                interpretWirelessContainer = value;

                if (ShowWirelessContainer)
                {
                    foreach (ITelegram tel in ReadedTelegrams.Values.SelectMany(x => x))
                    {
                        if (tel as MBusTelegramObject != null)
                        {
                            if (value)
                            {
                                (tel as MBusTelegramObject).AddWirelessContainer();
                            }
                            else
                            {
                                (tel as MBusTelegramObject).RemoveWirelessContainer();
                            }
                        }
                    }
                }
                else
                {
                    ReadFile();
                }

                if (SelectedTelegram != null)
                {
                    byte[] data = SelectedTelegram.RawData;
                    SelectedTelegram = null;
                    var tmp = Telegrams.Where(x => x.RawData != null && x.RawData.SequenceEqual(data)).FirstOrDefault();

                    SelectedTelegram = tmp;
                }
            }
        }

        /// <summary>
        /// Parses the hex text back to bytes and tries it as an M-Bus telegram. Fail becomes
        /// "Fehler" when the result is not an MBusTelegramObject, for example a whole non-M-Bus
        /// file shown through SelectedFile, and becomes empty when it is. If parsing yields null,
        /// Fail keeps its previous value.
        /// </summary>
        private void CheckSelectedRaw(string bytes)
        {
            byte[] data = bytes.ToByteArray();

            if (data != null)
            {
                using (MBusInterpreter mbus = new MBusInterpreter())
                {
                    if (!(mbus.InterpreteData(data, true, false) is MBusTelegramObject))
                    {
                        Fail = "Fehler";
                    }
                    else
                    {
                        Fail = string.Empty;
                    }
                }
            }
        }

        public Command DescriptionPathOpenCommand
        {
            get
            {
                return new Command(new Action(() =>
                {
                    VistaFolderBrowserDialog d = new VistaFolderBrowserDialog();
                    var result = d.ShowDialog();
                    // ShowDialog returns a nullable bool, and only an explicit true stores the
                    // folder. The lookup tables are not reloaded here.
                    if (result == true)
                    {
                        SyncFilePath = d.SelectedPath;
                    }
                }), true);
            }
        }

        /// <summary>
        /// Kept in ControlSettings and saved on every set, so the folder persists and is read by
        /// FileNameChangedCommand during construction.
        /// </summary>
        public string SyncFilePath
        {
            get
            {
                return ControlSettings.Default.SyncPath;
            }
            set
            {
                ControlSettings.Default.SyncPath = value;
                ControlSettings.Default.Save();
                NotifyPropertyChanged(nameof(SyncFilePath));
            }
        }

        public Command FileNameChangedCommand
        {
            get
            {
                // Builds the hash lookup tables only for a non-empty path that names an existing
                // directory. Otherwise it does nothing.
                return new Command(new Action(() =>
                {
                    if (!string.IsNullOrEmpty(SyncFilePath))
                    {
                        if (Directory.Exists(SyncFilePath))
                        {
                            MBusIdentifier.InitiatializeHashLookupTables(SyncFilePath, true);
                        }
                    }
                }), true);
            }
        }

        private bool selectAll;

        /// <summary>
        /// Rebuilds the cache, the bound list and the combined hex dump from every stored path.
        /// Setting SelectAll first clears SelectedFile, so the list is not filtered. Each file's
        /// hex is appended after a newline, so TelegramHexData starts with a line break.
        /// </summary>
        private void ReadFile()
        {
            ReadedTelegrams.Clear();
            Telegrams.Clear();
            TelegramHexData = string.Empty;
            SelectAll = true;

            foreach (var file in files)
            {
                try
                {
                    // A path chosen twice is read only once.
                    if (!ReadedTelegrams.ContainsKey(file))
                    {
                        var data = File.ReadAllBytes(file);

                        StringBuilder tmp = new StringBuilder();
                        tmp.Append(TelegramHexData);
                        tmp.Append(Environment.NewLine);
                        tmp.Append(data.ToHexString(false, true));

                        TelegramHexData = tmp.ToString();

                        try
                        {
                            JobDone = false;

                            // The factory chooses the interpreter from the raw bytes. If it
                            // returns null, an empty list is still cached for that file.
                            using (var currentInterpreter = new ProtocolInterpreterFactory().GetInterpreter(data))
                            {
                                List<ITelegram> list = new List<ITelegram>();

                                if (currentInterpreter != null)
                                {
                                    if (currentInterpreter is MBusInterpreter)
                                    {
                                        WirelessSettings wSetting = WirelessSettings.None;
                                        if (InterpretWirelessContainer)
                                        {
                                            wSetting = wSetting.AddFlag(WirelessSettings.InterpreteWMBus);
                                        }

                                        // This condition reduces to ShowWirelessContainer alone,
                                        // so AddMBusContainer is set whenever containers are
                                        // shown, whatever the interpretation flag is.
                                        if (ShowWirelessContainer || (ShowWirelessContainer && !InterpretWirelessContainer))
                                        {
                                            wSetting = wSetting.AddFlag(WirelessSettings.AddMBusContainer);
                                        }

                                        (currentInterpreter as MBusInterpreter).WirelessSettings = wSetting;
                                        // An M-Bus file can hold several telegrams. Each one is
                                        // interpreted with the synchronisation setting and
                                        // normalized unless original values are requested, and
                                        // null results are dropped.
                                        byte[][] telegramData = currentInterpreter.GetTelegramData(data);
                                        for (int i = 0; i < telegramData.Length; i++)
                                        {
                                            ITelegram tele = null;
                                            tele = currentInterpreter.InterpreteData(telegramData[i], SynchronizeValues, !ShowOriginal);

                                            if (tele != null)
                                            {
                                                list.Add(tele);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any other format is interpreted as one telegram from the
                                        // whole file, without synchronisation or normalization,
                                        // and JobDone is set.
                                        ITelegram tele = null;
                                        tele = currentInterpreter.InterpreteData(data, false, false);
                                        if (tele != null)
                                        {
                                            list.Add(tele);
                                        }

                                        JobDone = true;
                                    }
                                }

                                if (!ReadedTelegrams.ContainsKey(file))
                                {
                                    ReadedTelegrams.Add(file, list);
                                }
                            }
                        }
                        finally
                        {
                            data = null;
                        }
                    }
                }
                catch (IOException e)
                {
                    // Read failures are reported for each file and the loop moves on to the next
                    // one. Exception types other than IOException are not caught here.
                    CustomMessageBox.Show("Die Datei konnte nicht geöffnet werden.\nWird diese Datei womöglich gerade in einem anderen Programm verwendet?",
                                          "Fehler beim Dateizugriff",
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Hand,
                                          e);
                }

                // Called after every file, so Telegrams fills file by file and ends up holding the
                // telegrams of all loaded files.
                SetTelegram();
            }
        }

        /// <summary>
        /// An empty filter lists the telegrams of every cached file. Otherwise only the entry whose
        /// full path equals the filter is listed.
        /// </summary>
        private void SetTelegram(string fileFilter = "")
        {
            Telegrams.Clear();

            foreach (var pair in ReadedTelegrams)
            {
                if (string.IsNullOrEmpty(fileFilter) || fileFilter == pair.Key)
                {
                    Telegrams.AddRange(pair.Value);
                }
            }
        }
    }
}
