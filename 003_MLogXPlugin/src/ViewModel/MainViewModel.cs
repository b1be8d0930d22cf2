using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Commands;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.Extensions;
using MLogXPlugin.ViewModel.DeviceImplementation;
using Ookii.Dialogs.Wpf;
using Settings = MLogXPlugin.Properties.Settings;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    /// The device communication of the plug-in. It turns the commands of the pages into tasks of the
    /// worker (one <c>keyword[=value]</c> line an item), over the serial port or TCP as the options
    /// choose, reads the device's replies into the readout and hands it to the pages through
    /// <see cref="ReadoutFinished"/>. Read, Send, Save, Restore and the factory default of the menu
    /// run here.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Milliseconds a command waits for the first part of its reply.
        /// </summary>
        private const int ReplyTimeout = 3000;

        /// <summary>
        /// Milliseconds without a further part after which a reply is complete.
        /// </summary>
        private const int ReplyQuiet = 400;

        /// <summary>
        /// The serial number of the device last read.
        /// </summary>
        public static uint sn;

        /// <summary>
        /// The number of meters of the device; the M-Bus page sends the meters below it.
        /// </summary>
        public static ushort mbusDeviceCount;

        /// <summary>
        /// The comment of the production page.
        /// </summary>
        public static string comment = string.Empty;

        private static readonly MLogXFormater formater = new MLogXFormater();

        private readonly SynchronizationContext uiContext;
        private readonly List<MLogTabPageViewModelBase> pages;
        private readonly Dictionary<string, string> readout = new Dictionary<string, string>();
        private ParamizationTabPageViewModel paramizationTab;
        private IConnection keptOpen;
        private Command readCommand;
        private Command sendCommand;
        private Command saveCommand;
        private Command restoreCommand;

        public MainViewModel()
        {
            // The pages are told on the thread that made the view model (the view's).
            uiContext = SynchronizationContext.Current;
            rm = new ResourceHandler(typeof(MainViewModel), Settings.Default.ResourceNamespace, true);
            SystemTab = new SystemTabPageViewModel();
            EthernetTab = new EthernetTabPageViewModel();
            FtpTab = new FtpTabPageViewModel();
            GprsTab = new GprsTabPageViewModel();
            MbusTab = new MbusTabPageViewModel();
            LogBookTab = new LogBookTabPageViewModel();
            pages = new List<MLogTabPageViewModelBase> { SystemTab, EthernetTab, FtpTab, GprsTab, MbusTab, LogBookTab };
            foreach (var page in pages)
            {
                page.SendCommand += Page_SendCommand;
                page.CommandSend += Page_CommandSend;
            }
        }

        /// <summary>
        /// Raised with the readout when the device has answered a task.
        /// </summary>
        public static event EventHandler<ReadOutEventArgs> ReadoutFinished;

        public MLogTabPageViewModelBase SystemTab { get; }

        public MLogTabPageViewModelBase EthernetTab { get; }

        public MLogTabPageViewModelBase FtpTab { get; }

        public MLogTabPageViewModelBase GprsTab { get; }

        public MLogTabPageViewModelBase MbusTab { get; }

        public MLogTabPageViewModelBase LogBookTab { get; }

        /// <summary>
        /// The production page, made when its view is first shown.
        /// </summary>
        public ParamizationTabPageViewModel ParamizationTab
        {
            get
            {
                if (paramizationTab == null)
                {
                    paramizationTab = new ParamizationTabPageViewModel();
                    paramizationTab.CommandSend += Page_CommandSend;
                }

                return paramizationTab;
            }
        }

        /// <summary>
        /// Whether the production page is shown.
        /// </summary>
        public bool IsProduction
        {
            get { return AccessManager.Instance.IsProduction; }
        }

        public Command ReadCommand
        {
            get { return readCommand ??= new Command(Read, true); }
        }

        public Command SendCommand
        {
            get { return sendCommand ??= new Command(Send, true); }
        }

        public Command SaveCommand
        {
            get
            {
                return saveCommand ??= new Command(() =>
                {
                    var dialog = new VistaSaveFileDialog
                    {
                        Filter = "Konfiguration (*.ini)|*.ini",
                        DefaultExt = ".ini",
                        FileName = Path.Combine(Settings.Default.ConfigPath, "M" + sn + ".ini")
                    };
                    if (dialog.ShowDialog() == true)
                    {
                        Save(dialog.FileName);
                    }
                }, true);
            }
        }

        public Command RestoreCommand
        {
            get
            {
                return restoreCommand ??= new Command(() =>
                {
                    var dialog = new VistaOpenFileDialog { InitialDirectory = Settings.Default.ConfigPath, Filter = "Konfiguration (*.ini)|*.ini" };
                    if (dialog.ShowDialog() == true)
                    {
                        Restore(dialog.FileName);
                    }
                }, true);
            }
        }

        /// <summary>
        /// The line of a command: <c>keyword[=value]</c> CR LF.
        /// </summary>
        public static byte[] CreateTransmission(string command, string value)
        {
            return formater.SendINIFormatedData(command, value).ToBytes();
        }

        /// <summary>
        /// Reads the device's information and configuration; the pages fill from the readout, which
        /// starts empty, as does the M-Bus page's list of meters.
        /// </summary>
        public void Read()
        {
            lock (readout)
            {
                readout.Clear();
            }

            ((MbusTabPageViewModel)MbusTab).DeleteMBusCollectionCommand.DoExecute(null);
            Publish(CreateContext(new Dictionary<string, string> { { MLogXCommands.GetInfo, null }, { MLogXCommands.GetConfig, null } }));
        }

        /// <summary>
        /// Sends the values of the pages that changed since the read (all of them on a factory
        /// reset).
        /// </summary>
        public void Send()
        {
            if (pages.Any(x => x.ModelHasError()))
            {
                CustomMessageBox.Show("Die Eingaben sind fehlerhaft und werden nicht gesendet.", rm.GetString("Menu_Parametrization_Send"));
                return;
            }

            var values = new Dictionary<string, string>();
            foreach (var page in pages)
            {
                foreach (var value in page.ReturnValues())
                {
                    values[value.Key] = value.Value;
                }
            }

            if (values.Count > 0)
            {
                Publish(CreateContext(values));
            }
        }

        /// <summary>
        /// Saves the last readout as <c>keyword=value</c> lines.
        /// </summary>
        public void Save(string fileName)
        {
            lock (readout)
            {
                File.WriteAllLines(fileName, readout.Select(x => x.Key + "=" + x.Value));
            }
        }

        /// <summary>
        /// Shows a saved readout on the pages as changed values: the values read from the device
        /// stay their comparison, so the next Send writes what differs.
        /// </summary>
        public void Restore(string fileName)
        {
            var interpreter = new MLogXInterpreter();
            interpreter.Add(File.ReadAllText(fileName));
            bool factoryReset = MLogXPlugin.FactoryReset;
            MLogXPlugin.FactoryReset = true;
            try
            {
                ReadoutFinished?.Invoke(this, new ReadOutEventArgs(interpreter.Content, interpreter));
            }
            finally
            {
                MLogXPlugin.FactoryReset = factoryReset;
            }
        }

        /// <summary>
        /// A task of one item a command, in the order of the commands.
        /// </summary>
        internal WorkerContext CreateContext(Dictionary<string, string> commands)
        {
            var context = new WorkerContext { Step = 1 };
            foreach (var command in commands)
            {
                context.WorkerCommands.Add(new QueueItem(context.WorkerCommands.Count, ExecutionState.Queued)
                {
                    Transmission = CreateTransmission(command.Key, command.Value),
                    WaitTimeForNextItem = 50,
                    ConfigurationDescription = string.Format(rm.GetString("Function_Configure"), command.Key)
                });
            }

            return context;
        }

        /// <summary>
        /// The link to the device that the options choose: TCP to the network address, else the COM port.
        /// </summary>
        internal IConnection CreateConnection()
        {
            if (Enum.TryParse(Settings.Default.TransmissionInterface, out TransmissionInterface channel) && channel == TransmissionInterface.Ethernet)
            {
                // The connection keeps telling of data while it stays unread, so a reply in parts is read whole.
                return new EthernetConnection(Settings.Default.NetworkAdress.Split(',')[0].Trim(), Settings.Default.NetworkPort) { LeftOpen = true };
            }

            return new SerialConnection(Settings.Default.ComDescription, 115200);
        }

        /// <summary>
        /// Hands the task to the worker. The items that only carry a command get the device link and
        /// collect the reply; when the task is finished, the replies go to the pages.
        /// </summary>
        internal void Publish(BasicWorkerContext context)
        {
            var interpreter = new MLogXInterpreter();
            IConnection connection = null;
            foreach (var item in context.WorkerCommands.Where(x => x != null && x.Connection == null && x.Execute == null && x.Transmission != null))
            {
                if (connection == null)
                {
                    keptOpen?.CloseConnection();
                    keptOpen = null;
                    connection = CreateConnection();
                }

                byte[] transmission = item.Transmission;
                bool expectResult = item.ExpectResult;
                item.Connection = connection;
                item.CallBackSending ??= interpreter.Add;
                item.ExecuteSending ??= c =>
                {
                    c.Write(transmission);
                    return interpreter.WaitForReply(ReplyTimeout, ReplyQuiet) || !expectResult;
                };
            }

            if (connection != null)
            {
                context.FinishedCallBack.Add(state =>
                {
                    OnReadoutFinished(interpreter);
                    if ((context as WorkerContext)?.CloseConnetion == false)
                    {
                        KeepListening(connection);
                    }
                });
            }

            EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Publish(context);
        }

        /// <summary>
        /// A link left open (repeated signal query, transparent mode) keeps handing its replies to
        /// the pages until the next task opens a link.
        /// </summary>
        private void KeepListening(IConnection connection)
        {
            keptOpen = connection;
            connection.DataAvailableHandler += (sender, e) =>
            {
                var interpreter = new MLogXInterpreter();
                interpreter.Add(connection.Read());
                OnReadoutFinished(interpreter);
            };
        }

        private void OnReadoutFinished(MLogXInterpreter interpreter)
        {
            var content = interpreter.Content;
            if (content.Count == 0)
            {
                return;
            }

            if (content.TryGetValue(MLogXCommands.Serialnumber, out string serial) && uint.TryParse(serial, out uint number))
            {
                sn = number;
            }

            int meters = content.Keys.Count(x => x.StartsWith(MLogXCommands.ChannelConfig, StringComparison.Ordinal));
            if (meters > 0)
            {
                mbusDeviceCount = (ushort)meters;
            }

            lock (readout)
            {
                foreach (var value in content)
                {
                    readout[value.Key] = value.Value;
                }
            }

            var e = new ReadOutEventArgs(content, interpreter);
            if (uiContext != null)
            {
                uiContext.Post(_ => ReadoutFinished?.Invoke(this, e), null);
            }
            else
            {
                ReadoutFinished?.Invoke(this, e);
            }
        }

        private void Page_SendCommand(object sender, SendEventArgs e)
        {
            var commands = e.Commands ?? new Dictionary<string, string> { { e.RawCommand, null } };
            Publish(CreateContext(commands));
        }

        private void Page_CommandSend(object sender, List<BasicWorkerContext> tasks)
        {
            foreach (var task in tasks)
            {
                Publish(task);
            }
        }

        protected override void Dispose(bool disposing)
        {
            keptOpen?.CloseConnection();
            keptOpen = null;
            if (disposing)
            {
                pages.ForEach(x => x.Dispose());
            }

            base.Dispose(disposing);
        }
    }
}
