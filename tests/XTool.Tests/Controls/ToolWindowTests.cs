using BRADEZA.SolviMex.Controls.WPF.Windows;
using BRADEZA.SolviMex.Controls.WPF.Windows.GpsSniffer;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Protocols.M_Bus;
using BRADEZA.SolviMex.Protocols.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using XTool.Tests.PluginSystem;
using Xunit;

namespace XTool.Tests.Controls
{
    /// <summary>
    /// The view models of 008's tool windows, run as their windows bind them. The serial devices are
    /// pseudo-terminal pairs of socat: the view model opens one end, the test talks on the other.
    /// </summary>
    [Collection("ProgramState")]
    public class ToolWindowTests
    {
        private const string W1 = "68 2A 2A 68 08 01 72 78 56 34 12 43 04 01 07 2A 00 00 00 0C 13 45 23 01 00 4C 13 00 10 01 00 42 6C 01 31 04 6D 1E 0A 0F 35 02 FD 17 00 00 D3 16";
        private const string WM0 = "1A 44 43 04 78 56 34 12 01 07 7A 2A 00 00 00 0C 13 45 23 01 00 04 6D 1E 0A 0F 35";
        private const string WM5 = "1E 44 43 04 78 56 34 12 01 07 7A 2A 00 10 05 AC B3 85 2B 88 D7 8E 51 48 8F 49 05 C9 5F 55 77";
        private const string C1 = "68 2D 2D 68 08 02 72 11 22 33 44 43 04 01 31 05 00 00 00 0D FD 3B 1A 44 43 04 78 56 34 12 01 07 7A 2A 00 00 00 0C 13 45 23 01 00 04 6D 1E 0A 0F 35 B3 16";

        /// <summary>
        /// Two linked pseudo-terminals: <see cref="Port"/> for the view model, the other end for the test.
        /// </summary>
        private sealed class SerialPair : IDisposable
        {
            private readonly string folder = Path.Combine(Path.GetTempPath(), "xtool-serial-" + Guid.NewGuid().ToString("N"));
            private readonly Process socat;
            private readonly FileStream peer;

            public SerialPair()
            {
                Directory.CreateDirectory(folder);
                socat = Process.Start("socat", $"pty,raw,echo=0,link={folder}/port pty,raw,echo=0,link={folder}/peer");
                WaitFor(() => File.Exists(Path.Combine(folder, "peer")));
                peer = new FileStream(Path.Combine(folder, "peer"), FileMode.Open, FileAccess.ReadWrite);
            }

            public string Port => Path.Combine(folder, "port");

            public void Write(string text) => Write(text.ToBytes());

            public void Write(byte[] data)
            {
                peer.Write(data);
                peer.Flush();
            }

            public string Read(int count)
            {
                byte[] data = new byte[count];
                int read = 0;
                Task reading = Task.Run(() =>
                {
                    while (read < count)
                    {
                        read += peer.Read(data, read, count - read);
                    }
                });
                Assert.True(reading.Wait(5000), "the peer received nothing");
                return data.ToText();
            }

            public void Dispose()
            {
                socat.Kill();
                socat.WaitForExit();
                peer.Dispose();
                Directory.Delete(folder, true);
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition(), "timed out");
        }

        /// <summary>
        /// The terminal sends the text with CR, shows the reply as text or as a hex row, and closes
        /// its port when the window closes. A port that is not there fails to open first.
        /// </summary>
        [Fact]
        public void TerminalSendsWithLineEndAndShowsTheReplyAsTextOrHex()
        {
            using var pair = new SerialPair();
            using var vm = new HyperTerminalVm { Portn = pair.Port + "-gone" };
            Assert.Throws<UnauthorizedAccessException>(() => vm.OpenCloseCommand.DoExecute(null));
            vm.Portn = pair.Port;
            vm.OpenCloseCommand.DoExecute(null);
            Assert.True(vm.Port.IsOpen);

            vm.Sending = "AT";
            vm.EnableCr = true;
            vm.SendBytes.DoExecute(null);
            Assert.Equal("AT\r", pair.Read(3));
            Assert.Equal(3, vm.Transmitted);

            pair.Write("OK\r\n");
            WaitFor(() => vm.Receiving == "OK\r\n");
            Assert.Equal(4, vm.Received);

            vm.ClearCommand.DoExecute(null);
            vm.ShowHex = true;
            pair.Write("OK");
            WaitFor(() => vm.Receiving.Length > 0);
            Assert.Equal("4F4B" + new string(' ', 14 * 3 + 10) + "OK\r\n", vm.Receiving);

            vm.WindowClosingCommand.DoExecute(null);
            Assert.False(vm.Port.IsOpen);

            vm.OpenCloseCommand.DoExecute(null);
            Assert.True(vm.Port.IsOpen);
            var closing = Stopwatch.StartNew();
            vm.OpenCloseCommand.DoExecute(null);
            Assert.False(vm.Port.IsOpen);
            Assert.True(closing.Elapsed < TimeSpan.FromSeconds(5), "the second close waited");
        }

        /// <summary>
        /// Telegrams from the receiver are decoded, listed once per meter and logged to the CSV file;
        /// a wired frame is skipped; the export writes the selected meter's rows.
        /// </summary>
        [Fact]
        public async Task TelegramViewLogsEachMeterAndExportsItsRows()
        {
            using var pair = new SerialPair();
            string folder = Path.Combine(Path.GetTempPath(), "xtool-wmbus-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string log = Path.Combine(folder, "WMBus_01022024.csv");
            // Made off the test's synchronization context, as on a UI thread the rows come back to it.
            var vm = await Task.Run(() => new MBusTelegramViewViewModel());
            try
            {
                vm.SelectedPort = pair.Port;
                vm.AddButtonCommand.DoExecute(null);
                Assert.Equal(115200, Assert.Single(vm.ComList).BaudRate);
                vm.FilePathText = log;
                vm.HandelConnectButtonCommand.DoExecute(null);
                Assert.Equal("Schließen", vm.ButtonText);

                pair.Write(WM0.ToByteArray());
                WaitFor(() => vm.MBusDeviceCollection.Count == 1);
                pair.Write(W1.ToByteArray());
                Thread.Sleep(1000);
                pair.Write(WM0.ToByteArray());
                WaitFor(() => File.ReadAllLines(log).Length == 3);

                string[] lines = File.ReadAllLines(log);
                Assert.Equal("Received;ReceivedDifference;IdentificationNumber;SignalStrength;ReceivedAt;", lines[0]);
                Assert.Equal($";0;12345678;0;{pair.Port};", lines[1].Substring(lines[1].IndexOf(';')));
                string[] second = lines[2].Split(';');
                Assert.Equal("12345678", second[2]);
                Assert.InRange(double.Parse(second[1]), 1, 10);
                var meter = Assert.Single(vm.MBusDeviceCollection);
                Assert.Equal("ABC", meter.Header.Manufacturer);

                vm.MBus = meter;
                vm.SelectedItemChangedCommand.DoExecute(null);
                vm.FilePathExport = log;
                vm.ExportIdommand.DoExecute(null);
                string export = Path.Combine(folder, "12345678.csv");
                WaitFor(() => File.Exists(export) && File.ReadAllLines(export).Length == 2);
                Assert.Equal(lines.Skip(1), File.ReadAllLines(export));
            }
            finally
            {
                vm.WindowClosingCommand.DoExecute(null);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The start point comes from the GPS receiver; a wireless telegram gets the position of the
        /// next NMEA sentence, with distance and bearing from the start.
        /// </summary>
        [Fact]
        public async Task GpsSurveyGivesEachTelegramThePositionDistanceAndBearing()
        {
            using var gps = new SerialPair();
            using var wmbus = new SerialPair();
            var vm = await Task.Run(() => new GpsSnifferViewModel());
            vm.GpsPort = gps.Port;
            vm.WmbusPort = wmbus.Port;
            vm.GpsConnectButtonCommand.DoExecute(null);
            gps.Write("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n");
            WaitFor(() => vm.Longit != 0);
            vm.SetStartPositionCommand.DoExecute(null);
            Assert.Equal("48.117300, 11.516667", vm.StartPosition);

            vm.WmbusConnectButtonCommand.DoExecute(null);
            wmbus.Write(WM0.ToByteArray());
            // The telegram waits for the next sentence that the receiver sends.
            for (int i = 0; i < 20 && vm.MBusDeviceCollection.Count == 0; i++)
            {
                gps.Write("$GPGGA,123520,5231.200,N,01324.300,E,1,08,0.9,545.4,M,46.9,M,,*4F\r\n");
                Thread.Sleep(700);
            }

            var row = Assert.Single(vm.MBusDeviceCollection);
            Assert.Equal("12345678", row.Id);
            Assert.Equal("52.520000, 13.405000", row.Coordinates.ToString());
            Assert.Equal(507.537, double.Parse(row.Distance), 3);
            Assert.Equal(14.593, double.Parse(row.Angle), 3);
            vm.GpsConnectButtonCommand.DoExecute(null);

            // With the GPS port closed, a telegram still gets a row, at the last position.
            wmbus.Write(WM0.ToByteArray());
            WaitFor(() => vm.MBusDeviceCollection.Count == 2);
            Assert.Equal("52.520000, 13.405000", vm.MBusDeviceCollection[1].Coordinates.ToString());
            vm.WmbusConnectButtonCommand.DoExecute(null);
        }

        /// <summary>
        /// The plug-in list shows the DLLs of the plugins folder with their versions, and toggles
        /// Usable of the DLL and of its plug-in.
        /// </summary>
        [Fact]
        public void PluginListShowsTheDllsAndTogglesUsable()
        {
            string plugins = Path.Combine(AppContext.BaseDirectory, "plugins");
            Directory.CreateDirectory(plugins);
            File.Copy(typeof(DemoPlugin).Assembly.Location, Path.Combine(plugins, "Demo.dll"), true);
            try
            {
                var vm = new DllInformationVm();
                var dll = Assert.Single(vm.Dlls);
                Assert.Equal("XTool.Tests", dll.ProductName);
                Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(DemoPlugin).Assembly.Location).ProductVersion, dll.Version);
                var plugin = Assert.Single(vm.PluginMetaDataCollection).Value;
                Assert.False(dll.Usable);

                vm.Dll = dll;
                vm.Test.DoExecute(null);
                Assert.True(dll.Usable);
                Assert.True(plugin.Usable);
            }
            finally
            {
                Directory.Delete(plugins, true);
            }
        }

        /// <summary>
        /// As far as it runs without WPF: the editor loads the first valid telegram of a file as
        /// hex, takes a typed key, interprets with it and shows the meter's header through its model.
        /// </summary>
        [Fact]
        public void DescriptionEditorLoadsAKeyedTelegramAndShowsTheMeter()
        {
            byte[] file = WM5.ToByteArray();
            var loader = (MBusInterpreter)new ProtocolInterpreterFactory().GetInterpreter(file);
            string dataView = loader.DeliverFirstValidTelegram(file).RawData.ToHexString(humanReadable: true);
            Assert.Equal(WM5, dataView);

            string entered = "00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F";
            Assert.True(WirelessKeyManager.ValidateKey(entered));
            Assert.False(WirelessKeyManager.ValidateKey("00 01"));

            IInterpreter interpreter = new ProtocolInterpreterFactory().GetInterpreter(dataView.ToByteArray());
            ((MBusInterpreter)interpreter).WirelessSettings = WirelessSettings.InterpreteWMBus | WirelessSettings.AddMBusContainer;
            ((MBusInterpreter)interpreter).SetInformation(new[] { entered.Remove(new[] { ' ' }) });
            var telegram = (MBusTelegramObject)interpreter.InterpreteData(interpreter.GetTelegramData(dataView.ToByteArray())[0]);
            Assert.Equal(TelegramState.Valid, telegram.State);

            var model = new MBusModel { ManuBytes = telegram.Header.ManufacturerBytes, MediumByte = telegram.Header.MediumByte, Gen = 1 };
            Assert.Equal("ABC (4304)", model.Manufacturer);
            Assert.Equal("7 - Wasser", model.Medium);
            Assert.Equal("1 (01)", model.Generation);

            // AddToView (WPF window, not run here) fills the model from the wireless header; a description
            // built from it as CreateTelegram builds it hashes as the meter's telegram.
            var header = Assert.IsType<WirelessMBusHeaderObject>(telegram.Header);
            var description = new MBusTelegramObject { TelegramHashVersion = 1 };
            description.Header.ManufacturerBytes = header.ManufacturerBytes;
            description.Header.MediumByte = telegram.Header.MediumByte;
            ((MBusVariableDataHeaderObject)description.Header).GenerationByte = header.GenerationByte;
            description.DataObjects.AddRange(telegram.DataObjects);
            Assert.Equal(telegram.ComputeHash(), description.ComputeHash());
        }

        /// <summary>
        /// As far as it runs without WPF (the view model shows message boxes): a file is read the way
        /// the protocol view reads it, its wireless container shown, then interpreted and removed again in
        /// place, and the export text holds the printout of each telegram.
        /// </summary>
        [Fact]
        public void ProtocolViewShowsAContainerAndInterpretsItInPlace()
        {
            byte[] file = C1.ToByteArray();
            var interpreter = (MBusInterpreter)new ProtocolInterpreterFactory().GetInterpreter(file);
            interpreter.WirelessSettings = WirelessSettings.None.AddFlag(WirelessSettings.AddMBusContainer);
            var telegram = (MBusTelegramObject)interpreter.InterpreteData(interpreter.GetTelegramData(file).Single(), false, false);
            Assert.Single(telegram.DataObjects);

            telegram.AddWirelessContainer();
            Assert.Equal(3, telegram.DataObjects.Count);
            Assert.Equal(12345L, telegram.DataObjects[1].MbusValue);
            Assert.Contains("44332211", telegram.OutputFormated());

            telegram.RemoveWirelessContainer();
            Assert.Single(telegram.DataObjects);
        }

        /// <summary>
        /// The protocol view's choice of a file in its list shows that file's telegrams and raw data, also where
        /// another file's name ends in its name. The view model is set up with its files read as ReadFile reads
        /// them (ReadFile, which its constructor runs, needs WPF).
        /// </summary>
        [Fact]
        public void ProtocolViewShowsTheChosenFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "xtool-protocol-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var files = new List<string> { Path.Combine(folder, "11.dat"), Path.Combine(folder, "1.dat") };
            File.WriteAllBytes(files[0], W1.ToByteArray());
            File.WriteAllBytes(files[1], C1.ToByteArray());
            var read = files.ToDictionary(x => x, x => new List<ITelegram> { new MBusInterpreter().InterpreteData(File.ReadAllBytes(x), false, false) });
            Type type = typeof(GpsSnifferViewModel).Assembly.GetType("BRADEZA.SolviMex.Controls.WPF.Windows.ProtocolViewViewModel");
            object view = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("files", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, files);
            type.GetProperty("ReadedTelegrams", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, read);
            type.GetProperty("Telegrams").SetValue(view, new ObservableCollection<ITelegram>());

            type.GetProperty("SelectedFile").SetValue(view, "1.dat");

            Assert.Same(read[files[1]][0], Assert.Single((ObservableCollection<ITelegram>)type.GetProperty("Telegrams").GetValue(view)));
            Assert.Equal(C1, type.GetProperty("SelectedRaw").GetValue(view));

            // Interpreting the shown container while another file is chosen changes this file's telegram too.
            type.GetField("showWirelessContainer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, true);
            type.GetProperty("SelectedFile").SetValue(view, "11.dat");
            type.GetProperty("InterpretWirelessContainer").SetValue(view, true);
            Assert.Equal(3, ((MBusTelegramObject)read[files[1]][0]).DataObjects.Count);
            Directory.Delete(folder, true);
        }
    }
}
