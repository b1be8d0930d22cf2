namespace BRADEZA.SolviMex.Controls.WPF.Windows {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using global::Ookii.Dialogs.Wpf;

    using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
    using BRADEZA.SolviMex.Controls.WPF.Collections;
    using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
    using BRADEZA.SolviMex.Core;
    using BRADEZA.SolviMex.Core.HelperClasses;
    using BRADEZA.SolviMex.Extensions;
    using BRADEZA.SolviMex.Protocols;
    using BRADEZA.SolviMex.Protocols.Interpreter;
    using BRADEZA.SolviMex.Protocols.Objects;

    /// <summary>
    /// Listens on any number of serial ports. It writes each accepted telegram to a CSV log, keeps
    /// one row per device in the table, and exports one device's rows to its own file.
    /// </summary>
    public class MBusTelegramViewViewModel : ViewModelBase {

        #region Fields

        /// <summary>
        /// The add button command
        /// </summary>
        private Command addButtonCommand;

        /// <summary>
        /// The button text
        /// </summary>
        private string buttonText = "Öffnen";

        /// <summary>
        /// The exportid ommand
        /// </summary>
        private Command exportIdommand;

        /// <summary>
        /// The file path export
        /// </summary>
        private string filePathExport = string.Empty;

        /// <summary>
        /// The file path text
        /// </summary>
        private string filePathText = string.Empty;

        /// <summary>
        /// The handel connect button command
        /// </summary>
        private Command handelConnectButtonCommand;

        /// <summary>
        /// The locker
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// The mbus
        /// </summary>
        private WirelessMBusTelegramObject mbus;

        /// <summary>
        /// The selected item changed command
        /// </summary>
        private Command selectedItemChangedCommand;
        
        /// <summary>
        /// The window closing command
        /// </summary>
        private Command windowClosingCommand;

        /// <summary>
        /// The dbvalue
        /// </summary>
        private int dbValue = -130;

        /// <summary>
        /// The id to export
        /// </summary>
        private int idToExport;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBusTelegramViewViewModel" /> class.
        /// </summary>
        public MBusTelegramViewViewModel() {
            this.MBusDeviceCollection = new ThreadSafeObservableCollection<WirelessMBusTelegramObject>();
            this.ComList = new ThreadSafeObservableCollection<SerialPort>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the add button command.
        /// </summary>
        /// <value>
        /// The add button command.
        /// </value>
        public Command AddButtonCommand {
            // Created lazily once and then reused, so the binding always sees the same command
            // instance. The same pattern is used by the other command properties.
            get => this.addButtonCommand ?? (this.addButtonCommand = new Command(this.AddButtonClick, true));
        }

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        /// <value>
        /// The button text.
        /// </value>
        public string ButtonText {
            get => this.buttonText;
            set {
                this.buttonText = value;
                this.NotifyPropertyChanged("ButtonText");
            }
        }

        /// <summary>
        /// Gets or sets the com list.
        /// </summary>
        /// <value>
        /// The com list.
        /// </value>
        public ThreadSafeObservableCollection<SerialPort> ComList { get; set; }

        /// <summary>
        /// Gets or sets the dbvalue.
        /// </summary>
        /// <value>
        /// The dbvalue.
        /// </value>
        public int DbValue {
            get => this.dbValue;
            set {
                this.dbValue = value;
                this.NotifyPropertyChanged("DbValue");
            }
        }

        /// <summary>
        /// Gets the exportid ommand.
        /// </summary>
        /// <value>
        /// The exportid ommand.
        /// </value>
        public Command ExportIdommand {
            get => this.exportIdommand ?? (this.exportIdommand = new Command(this.Export, true));
        }

        /// <summary>
        /// Gets the file path command.
        /// </summary>
        /// <value>
        /// The file path command.
        /// </value>
        public ActionCommand<string> FilePathCommand {
            // A new command is built on every read. The parameter "export" picks an existing file
            // to export from. Any other value picks a folder for a new log file.
            get => new ActionCommand<string>(
                       (e) => {
                           try {
                               string documents = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                               if (e == "export") {
                                   VistaOpenFileDialog dialog = new VistaOpenFileDialog {
                                                                                                                     InitialDirectory =
                                                                                                                         documents,
                                                                                                                     Multiselect =
                                                                                                                         false
                                                                                                                 };
                                   if (dialog.ShowDialog() ?? false) {
                                       this.FilePathExport = dialog.FileName;
                                   }
                               }
                               else {
                                   VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog {
                                                                                                                          RootFolder =
                                                                                                                              Environment
                                                                                                                              .SpecialFolder
                                                                                                                              .UserProfile,
                                                                                                                          ShowNewFolderButton
                                                                                                                              =
                                                                                                                              true
                                                                                                                      };
                                   if (dialog.ShowDialog() ?? false) {
                                       // The file name comes from today's short date with "." and
                                       // "/" removed. A date shown as 01.02.2024 gives
                                       // "WMBus_01022024.csv".
                                       this.FilePathText = Path.Combine(
                                           dialog.SelectedPath,
                                           "WMBus_" + DateTime.Now.ToShortDateString().Replace(".", "").Replace("/", "")
                                           + ".csv");
                                       // After choosing a log folder, the export source becomes
                                       // the new log file as well.
                                       this.FilePathExport = this.FilePathText;
                                   }
                               }
                           }
                           catch {
                               // ignored
                           }
                       });
        }

        /// <summary>
        /// Gets or sets the filepath export.
        /// </summary>
        /// <value>
        /// The filepath export.
        /// </value>
        public string FilePathExport {
            get => this.filePathExport;
            set {
                this.filePathExport = value;
                this.NotifyPropertyChanged("FilePathExport");
            }
        }

        /// <summary>
        /// Gets or sets the file path text.
        /// </summary>
        /// <value>
        /// The file path text.
        /// </value>
        public string FilePathText {
            get => this.filePathText;
            set {
                this.filePathText = value;
                this.NotifyPropertyChanged("FilePathText");
            }
        }

        /// <summary>
        /// Gets the handel connect button command.
        /// </summary>
        /// <value>
        /// The handel connect button command.
        /// </value>
        public Command HandelConnectButtonCommand {
            get => this.handelConnectButtonCommand ?? (this.handelConnectButtonCommand = new Command(this.HandleButtonClick, true));
        }

        /// <summary>
        /// Gets or sets the identifier to export.
        /// </summary>
        /// <value>
        /// The identifier to export.
        /// </value>
        public int IdToExport {
            get => this.idToExport;
            set {
                this.idToExport = value;
                this.NotifyPropertyChanged("IdToExport");
            }
        }

        /// <summary>
        /// Gets or sets the M bus.
        /// </summary>
        /// <value>
        /// The M bus.
        /// </value>
        public WirelessMBusTelegramObject MBus {
            get => this.mbus;
            set {
                this.mbus = value;
                this.NotifyPropertyChanged("MBus");
            }
        }

        /// <summary>
        /// Gets or sets the m bus device collection.
        /// </summary>
        /// <value>
        /// The m bus device collection.
        /// </value>
        public ThreadSafeObservableCollection<WirelessMBusTelegramObject> MBusDeviceCollection { get; set; }

        /// <summary>
        /// Gets or sets the selected baudrate.
        /// </summary>
        /// <value>
        /// The selected baudrate.
        /// </value>
        public int SelectedBaudrate { get; set; } = 115200;

        /// <summary>
        /// Gets or sets the size of the selected data.
        /// </summary>
        /// <value>
        /// The size of the selected data.
        /// </value>
        public int SelectedDataBit { get; set; } = 8;

        /// <summary>
        /// Gets the selected item changed command.
        /// </summary>
        /// <value>
        /// The selected item changed command.
        /// </value>
        public Command SelectedItemChangedCommand {
            get =>
                this.selectedItemChangedCommand
                ?? (this.selectedItemChangedCommand = new Command(this.ResetMBusCounterInfo, true));
        }

        /// <summary>
        /// Gets or sets the selected parity.
        /// </summary>
        /// <value>
        /// The selected parity.
        /// </value>
        public Parity SelectedParity { get; set; }

        /// <summary>
        /// Gets or sets the selected port.
        /// </summary>
        /// <value>
        /// The selected port.
        /// </value>
        public string SelectedPort { get; set; }

        /// <summary>
        /// Gets or sets the selected stop bit.
        /// </summary>
        /// <value>
        /// The selected stop bit.
        /// </value>
        public StopBits SelectedStopBit { get; set; } = StopBits.One;

        /// <summary>
        /// Gets the window closing command.
        /// </summary>
        /// <value>
        /// The window closing command.
        /// </value>
        public Command WindowClosingCommand {
            get => this.windowClosingCommand ?? (this.windowClosingCommand = new Command(
                         () => {
                             foreach (SerialPort serialPort in this.ComList) {
                                 if (serialPort.IsOpen) {
                                     // A handler is detached only when its port is open. Ports
                                     // that are already closed had their handler removed when they
                                     // were closed.
                                     serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.Comport_DataReceived);

                                     serialPort.Close();
                                 }

                                 // Every listed port is disposed when the window closes, whether
                                 // or not it was open.
                                 serialPort.Dispose();
                             }
                         }, true));
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Modelhas the error.
        /// </summary>
        /// <returns>
        /// </returns>
        public override bool ModelHasError() {
            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the button click.
        /// </summary>
        private void AddButtonClick() {
            // The port is only configured here. It is opened later, in HandleButtonClick.
            SerialPort serial = new SerialPort();
            try {
                // Without a selected port name nothing is added. Nothing checks whether the same
                // name is already in ComList.
                if (!string.IsNullOrEmpty(SelectedPort)) {
                    serial.BaudRate = SelectedBaudrate;
                    serial.DataBits = SelectedDataBit;
                    serial.StopBits = this.SelectedStopBit;
                    serial.Parity = this.SelectedParity;
                    serial.PortName = this.SelectedPort;
                    this.ComList.Add(serial);
                }

            }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Adds to table.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private void AddToTable(WirelessMBusTelegramObject telegram) {
            // Shares the lock with AppendToFile, because receive events from several ports arrive
            // on different threads.
            lock (this.locker) {
                // Matching relies on WirelessMBusTelegramObject.Equals (its header), so the table keeps
                // one row per device; called as Equals(object), since Equals(MBusTelegramObject)
                // compares the whole telegram, raw bytes and records too.
                if (this.MBusDeviceCollection.Count > 0 && this.MBusDeviceCollection.Where(y => y.Equals((object)telegram)).Any()) {
                    WirelessMBusTelegramObject old =
                        this.MBusDeviceCollection.Where(y => y.Equals((object)telegram)).FirstOrDefault();
                    // Carries the previous reception time over to the new telegram before the old
                    // row is replaced.
                    if (telegram.Received != old.Received) {
                        telegram.LastReceived = old.Received;
                    }

                    // The row is removed and added again instead of updated, so a device that is
                    // heard again moves to the end of the list.
                    this.MBusDeviceCollection.Remove(old);
                }

                this.MBusDeviceCollection.Add(telegram);
            }
        }

        /// <summary>
        /// Appends to file.
        /// </summary>
        /// <param name="actualTelegram">The actual telegram.</param>
        private void AppendToFile(WirelessMBusTelegramObject actualTelegram) {
            // The lock keeps header creation and line appends from different ports from
            // interleaving in the file.
            lock (this.locker) {
                StringBuilder stringBuilder = new StringBuilder();
                // Must run before ReceivedDifference is read, because the difference presumably
                // depends on LastReceived.
                actualTelegram.LastReceived = this.GetLastItem(actualTelegram);

                stringBuilder.Append(actualTelegram.Received);
                stringBuilder.Append(";");
                stringBuilder.Append(actualTelegram.ReceivedDifference.TotalSeconds);
                stringBuilder.Append(";");
                stringBuilder.Append(actualTelegram.Header.IdentificationNumber);
                stringBuilder.Append(";");
                stringBuilder.Append(actualTelegram.SignalStrength);
                stringBuilder.Append(";");
                // The column order here has to match the header below and the indices read by
                // GetLastItem and Export. Index 1 is the difference, 2 is the id, 4 is the port.
                stringBuilder.Append(actualTelegram.ReceivedAt);
                stringBuilder.Append(";");
                stringBuilder.Append("\n");

                // With no log path chosen, telegrams still reach the table but nothing is written
                // to disk.
                if (!string.IsNullOrEmpty(this.FilePathText)) {
                    if (!File.Exists(this.FilePathText)) {
                        // Create returns an open stream, which must be closed before AppendAllText
                        // can write to the same file.
                        File.Create(this.FilePathText).Close();
                        StringBuilder firstLine = new StringBuilder();
                        firstLine.Append(GenericExtensions.PropertyName<WirelessMBusTelegramObject>(x => x.Received));
                        firstLine.Append(";");
                        firstLine.Append(
                            GenericExtensions.PropertyName<WirelessMBusTelegramObject>(x => x.ReceivedDifference));
                        firstLine.Append(";");
                        firstLine.Append(
                            GenericExtensions.PropertyName<WirelessMBusTelegramObject>(x => x.Header.IdentificationNumber));
                        firstLine.Append(";");
                        firstLine.Append(
                            GenericExtensions.PropertyName<WirelessMBusTelegramObject>(x => x.SignalStrength));
                        firstLine.Append(";");
                        firstLine.Append(
                            GenericExtensions.PropertyName<WirelessMBusTelegramObject>(x => x.ReceivedAt));
                        firstLine.Append(";");


                        firstLine.Append("\n");
                        File.AppendAllText(this.FilePathText, firstLine.ToString());
                    }

                    File.AppendAllText(this.FilePathText, stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Comports_s the data received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SerialDataReceivedEventArgs" /> instance containing the event data.</param>
        private void Comport_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            // Waits 150 ms so more of a telegram arrives before reading. A burst of several
            // telegrams is then split by GetTelegramData.
            Thread.Sleep(150);
            if ((SerialPort)sender != null && ((SerialPort)sender).IsOpen) {
                byte[] receiveBuffer = new byte[0];
                // Reads only what is buffered now. Bytes that arrive later trigger another event.
                receiveBuffer = new byte[((SerialPort)sender).BytesToRead];
                // read values from serial port
                ((SerialPort)sender).Read(receiveBuffer, 0, receiveBuffer.Length);
                if (receiveBuffer.Length != 0) {
                    TraceHelper.Trace(receiveBuffer);
                }

                if (receiveBuffer.Length != 0) {
                    InterpreterFactory generatorFactory = new ProtocolInterpreterFactory();

                    IInterpreter interpreter = generatorFactory.GetInterpreter(receiveBuffer);

                    if (interpreter != null) {
                        byte[][] arr = interpreter.GetTelegramData(receiveBuffer);
                        if (interpreter is MBusInterpreter) {
                            (interpreter as MBusInterpreter).WirelessSettings = (interpreter as MBusInterpreter).WirelessSettings.AddFlag(WirelessSettings.InterpreteWMBus);

                            for (int i = 0; i < arr.Length; i++) {
                                // A wired frame gives no wireless telegram and is skipped.
                                WirelessMBusTelegramObject telegramInterpreted =
                                    interpreter.InterpreteData(arr[i], false, false) as WirelessMBusTelegramObject;
                                if (telegramInterpreted != null) {
                                    // Telegrams weaker than DbValue (default -130) are neither
                                    // logged nor shown.
                                    if (telegramInterpreted.SignalStrength >= this.DbValue) {
                                        // The port name is set before logging, because GetLastItem
                                        // matches rows on id and port.
                                        telegramInterpreted.ReceivedAt = ((SerialPort)sender).PortName;
                                        // Appended to the file before the table update, so the log
                                        // lookup for the previous reception runs first.
                                        this.AppendToFile(telegramInterpreted);
                                        this.AddToTable(telegramInterpreted);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports this instance.
        /// </summary>
        private void Export() {
            // Runs in the background so that reading a large log does not block the UI.
            Task.Factory.StartNew(
                () => {
                    string line;
                    string temp = Path.Combine(Path.GetTempPath(), "temp.csv");
                    // Reads from a temporary copy, because the live log may be appended to while
                    // the export runs.
                    File.Copy(this.FilePathExport, temp, true);

                    FileInfo fi = new FileInfo(this.FilePathExport);
                    StreamReader str = new StreamReader(temp);
                    // IdToExport 0 means no device has been selected, so nothing is written. The
                    // export file is named after the id and placed next to the log.
                    if (fi.Exists && this.IdToExport != 0) {
                        using (StreamWriter strR = new StreamWriter(Path.Combine(fi.DirectoryName, this.IdToExport + ".csv"))) {
                            while ((line = str.ReadLine()) != null) {
                                try {
                                    string[] lines = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                                    int ex = 0;
                                    // The header line fails this parse and is skipped.
                                    if (lines[2].TryParse(out ex)) {
                                        if (ex == this.IdToExport) {
                                            double d = default(double);
                                            double.TryParse(lines[1], out d);

                                            // Marks rows whose gap is over 20 seconds once rounded
                                            // and incremented. For example, 19.4 rounds to 19,
                                            // plus 1 is 20, so no mark. 19.6 rounds to 20, plus 1
                                            // is 21, so it is marked.
                                            if (20 < (Math.Round(d, MidpointRounding.ToEven) + 1)) {
                                                line = line + $";\t!!!!!";
                                            }

                                            strR.WriteLine(line);
                                        }
                                    }
                                }
                                catch {
                                    // ignored
                                }
                            }
                        }
                    }

                    str.Close();

                    if (File.Exists(temp)) {
                        File.Delete(temp);
                    }
                });
        }

        /// <summary>
        /// Gets the last item.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        private DateTime GetLastItem(WirelessMBusTelegramObject id) {
            // Reads the whole log backwards on every telegram, so the time taken grows with the
            // size of the file.
            if (File.Exists(this.FilePathText)) {
                foreach (var line in File.ReadLines(this.FilePathText).Reverse()) {
                    string[] lines = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    int ex;
                    // Matches on both id and receiving port, so the same meter heard on two ports
                    // gets a separate gap for each port.
                    if (lines.Length >= 5 && lines[2].TryParse(out ex) && ex == id.Header.IdentificationNumber
                        && lines[4] == id.ReceivedAt) {
                        return DateTime.Parse(lines[0]);
                    }
                }
            }

            // When the device has not been seen before, 1970-01-01 is returned as the "never
            // received" value.
            return new DateTime(1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Handles the button click.
        /// </summary>
        private void HandleButtonClick() {
            // Looks up the port by name in ComList. If the same name was added twice, only the
            // first entry is used.
            SerialPort serialPort = this.ComList.Where(x => x.PortName == this.SelectedPort).FirstOrDefault();
            if (serialPort != null) {
                if (serialPort.IsOpen) {
                    // The handler is detached before closing, so that no receive event runs
                    // against a closed port.
                    serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.Comport_DataReceived);
                    serialPort.Close();
                    this.ButtonText = "Öffnen";
                }

                else {
                    // The handler is attached before Open so no data is missed. If Open throws,
                    // the handler is detached again, the error goes on to the caller and the button
                    // text still reads "Öffnen".
                    serialPort.DataReceived += new SerialDataReceivedEventHandler(this.Comport_DataReceived);

                    try {
                        serialPort.Open();
                    }
                    catch {
                        serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.Comport_DataReceived);
                        throw;
                    }
                    this.ButtonText = "Schließen";
                }
            }
        }

        /// <summary>
        /// Takes the identification number of the selected telegram as the identifier to export.
        /// </summary>
        private void ResetMBusCounterInfo() {
            // Updates the export target from the selected row. With no selection the previous id
            // is kept.
            if (this.MBus != null) {
                this.IdToExport = this.MBus.Header.IdentificationNumber;
            }
        }

        #endregion
    }
}
