using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Devices.MLogX;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.Model.Production;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using MLogXPlugin.Model;
using MLogXPlugin.ViewModel;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Settings = MLogXPlugin.Properties.Settings;

namespace XTool.Tests.MLogX
{
    /// <summary>
    /// The jobs of the MLog-X plug-in through its view models, with a worker subscribed to FunctionEvent as the
    /// program does, against a logger on 127.0.0.1. Left out, as they need WPF or WinForms: whatever reaches the
    /// plug-in class (a WPF PluginContract; its FactoryReset and Compare are read by the pages' StoreValue and
    /// ReturnValues), message boxes, dialogs, the scan's DispatcherTimer and the production page's constructor.
    /// </summary>
    [Collection("ProgramState")]
    public class MLogXPluginTests : IDisposable
    {
        private const string Meter3 = "1,12345678,0443,01,07,2400,15";

        private readonly Logger logger = new Logger();
        private readonly QueueWorker worker = new QueueWorker { ResponseTimeout = 10000 };
        private readonly SubscriptionToken token;
        private readonly MainViewModel main;
        private readonly string providerFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ApplicationAssemblyInformtion.AssemblyTitle, "Provider");
        private readonly bool providerFolderExisted;

        public MLogXPluginTests()
        {
            providerFolderExisted = Directory.Exists(providerFolder);
            token = EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Subscribe(worker.Enqueue);
            Settings.Default.TransmissionInterface = nameof(TransmissionInterface.Ethernet);
            Settings.Default.NetworkAdress = "127.0.0.1";
            Settings.Default.NetworkPort = logger.Port;
            Settings.Default.ChangedSettings = 0;
            Settings.Default.LevelConverterPort = "1";
            Settings.Default.LevelConverterBaudrate = 2400;

            // Without a synchronization context the pages hear the readout on the worker's thread.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            main = new MainViewModel();
            SynchronizationContext.SetSynchronizationContext(context);

            // The readout handlers of the pages that read the plug-in's FactoryReset do not compile without WPF;
            // the log book page's stays.
            foreach (var handler in ReadoutHandlers().Where(x => x.Target is not LogBookTabPageViewModel))
            {
                MainViewModel.ReadoutFinished -= (EventHandler<ReadOutEventArgs>)handler;
            }
        }

        public void Dispose()
        {
            EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Unsubscribe(token);
            main.Dispose();
            // The event is emptied, so that no handler of this test reaches the next one.
            typeof(MainViewModel).GetField(nameof(MainViewModel.ReadoutFinished), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            logger.Dispose();
            if (!providerFolderExisted && Directory.Exists(providerFolder))
            {
                Directory.Delete(providerFolder, true);
            }
        }

        private static Delegate[] ReadoutHandlers()
        {
            var handlers = (Delegate)typeof(MainViewModel).GetField(nameof(MainViewModel.ReadoutFinished), BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return handlers?.GetInvocationList() ?? new Delegate[0];
        }

        /// <summary>
        /// Runs the action and waits until the worker has finished the task it published; returns the lines the
        /// logger got meanwhile.
        /// </summary>
        private List<string> Run(Action action)
        {
            int before = logger.Lines.Count;
            var finished = new ManualResetEventSlim();
            var finishedToken = EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>().Subscribe(c => finished.Set());
            try
            {
                action();
                Assert.True(finished.Wait(TimeSpan.FromSeconds(30)), "the task did not finish");
            }
            finally
            {
                EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>().Unsubscribe(finishedToken);
            }

            return logger.Lines.Skip(before).ToList();
        }

        /// <summary>
        /// The menu's Read, as the pages get it.
        /// </summary>
        private ReadOutEventArgs Read()
        {
            ReadOutEventArgs readout = null;
            EventHandler<ReadOutEventArgs> handler = (sender, e) => readout = e;
            MainViewModel.ReadoutFinished += handler;
            try
            {
                Assert.Equal(new[] { "getinfo", "getconfig" }, Run(() => main.ReadCommand.Execute(null)));
            }
            finally
            {
                MainViewModel.ReadoutFinished -= handler;
            }

            return readout;
        }

        [Fact]
        public void ReadHandsTheReadoutAndItsGroupsToThePages()
        {
            var readout = Read();
            var content = readout.Content;

            Assert.Equal(31, content.Count);
            // The FTP page's groups: its own keys and the GPRS ones, among them the connection mode.
            var ftpGroups = readout.Interpreter.InterpredValues(ref content, MLogXCommands.Ftp, MLogXCommands.Gprs);
            Assert.Equal(15, ftpGroups.Count);
            Assert.True(ftpGroups.All(x => x.Key.StartsWith("ftp.") || x.Key.StartsWith("gprs.")));
            Assert.Contains(new KeyValuePair<string, string>(MLogXCommands.GprsFtpConnectionMode, "3"), ftpGroups);
            Assert.Equal(20123456u, MainViewModel.sn);
            Assert.Equal(1, MainViewModel.mbusDeviceCount);

            // The M-Bus page's reading of the meter in the readout.
            MBusValues meter = ((MbusTabPageViewModel)main.MbusTab).CreateMbus(3, content[MLogXCommands.ChannelConfig + "3"]);
            Assert.Equal(3, meter.DeviceNumber);
            Assert.Equal(1, meter.PrimaryID);
            Assert.Equal("12345678", meter.SecondaryID);
            Assert.Equal("ABC", meter.Manufacturer);
            Assert.Equal(VariableDataMediums.Water, (VariableDataMediums)Convert.ToInt32(meter.MediumByte, 16));
            Assert.Equal(Baudrates.TwoThousendFourHundredBaud, meter.Baudrate);
            Assert.Equal(LogIntervals.FifteenMinute, meter.LoggingInterval);
            // The page lists it as its readout handler does (StoreValue needs WPF), with the medium of its byte.
            typeof(MbusTabPageViewModel).GetMethod("SetConfigData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main.MbusTab, new object[] { meter });
            Assert.Equal(VariableDataMediums.Water, ((MbusTabPageViewModel)main.MbusTab).MBusDeviceCollection.Single().Medium);

            // The scan progress the page shows for MbusScanAdress: BCD after A-F become 0, of 100000000.
            Assert.Equal(50, "50000000".ToByteArray().BcdToInt(false).CalcProgressBarPercentage(100000000));
        }

        /// <summary>
        /// Reading a second logger: Save writes its readout only and the M-Bus page no longer lists the first
        /// logger's meter (the page's readout handler, which lists the new ones, needs WPF).
        /// </summary>
        [Fact]
        public void ReadOfAnotherLoggerStartsFromAnEmptyReadoutAndMeterList()
        {
            var page = (MbusTabPageViewModel)main.MbusTab;
            page.MBusDeviceCollection.Add(page.CreateMbus(3, Read().Content[MLogXCommands.ChannelConfig + "3"]));
            logger.Answers["getinfo"] = "system.ggg.sn=20009999\r\n";
            logger.Answers["getconfig"] = "mbus.channel1=" + Meter3 + "\r\n";
            string file = Path.GetTempFileName();

            Read();
            main.Save(file);

            Assert.Equal(new[] { "system.ggg.sn=20009999", "mbus.channel1=" + Meter3 }, File.ReadAllLines(file));
            Assert.Empty(page.MBusDeviceCollection);
            File.Delete(file);
        }

        /// <summary>
        /// Delete with no meter selected leaves the M-Bus page as it is.
        /// </summary>
        [Fact]
        public void DeleteWithoutSelectedMeterDoesNothing()
        {
            var page = (MbusTabPageViewModel)main.MbusTab;
            page.DeleteConfContextCommand.Execute(null);
            Assert.False(page.IsMBusEditable);
        }

        /// <summary>
        /// The pages of a disposed main view model no longer hear the readouts.
        /// </summary>
        [Fact]
        public void DisposedPagesLeaveTheReadouts()
        {
            var other = new MainViewModel();
            var pages = new object[] { other.SystemTab, other.EthernetTab, other.FtpTab, other.GprsTab, other.MbusTab, other.LogBookTab };
            other.Dispose();
            Assert.DoesNotContain(ReadoutHandlers(), x => pages.Contains(x.Target));
        }

        [Fact]
        public void SignalIsQueriedOnceOrKeepsComing()
        {
            var signals = new ConcurrentQueue<string>();
            EventHandler<ReadOutEventArgs> handler = (sender, e) => signals.Enqueue(e.Content[MLogXCommands.GprsSignal]);
            MainViewModel.ReadoutFinished += handler;
            var gprs = (GprsTabPageViewModel)main.GprsTab;

            Assert.Equal(new[] { "gprs.ggg.asksignal" }, Run(() => gprs.CallSignalStrengthCommand.Execute(false)));
            Assert.Equal(new[] { "gprs.ggg.asksignalrep" }, Run(() => gprs.CallSignalStrengthCommand.Execute(true)));
            // The link stays open and the logger's later report reaches the pages.
            Assert.True(SpinWait.SpinUntil(() => signals.Count == 3, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "17", "10", "12" }, signals);
        }

        [Fact]
        public void StoredProviderIsOfferedAndSetAgain()
        {
            var gprs = (GprsTabPageViewModel)main.GprsTab;
            gprs.Gprs.Apn = "internet.example";
            gprs.Gprs.Username = "kunde";
            gprs.Gprs.Password = "geheim";
            // What Send does on the GPRS page after its comparison.
            typeof(GprsTabPageViewModel).GetMethod("StoreProviderInIni", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gprs, null);
            gprs.Gprs.Username = string.Empty;
            gprs.Gprs.Password = string.Empty;

            gprs.ReadProviderCommand.Execute(null);
            gprs.SetProviderCommand.Execute("internet.example");

            Assert.Contains("internet.example", gprs.ProviderItems);
            Assert.Equal("kunde", gprs.Gprs.Username);
            Assert.Equal("geheim", gprs.Gprs.Password);
        }

        [Fact]
        public void LogBookIsReadAndConfirmedCommandsGoOutAsLines()
        {
            var logBook = (LogBookTabPageViewModel)main.LogBookTab;
            Assert.Equal(new[] { "logbook" }, Run(() => logBook.ReadLogCommand.Execute(null)));
            Assert.Equal("Start" + Environment.NewLine + "Upload OK" + Environment.NewLine, logBook.LogText);

            // What the FTP upload test, the SD card format and the M-Bus scan hand on once confirmed (their
            // message boxes and the scan's timer need WPF).
            MethodInfo send = typeof(MLogTabPageViewModelBase).GetMethod("OnCommandSend", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(SendEventArgs) });
            Assert.Equal(new[] { "ftp.ggg.upload", "ftp.ggg.interval=15" },
                Run(() => send.Invoke(main.FtpTab, new object[] { new SendEventArgs(new Dictionary<string, string> { { MLogXCommands.FtpUpload, null }, { MLogXCommands.FtpUploadInterval, "15" } }, null) { TimerBased = true } })));
            Assert.Equal(new[] { "system.sd.format" }, Run(() => send.Invoke(main.SystemTab, new object[] { new SendEventArgs(new Dictionary<string, string> { { MLogXCommands.FormatSDCard, null } }) })));
            Assert.Equal(new[] { "mbus.startscan=2400!" }, Run(() => send.Invoke(main.MbusTab, new object[] { new SendEventArgs(MLogXCommands.StartMbusScan + "2400!") })));
        }

        [Fact]
        public void OptionsKeepTheLevelConverterChangesAndTheNetworkAddresses()
        {
            string product = typeof(MainViewModel).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            string stored = ConfigurationStoreHelper.Read("RecentNetworkAdresses", product);
            try
            {
                var options = new OptionViewModel();
                // A port change is waiting for the next Send of the M-Bus page (its setter validates through
                // reflection over the page, which meets WPF types here), then the baud rate changes: both wait.
                Settings.Default.ChangedSettings = (int)SettingsSet.Level;
                options.LevelConverterBaudRate = Baudrates.NineThousendSixHundredBaud;
                Assert.Equal(SettingsSet.Level | SettingsSet.Baudrate, (SettingsSet)Settings.Default.ChangedSettings);
                options.OpenConnections.Clear();
                options.OpenConnections.Add(new NetworkRecentOpen(product, "192.168.1.10", "Labor"));
                options.AddNetworkAdressCommand.Execute(null);
                options.StoreRecentOpen();

                var read = new OptionViewModel().OpenConnections.Single();
                Assert.Equal(new NetworkRecentOpen(product, "192.168.1.10", "Labor"), read);
            }
            finally
            {
                if (stored != null)
                {
                    ConfigurationStoreHelper.SaveConfig("RecentNetworkAdresses", stored, product);
                }
                else
                {
                    ConfigurationStoreHelper.SaveConfig("RecentNetworkAdresses", string.Empty, product);
                }
            }
        }

        /// <summary>
        /// The production page without its constructor (it starts a WinForms timer); its tasks open the COM port,
        /// here they talk to the logger over TCP instead.
        /// </summary>
        private ParamizationTabPageViewModel ProductionPage()
        {
            var page = (ParamizationTabPageViewModel)RuntimeHelpers.GetUninitializedObject(typeof(ParamizationTabPageViewModel));
            typeof(ParamizationTabPageViewModel).GetField("<Buttons>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, new ObservableCollection<ProductionStep>());
            page.CommandSend += (sender, tasks) => tasks.ForEach(OverTcp);
            return page;
        }

        private void OverTcp(BasicWorkerContext task)
        {
            task.WorkerCommands.Where(x => x.Connection != null).Iterate(x => x.Connection = new EthernetConnection("127.0.0.1", logger.Port));
            main.Publish(task);
        }

        [Fact]
        public void ConfigureWritesMacYearSerialAndPortAndPreparesTheNextSerial()
        {
            var page = ProductionPage();
            page.SerialNumber = 20123456;
            Assert.Equal("00:25:F3:01:E2:40", page.MacAddress);

            var lines = Run(() => page.ConfigureCommand.Execute(null));

            Assert.Equal(new[] { "system.ggg.MAC=00:25:F3:01:E2:40", "system.ggg.bj=" + (DateTime.Now.Year % 100).ToString("D2"), "system.ggg.sn=20123456", "ftp.ggg.port=21" }, lines);
            Assert.Equal(20123457u, page.SerialNumber);
            Assert.Equal("00:25:F3:01:E2:41", page.MacAddress);
            Assert.Equal(20123457u, Settings.Default.LastSeriennummer);
        }

        [Fact]
        public void SdAndMBusTestsReportTheLoggersAnswers()
        {
            var page = ProductionPage();

            Assert.Equal(new[] { "system.sd.test" }, Run(() => OverTcp(page.TestingSDCard())));
            Assert.Equal(MLogXCommands.TestOK, page.SDCardTestResult);
            Assert.Equal(new[] { "10 40 FE 3E 16" }, Run(() => OverTcp(page.TestingMBus())));
            Assert.Equal(MLogXCommands.TestOK, page.MBusTestResult);

            // Another one-byte answer than E5 fails the M-Bus test and its task.
            logger.Acknowledgement = 0x00;
            WorkerContext test = page.TestingMBus();
            Run(() => OverTcp(test));
            Assert.Equal(MLogXCommands.TestFailure + " Baudrate: 2400 Baud", page.MBusTestResult);
            Assert.Equal(ExecutionState.Aborted, test.ExexutionState);

            // A failure report on the first line fails the SD test.
            Assert.False(page.ReadData("ERROR: SD-Karte 0 MB frei\r\n".ToBytes()));
            Assert.Equal(MLogXCommands.TestFailure, page.SDCardTestResult);
        }

        /// <summary>
        /// A data logger on 127.0.0.1: each line it gets is kept; it answers with its readout lines, the signal
        /// (and, asked repeatedly, a second report a second later), the SD card's free space, its acknowledgement
        /// (E5) to SND_NKE, and OK to everything else.
        /// </summary>
        private sealed class Logger : IDisposable
        {
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>
            {
                ["getinfo"] = "system.ggg.sn=20123456\r\nsystem.ggg.fw=1.4.2\r\nsystem.ggg.hw=B\r\nsystem.ggg.bj=21\r\nsystem.sd.free=1024\r\n" +
                              "system.sd.total=3790\r\nethernet.cfg.ip=192.168.1.10\r\ngprs.ggg.signal=17\r\ngprs.ggg.imei=351234567890123\r\n",
                ["getconfig"] = "ethernet.ggg.ip=192.168.1.10\r\nethernet.ggg.mask=255.255.255.0\r\nethernet.ggg.gw=192.168.1.1\r\n" +
                                "ethernet.ggg.dns1=192.168.1.1\r\nethernet.ggg.dns2=8.8.8.8\r\nethernet.ggg.mac=00:25:F3:01:E2:40\r\n" +
                                "ftp.ggg.server=192.168.1.2\r\nftp.ggg.port=2121\r\nftp.ggg.user=M20123456\r\nftp.ggg.pw=$ftp\r\nftp.ggg.interval=15\r\n" +
                                "ftp.ggg.timeout=30\r\ngprs.ggg.ftpmode=3\r\ngprs.ggg.apn=apn.example\r\ngprs.ggg.user=user\r\ngprs.ggg.pw=pass\r\n" +
                                "gprs.ggg.pin=$1234\r\ngprs.ggg.dns=8.8.8.8\r\ngprs.ggg.ip=10.0.0.1\r\nsystem.sd.cleanup=30\r\nsystem.ggg.rpw=$remote\r\n" +
                                "mbus.channel3=" + Meter3 + "\r\n",
                ["logbook"] = "logbook.1=Start\r\nlogbook.2=Upload OK\r\n",
                ["gprs.ggg.asksignal"] = "gprs.ggg.signal=17\r\n",
                ["gprs.ggg.asksignalrep"] = "gprs.ggg.signal=10\r\n",
                ["system.sd.test"] = "SD-Karte: 3790 MB frei\r\n",
            };

            public Logger()
            {
                listener.Start();
                Task.Run(async () =>
                {
                    while (true)
                    {
                        TcpClient client = await listener.AcceptTcpClientAsync();
                        _ = Task.Run(() => Serve(client));
                    }
                });
            }

            public ConcurrentQueue<string> Lines { get; } = new ConcurrentQueue<string>();

            public byte Acknowledgement { get; set; } = 0xE5;

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            private void Serve(TcpClient client)
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    var buffer = new byte[4096];
                    string pending = string.Empty;
                    int count;
                    try
                    {
                        while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (buffer[0] == 0x10)
                            {
                                Lines.Enqueue(buffer.GetSubArray(0, count).ToHexString(false, true));
                                stream.Write(new byte[] { Acknowledgement });
                                continue;
                            }

                            pending += buffer.GetSubArray(0, count).ToText();
                            int end;
                            while ((end = pending.IndexOf("\r\n", StringComparison.Ordinal)) >= 0)
                            {
                                string line = pending.Substring(0, end);
                                pending = pending.Substring(end + 2);
                                Lines.Enqueue(line);
                                stream.Write((Answers.TryGetValue(line, out string answer) ? answer : "OK\r\n").ToBytes());
                                if (line == MLogXCommands.GprsAskSignalRepeatly)
                                {
                                    Thread.Sleep(1000);
                                    stream.Write("gprs.ggg.signal=12\r\n".ToBytes());
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }
    }
}
