using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;
using Ml4c;
using Ml4c.Properties;
using Ml4c.ViewModel;
using Npgsql;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace XTool.Tests.Ml4c
{
    /// <summary>
    /// The logger set-up plug-in (002) as its view drives its view model. The plug-in class, the console and the
    /// paths that show a message box need WPF or a serial port and are not run here; the plug-in stays behind its
    /// gate (nothing here sets <c>Usable</c> or the production flag).
    /// </summary>
    [Collection("ProgramState")]
    public class Ml4cTests
    {
        /// <summary>
        /// Settings files written by the view model end lines with Environment.NewLine, while the
        /// device files below are written with "\n", so both kinds of ending appear in the
        /// expectations.
        /// </summary>
        private static readonly string nl = Environment.NewLine;

        /// <summary>
        /// Projects the to-do list to its descriptions in list order, so each Assert.Equal checks
        /// both which items there are and their sequence.
        /// </summary>
        private static string[] Items(MainViewModel vm)
        {
            return vm.ToolPara.ToDoTasks.Select(x => x.ConfigurationDescription).ToArray();
        }

        [Fact]
        public void CheckedTasksAndTheDeviceGiveTheItemsOfExactlyThoseTasksInOrder()
        {
            var vm = new MainViewModel();

            // Two flags give four items: the LED test contributes three and the date one, and the
            // LED items come first because the list follows the command's own task sequence, not
            // the order the flags are written in.
            vm.ExeTask = ExecutionTask.SetDate | ExecutionTask.TestLed;
            vm.CheckedCommand.DoExecute(null);
            Assert.Equal(new[] { "LEDs ausschalten", "LEDs anschalten", "LEDs werden auf Normalbetrieb zurückgesetzt", "Einstellen des aktuellen Datums" }, Items(vm));

            vm.ExeTask = ExecutionTask.SetDate | ExecutionTask.SetFTP;
            // The second run has no LED items, which shows CheckedCommand replaces the list rather
            // than appending to it.
            vm.CheckedCommand.DoExecute(null);
            Assert.Equal(new[] { "Einstellen des aktuellen Datums", "Lese Verschlüsselungsparameter vom Gerät", "Erstelle FTP-Einstellungen für den Cloud-FTP",
                "Erstelle Datenbankeintrag auf dem Gerät", "Erstelle Zugang auf den Cloud FTP-Server" }, Items(vm));

            // Another device selects all tasks again, with new passwords; the MLogPro gets no cloud FTP.
            string rootPassword = vm.DeviceCon.NewRootPw;
            // Changing the device resets ExeTask to All and rebuilds the list, giving 19 items for
            // this device.
            vm.SelectedDevice = Device.MLogPro;
            vm.ChangeDeviceCommand.DoExecute(null);
            Assert.Equal(ExecutionTask.All, vm.ExeTask);
            Assert.Equal(19, vm.ToolPara.ToDoTasks.Count);
            Assert.DoesNotContain("Erstelle Datenbankeintrag auf dem Gerät", Items(vm));
            Assert.Equal(new[] { "Erstelle Passwort für root", "Erstelle Passwort für FTP-Server (Benutzer: pritetixc)", "Erstelle Passwort für die Geräteverschlüsselung" },
                Items(vm).TakeLast(3));
            // The root password was captured before the device change, so this proves a new one is
            // generated, here 12 characters long.
            Assert.NotEqual(rootPassword, vm.DeviceCon.NewRootPw);
            Assert.Equal(12, vm.DeviceCon.NewRootPw.Length);
        }

        [Fact]
        public void EthernetFileHoldsTheStaticAddressOrDhcp()
        {
            var vm = new MainViewModel();
            vm.Ethernet.UseDhcp = false;
            vm.Ethernet.Address = "192.168.1.10";
            vm.Ethernet.Subnet = "255.255.255.0";
            vm.Ethernet.Gateway = "192.168.1.1";
            vm.Ethernet.Dns1 = "8.8.8.8";
            // Returns the path of the file it wrote; the test reads that path back and deletes it
            // at the end.
            string file = vm.Ethernet.CreateSettingFile();
            // No line for the empty second DNS server: an empty "DNS=" would clear the first.
            Assert.Equal(nl + "[Match]" + nl + "Name=eth0" + nl + nl + "[Network]" + nl + "DHCP=no" + nl + "Address=192.168.1.10/24" + nl +
                "Gateway=192.168.1.1" + nl + "DNS=8.8.8.8" + nl, File.ReadAllText(file));

            // DHCP replaces the settings by empty ones, which the view is told of.
            string changed = null;
            // Keeps only the most recent property name raised, so the assertion sees the last
            // notification from the command.
            vm.PropertyChanged += (sender, e) => changed = e.PropertyName;
            vm.Ethernet.UseDhcp = true;
            // After the command the same path holds the DHCP variant, with empty address and
            // gateway lines and no DNS line.
            vm.DhcpCommandChanged.DoExecute(null);
            Assert.Equal(nameof(vm.Ethernet), changed);
            Assert.Equal(string.Empty, vm.Ethernet.Address);
            Assert.Equal(nl + "[Match]" + nl + "Name=eth0" + nl + nl + "[Network]" + nl + "DHCP=yes" + nl + "Address=" + nl +
                "Gateway=" + nl, File.ReadAllText(file));
            File.Delete(file);
        }

        /// <summary>
        /// The run's SSH, M-Bus (TCP 1234) and PostgreSQL (5432) items against peers on 127.0.0.1: sshd runs in a
        /// mount namespace of its own, where the device's folders and /etc/hostname are folders of the test.
        /// </summary>
        [Fact]
        public async Task ProductionRunPublishedOnFunctionEventRunsAgainstTheDevicePeers()
        {
            // A fresh folder and user per run: the user name is "xt" plus 10 hex characters, 12 in
            // all, and the password is 32 hex characters.
            string folder = Path.Combine(Path.GetTempPath(), "xtool-ml4c-" + Guid.NewGuid().ToString("N"));
            string user = "xt" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string password = Guid.NewGuid().ToString("N");
            string device = Path.Combine(folder, "device");
            // The mode file starts at "0\n"; the M-Bus peer reads "1\n" while the run holds it,
            // and the run must leave it at "0\n" again.
            string pwMode = Path.Combine(device, "usr", "mbus", "pwmode", "eth", "enabled");
            // 24 key bytes (7, 14, up to 168) and 8 IV bytes (3, 6, up to 24), the TripleDES key
            // and IV sizes; they are stored as hex text and used later to decrypt the password the
            // run writes.
            byte[] key = Enumerable.Range(1, 24).Select(x => (byte)(x * 7)).ToArray();
            byte[] iv = Enumerable.Range(1, 8).Select(x => (byte)(x * 3)).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(pwMode));
            Directory.CreateDirectory(Path.Combine(device, "media", "config"));
            Directory.CreateDirectory(Path.Combine(device, "home", "root", ".3DES"));
            File.WriteAllText(pwMode, "0\n");
            // Three lines; after the run the second must hold the serial number and the third the
            // current year.
            File.WriteAllText(Path.Combine(device, "usr", "systeminfo"), "MLogPro\n0\n2000\n");
            File.WriteAllText(Path.Combine(device, "hostname"), "MLogPro\n");
            File.WriteAllText(Path.Combine(device, "home", "root", ".3DES", "key.bin"), key.ToHexString() + "\n");
            File.WriteAllText(Path.Combine(device, "home", "root", ".3DES", "iv.bin"), iv.ToHexString() + "\n");
            // sshd refuses to start without its privilege separation directory.
            Directory.CreateDirectory("/run/sshd");
            // The host key gets an empty passphrase, so sshd can load it unattended.
            LocalPeer.Run("ssh-keygen", null, true, "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(folder, "hostkey"));
            // sshd listens only on loopback port 22, allows password logins and admits only the
            // test user.
            File.WriteAllText(Path.Combine(folder, "sshd_config"),
                "ListenAddress 127.0.0.1\nPort 22\nHostKey " + Path.Combine(folder, "hostkey") + "\nPidFile " + Path.Combine(folder, "sshd.pid") +
                "\nUsePAM no\nPasswordAuthentication yes\nAllowUsers " + user + "\n");
            // The bind mounts exist only inside the private mount namespace; exec makes sshd
            // replace the shell, running in the foreground (-D) and logging to stderr (-e).
            string mounts = $"mount --bind {device}/usr /usr/local && mount --bind {device}/media /media && mount --bind {device}/home /home && " +
                $"mount --bind {device}/hostname /etc/hostname && exec /usr/sbin/sshd -D -e -f {folder}/sshd_config";
            string pgData = Path.Combine(folder, "pg");
            // Takes the version directory that sorts last and appends bin/ for initdb and
            // postgres.
            string pgBin = Directory.GetDirectories("/usr/lib/postgresql").Max() + "/bin/";
            Directory.CreateDirectory(pgData);
            LocalPeer.Run("chown", null, true, "postgres", pgData);
            // Trust authentication lets the test and the run connect as postgres without a
            // password.
            LocalPeer.Run("runuser", null, true, "-u", "postgres", "--", pgBin + "initdb", "-D", pgData, "-U", "postgres", "--auth=trust", "--no-instructions");
            LocalPeer.Run("useradd", null, true, "-m", "-d", Path.Combine(folder, "user"), "-s", "/bin/sh", user);
            // The M-Bus peer's port; it starts listening only just before the run that needs it.
            var listener = new TcpListener(IPAddress.Loopback, 1234);
            var functionEvent = EventAggregatorHelper.Current.GetEvent<FunctionEvent>();
            WorkerContext published = null;
            var worker = new QueueWorker();
            // The plug-in's CallBack names WPF's CustomMessageBox, which doesn't load here; the worker would fail the
            // context for it, so the runs go without it.
            var token = functionEvent.Subscribe(c => { published = (WorkerContext)c; published.CallBack = null; worker.Enqueue(c); });
            try
            {
                // chpasswd reads "user:password" lines from standard input.
                LocalPeer.Run("chpasswd", user + ":" + password + "\n", true);
                // Over SSH the run acts as the test user, who must own the device folders to write
                // into them.
                LocalPeer.Run("chown", null, true, "-R", user, device);
                using (new LocalPeer(22, "unshare", "--mount", "--propagation", "private", "/bin/sh", "-c", mounts))
                using (new LocalPeer(5432, "runuser", "-u", "postgres", "--", pgBin + "postgres", "-D", pgData, "-k", pgData, "-c", "listen_addresses=127.0.0.1", "-c", "log_min_messages=warning", "-p", "5432"))
                {
                    // Pooling=false makes Dispose really close the connection rather than keep it
                    // idle in a pool.
                    using (var db = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Database=postgres;Pooling=false"))
                    {
                        db.Open();
                        new NpgsqlCommand("CREATE DATABASE pritetixc_db", db).ExecuteNonQuery();
                        db.ChangeDatabase("pritetixc_db");
                        // The columns match those the run fills and the reader below selects.
                        new NpgsqlCommand("CREATE TABLE ftp_upload_server_settings (enabled integer, host text, timeout integer, port integer, username text, " +
                            "password text, upload_interval integer, upload_startdate bigint, retries integer, remote_path text, last_upload_date bigint)", db).ExecuteNonQuery();
                    }

                    // The device is this machine, reached as the settings say.
                    var vm = new MainViewModel();
                    vm.DeviceCon.Address = "127.0.0.1";
                    vm.DeviceCon.RootPw = password;
                    // The SSH user comes from the stored settings, which the finally block resets.
                    ML4CSettings.Default.User = user;
                    vm.DevicePara.SerialAutoSet = true;
                    vm.Ethernet.UseDhcp = false;
                    vm.Ethernet.Address = "192.168.1.10";
                    vm.Ethernet.Subnet = "255.255.255.0";
                    // Read after SerialAutoSet is enabled; the expected systeminfo file and FTP
                    // user name are built from it.
                    string serial = vm.DevicePara.SerialNumber;

                    // MLogPro: M-Bus over Ethernet in password mode, firmware, system information, network file.
                    listener.Start();
                    // Accepts one client, reads exactly 5 bytes, samples the mode file while the
                    // run still holds password mode, then answers with one byte; returning both
                    // lets the checks come after the run.
                    Task<(byte[], string)> mbus = Task.Run(() =>
                    {
                        using TcpClient peer = listener.AcceptTcpClient();
                        byte[] frame = new byte[5];
                        peer.GetStream().ReadExactly(frame);
                        string mode = File.ReadAllText(pwMode);
                        peer.GetStream().WriteByte(0xE5);
                        return (frame, mode);
                    });
                    vm.SelectedDevice = Device.MLogPro;
                    vm.ChangeDeviceCommand.DoExecute(null);
                    // Four flags expand to nine worker commands, each of which must succeed.
                    WorkerContext run = Run(vm, ExecutionTask.TestEthernetPwMode | ExecutionTask.GetInstalledFirmware | ExecutionTask.SetSysInfo | ExecutionTask.SetEthernet, ref published);

                    Assert.Equal(ExecutionState.Finished, run.ExexutionState);
                    Assert.Equal(9, run.WorkerCommands.Count);
                    Assert.All(run.WorkerCommands, x => Assert.Equal(ExecutionState.Successfull, x.State));
                    (byte[] frame, string mode) = await mbus.WaitAsync(TimeSpan.FromSeconds(5));
                    Assert.Equal(new byte[] { 0x10, 0x40, 0xFE, 0x3E, 0x16 }, frame);
                    Assert.Equal("1\n", mode);
                    Assert.Equal("0\n", File.ReadAllText(pwMode));
                    Assert.Equal($"MLogPro\n{serial}\n{DateTime.Now.Year}\n", File.ReadAllText(Path.Combine(device, "usr", "systeminfo")));
                    // Only the start is compared, since gateway and DNS were not set for this run.
                    Assert.StartsWith(nl + "[Match]" + nl + "Name=eth0" + nl + nl + "[Network]" + nl + "DHCP=no" + nl + "Address=192.168.1.10/24" + nl,
                        File.ReadAllText(Path.Combine(device, "media", "config", "network.cfg")));

                    // MLog4Cloud: the device's FTP upload row, its password encrypted with the device's key; the cloud
                    // server's account can't be made without its configuration, so the run stops there.
                    vm.SelectedDevice = Device.MLog4Cloud;
                    vm.ChangeDeviceCommand.DoExecute(null);
                    // SetFTP yields four commands: three succeed and the fourth fails, which
                    // aborts the context.
                    run = Run(vm, ExecutionTask.SetFTP, ref published);

                    Assert.Equal(ExecutionState.Aborted, run.ExexutionState);
                    Assert.Equal(new[] { ExecutionState.Successfull, ExecutionState.Successfull, ExecutionState.Successfull, ExecutionState.Failed },
                        run.WorkerCommands.Select(x => x.State));
                    using (var db = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Database=pritetixc_db;Pooling=false"))
                    using (var crypt = new TripleDESCryptoService())
                    {
                        db.Open();
                        using var reader = new NpgsqlCommand("SELECT host, port, username, password, upload_startdate FROM ftp_upload_server_settings", db).ExecuteReader();
                        Assert.True(reader.Read());
                        // The same bytes that were stored on the device, so decoding must give
                        // back the generated plain password.
                        crypt.SetDefaultKey(key);
                        crypt.SetDefaultIv(iv);
                        // The FTP user name is "C" followed by the serial number.
                        Assert.Equal(("ftp.pritetix.example", 21, "C" + serial), (reader.GetString(0), reader.GetInt32(1), reader.GetString(2)));
                        Assert.Equal(vm.DevicePara.CloudFtpPw, crypt.DecodeString(reader.GetString(3)));
                        // The start date is a Unix timestamp from the last 60 seconds.
                        Assert.InRange(reader.GetInt64(4), DateTime.UtcNow.ToUnixTimestamp() - 60, DateTime.UtcNow.ToUnixTimestamp());
                        // Exactly one settings row may exist.
                        Assert.False(reader.Read());
                    }
                    Assert.Equal(8, vm.DevicePara.CloudFtpPw.Length);

                    // The next view still reaches the device at its stored address.
                    Assert.Equal("127.0.0.1", new MainViewModel().DeviceCon.Address);
                }
            }
            finally
            {
                functionEvent.Unsubscribe(token);
                listener.Stop();
                // Resets the shared settings so later tests start from defaults; userdel -r also
                // removes the user's home below the folder.
                ML4CSettings.Default.Reset();
                LocalPeer.Run("userdel", null, false, "-r", user);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Checks the tasks as the view does, starts the run and waits until the worker ended it. Its CallBack is not
        /// awaited: it holds a message box, which needs WPF.
        /// </summary>
        private static WorkerContext Run(MainViewModel vm, ExecutionTask tasks, ref WorkerContext published)
        {
            // Cleared first so a context from an earlier run can't be returned if nothing is
            // published.
            published = null;
            vm.ExeTask = tasks;
            vm.CheckedCommand.DoExecute(null);
            vm.SendNewParamizationCommand.DoExecute(null);
            WorkerContext run = published;
            // Waits up to 90 seconds for a state other than Queued or Running; SpinUntil returns
            // false on timeout, which fails the assertion.
            Assert.True(SpinWait.SpinUntil(() => run.ExexutionState != ExecutionState.Queued && run.ExexutionState != ExecutionState.Running, TimeSpan.FromSeconds(90)));
            return run;
        }

        /// <summary>
        /// The IP query on the console: unanswered, it leaves the console open and hands it back to the watch. The
        /// console is a TCP link to the test (a serial port would be a pseudo-terminal here, which takes no DTR); an
        /// answer goes to the query's CallBackSending, which shows a message box and needs WPF, so none is sent.
        /// </summary>
        [Fact]
        public void IpQueryLeavesTheConsoleOpenAndBackWithTheWatch()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint for the
            // connection.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var functionEvent = EventAggregatorHelper.Current.GetEvent<FunctionEvent>();
            var finished = new ManualResetEventSlim();
            var worker = new QueueWorker();
            // The added FinishedCallBack signals the event once the worker ends the context, so
            // the test can wait for it.
            var token = functionEvent.Subscribe(c => { c.FinishedCallBack.Add(s => finished.Set()); worker.Enqueue(c); });
            var vm = new MainViewModel();
            var console = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port) { IsTunnled = true };
            // Replaces the private field conn so the view model uses this TCP connection; the
            // field name must match the class's own.
            typeof(MainViewModel).GetField("conn", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, console);
            try
            {
                vm.DeviceCon.RootPw = "geheim";
                // Opening the console makes the connection, so the test accepts the client only
                // afterwards.
                vm.OpenConsoleCommand.DoExecute(null);
                using TcpClient peer = listener.AcceptTcpClient();

                vm.CallIPCommand.DoExecute(null);

                Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
                // A leading newline, then user, password and script path, each ended by a newline.
                string query = "\nroot\ngeheim\n/usr/local/getipaddress.sh\n";
                byte[] received = new byte[query.Length];
                // Blocks until all bytes of the query have arrived.
                peer.GetStream().ReadExactly(received);
                Assert.Equal(query, received.ToText());
                // The console must still be connected and tunnelled after the query.
                Assert.True(vm.IsConnected);
                Assert.True(console.IsTunnled);
            }
            finally
            {
                functionEvent.Unsubscribe(token);
                // The connection is disposed here because the view model keeps the console open.
                console.Dispose();
                listener.Stop();
                ML4CSettings.Default.Reset();
            }
        }

        [Fact]
        public void RetrieveSettingShowsTheStoredDatabaseSettings()
        {
            var vm = new MainViewModel();
            // A shared singleton; the value stored before the change is what the reload must bring
            // back.
            var settings = DatabaseAbstraction.Instance;
            string stored = settings.ServerAddress;
            string shown = null;
            // ??= records only the first address seen after each reset of shown, so it holds the
            // value at the first notification.
            settings.PropertyChanged += (sender, e) => shown ??= settings.ServerAddress;
            // Setting a property marks unsaved changes.
            settings.ServerAddress = "nicht gespeichert";
            Assert.True(settings.HasChangings);
            // Discards the notification from the setter so only the reload's notifications count.
            shown = null;

            // The reload's first notification must already carry the stored address, and
            // afterwards no unsaved changes remain.
            vm.RetrieveSetting.DoExecute(null);

            Assert.Equal(stored, shown);
            Assert.False(settings.HasChangings);
        }
    }
}
