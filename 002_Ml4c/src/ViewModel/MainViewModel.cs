using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Devices.AccessInterfaces;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.Serialisation.Ini;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.CommandBuilder;
using Ml4c.Model;
using Ml4c.Properties;
using Npgsql;
using BRADEZA.SolviMex.Core.QueueHandling;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using BRADEZA.SolviMex.Core.Devices.InterfaceModel;

namespace Ml4c.ViewModel
{
    /// <summary>
    /// The main view model.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Consts

        /// <summary>
        /// The OS start.
        /// </summary>
        private const string bootStart = "phyCORE AM335x";
        /// <summary>
        /// The started OS
        /// </summary>
        private const string booted = "Yogurt (Phytec AM335x-PD17.2.0)";
        /// <summary>
        /// Pieces of the booted banner. Conn_DataAvailableHandler treats a match of any one of them
        /// as the end of booting, because each handler call sees only the bytes of a single read,
        /// and the whole banner can be split between reads.
        /// </summary>
        private const string booted1 = "Yogurt (";
        private const string booted2 = "AM335x-PD17.2.0)";
        private const string booted3 = "(Phytec AM335x";
        /// <summary>
        /// The start of the Installation
        /// </summary>
        private const string instStart = "****Start Installation!!!****";
        /// <summary>
        /// the Finish of the installation
        /// </summary>
        private const string instFinish = "****Installation complete!!!****";
        /// <summary>
        /// N/a Ip-Adress
        /// </summary>
        private const string na = "n/a";

        #endregion


        #region Func
        /// <summary>
        /// The synchronizer.
        /// </summary>
        private AutoResetEvent synchronizer;
        /// <summary>
        /// Set only by EthernetConnection_DataAvailableHandler when an M-Bus ACK arrives over TCP.
        /// It is kept separate from synchronizer, so console callbacks cannot release the wait of
        /// the Ethernet M-Bus test.
        /// </summary>
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// The exe task.
        /// </summary>
        private ExecutionTask exeTask;

        /// <summary>
        /// Reused by the FTP database item. It is reset before each Fill, and its first table
        /// becomes postgressDataTable, whose row count decides between update and insert.
        /// </summary>
        DataSet postgresDataSet = new DataSet();
        DataTable postgressDataTable = new DataTable();
        /// <summary>
        /// The linux new line.
        /// </summary>
        private const string linuxNewLine = "\n";

        /// <summary>
        /// The send new paramization command.
        /// </summary>
        private Command sendNewParamizationCommand;

        /// <summary>
        /// The selected device.
        /// </summary>
        private Device selectedDevice;

        /// <summary>
        /// The get com port command.
        /// </summary>
        private Command getComPortCommand;

        /// <summary>
        /// Cached command returned by SerialAutoChecked; it is built on first read.
        /// </summary>
        private Command serialAutoChecked;

        /// <summary>
        /// Console connection shared by all console items and both console handlers. It stays null
        /// until OpenConsoleCommand builds it with ReturnCon, and that command also opens or closes
        /// it.
        /// </summary>
        private IConnection conn;
        /// <summary>
        /// Cached command returned by CheckedCommand; it is built on first read and reused
        /// afterwards.
        /// </summary>
        private Command mouseEntryCommand;
        /// <summary>
        /// SSH session shared by the items of TestPWModeEthernet. The first item connects it, the
        /// middle items run commands on it and the last disconnects and disposes it, so those items
        /// depend on running in that order.
        /// </summary>
        private SshClient client;
        /// <summary>
        /// TCP link to the device's M-Bus port on 1234. It is created, used and disposed again on
        /// each attempt of the Ethernet M-Bus test.
        /// </summary>
        private EthernetConnection ethernetConnection;
        /// <summary>
        /// Serial port of the level converter test. It is opened in the Execute of TestMBusTask and
        /// closed only in that item's Callback, so it stays open between the two calls.
        /// </summary>
        private System.IO.Ports.SerialPort mbus;
        private Command sendCommand;
        /// <summary>
        /// Backing value of IsParamiziable. The console handler sets it false when booting or
        /// installation starts and true when a booted fragment appears.
        /// </summary>
        private bool isParamiziable;
        /// <summary>
        /// Shown and traced each time a booted fragment is seen on the console.
        /// </summary>
        private const string userCanWork = "Sie können jetzt mit dem Gerät arbeiten.\nFragen Sie im 1. Schritt die IP-Adresse ab.";
        private const string changeSDCard = "Bitte SD-Karte wechseln und Gerät neustarten";
        private const string errorOnFlash = "Bei der Installation ist ein Fehler aufgetreten.";
        /// <summary>
        /// Set when a console chunk contains error or warning, and cleared by a booted fragment. It
        /// decides which message follows the installation-finished text.
        /// </summary>
        private bool hasError;
        #endregion
        #region Ctor

        /// <summary>
        /// The order of the steps matters. Fill needs ToolPara's port list, and CheckedTask reads
        /// DeviceCon, DevicePara, SelectedDevice and ExeTask while it builds items. conn is still
        /// null at this point, so the console items built here carry a null Connection until
        /// OpenConsoleCommand rebuilds the list.
        /// </summary>
        public MainViewModel()
        {
            this.synchronizer = new AutoResetEvent(false);
            this.DeviceCon = new DeviceConnection();
            this.ToolPara = new ToolParameter();
            this.DevicePara = new DeviceParameter();
            this.Ethernet = new EthernetSettings();
            this.Fill();
            this.ExeTask = ExecutionTask.All;
            // Raises the proposed serial number to a yearly floor of (year − 2000) × 1,000,000
            // when the stored next serial is below it. For year 2000 + 26 the floor is 26000000,
            // so a NextSerial of 25000123 gives SerialNumber "26000000". NextSerial itself is left
            // unchanged here.
            if (((DateTime.Now.Year - 2000) * 1000000) > ML4CSettings.Default.NextSerial)
            {
                this.DevicePara.SerialNumber = ((DateTime.Now.Year-2000) * 1000000).ToString();
            }

            isParamiziable = false;
            this.SelectedDevice = Device.MLog4Cloud;
            this.CheckedTask(this.ExeTask);
            this.TestResult = null;
        }

        #endregion

        #region Props

        /// <summary>
        /// Gets or sets the selected device.
        /// </summary>
        /// <value>The selected device.</value>
        public Device SelectedDevice
        {
            get
            {
                return this.selectedDevice;
            }

            set
            {
                // Only raises a notification; the task list is not rebuilt. The decision to add
                // SetFTP items therefore follows the device that was selected at the last
                // CheckedTask call.
                this.selectedDevice = value;
                this.NotifyPropertyChanged("SelectedDevice");
            }
        }

        /// <summary>
        /// Gets the get com port command.
        /// </summary>
        /// <value>The get com port command.</value>
        public Command GetComPortCommand
        {
            get
            {
                // Built once and cached. Each run rescans the ports and then restores the last
                // used console and M-Bus ports from the settings.
                if (this.getComPortCommand == null)
                {
                    this.getComPortCommand = new Command(this.OnDropDown, true);
                }

                return this.getComPortCommand;
            }
        }

        /// <summary>
        /// Gets the change device command.
        /// </summary>
        /// <value>The change device command.</value>
        public Command ChangeDeviceCommand
        {
            get
            {
                // Returns a new Command on every read. Running it resets the selection to every
                // task and rebuilds the queue from an emptied list.
                return new Command(param =>
                {
                    this.ToolPara.ToDoTasks.Clear();
                    this.CheckedTask(this.ExeTask = ExecutionTask.All);
                }, true);
            }
        }

        /// <summary>
        /// Gets the manual auto checked.
        /// </summary>
        /// <value>The manual auto checked.</value>
        public Command SerialAutoChecked
        {
            get
            {
                if (this.serialAutoChecked == null)
                {
                    this.serialAutoChecked = new Command(() =>
                    {
                        // Fills the serial number only when auto mode is on and the field is
                        // empty. Every other case clears the field, including auto mode on with a
                        // number already present.
                        if (this.DevicePara.SerialAutoSet && string.IsNullOrEmpty(this.DevicePara.SerialNumber))
                        {
                            // Shows the stored next value. That value is advanced only after a
                            // successful run that includes SetSysInfo, in the callback of
                            // SendNewParamizationCommand.
                            this.DevicePara.SerialNumber = ML4CSettings.Default.NextSerial.ToString();
                        }
                        else
                        {
                            this.DevicePara.SerialNumber = string.Empty;
                        }
                    }, true);
                }

                return this.serialAutoChecked;
            }
        }

        /// <summary>
        /// Called when [drop down].
        /// </summary>
        private void OnDropDown()
        {
            // Rescans the ports, then selects the console and M-Bus ports saved in the settings,
            // whether or not those ports are still listed.
            this.Fill();
            this.DeviceCon.ConsoleCom = ML4CSettings.Default.LastConsoleCom;
            this.DeviceCon.MBusCom = ML4CSettings.Default.LastMBusCom;
        }

        /// <summary>
        /// Fills this instance.
        /// </summary>
        private void Fill()
        {
            // Port names come from the OS at call time and are merged into ComportList through
            // AddNonContainingRange.
            var r = System.IO.Ports.SerialPort.GetPortNames();
            this.ToolPara.ComportList.AddNonContainingRange(r, true);
        }

        /// <summary>
        /// Sets the trace.
        /// </summary>
        /// <param name="s">The s.</param>
        private void SetTrace(string s)
        {
            // Every trace line goes into ToolPara.ErrorMessages followed by a platform newline.
            // Console chunks, IP replies and status messages all end up here.
            ToolPara.ErrorMessages.Append(s + Environment.NewLine);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get
            {
                // True only while a console connection exists and is open. IsParamiziable includes
                // this value in its result.
                return this.conn != null && this.conn.IsOpen;
            }
        }

        /// <summary>
        /// Gets the checked command.
        /// </summary>
        /// <value>The checked command.</value>
        public Command CheckedCommand
        {
            get
            {
                if (this.mouseEntryCommand == null)
                {
                    // Rebuilds the queue from the current exeTask after a task box changes.
                    this.mouseEntryCommand = new Command(param =>
                    {
                        this.CheckedTask(this.exeTask);
                    }, true);
                }

                return this.mouseEntryCommand;
            }
        }
        /// <summary>
        /// Gets the save database settings command.
        /// </summary>
        /// <value>The save database settings command.</value>
        public Command SaveDbSettings
        {
            get
            {
                return new Command(param =>
                {
                    // Saves the database settings, resets the initializer and then runs
                    // TestDataBase, so the new settings are tested straight away.
                    DatabaseAbstraction.Instance.Save();
                    DbInitializer.SetInitializer();
                    this.TestDataBase.DoExecute(new object());
                }, true);
            }
        }

        public Command RetrieveSetting
        {
            get
            {
                return new Command(param =>
                {
                    // Restores the settings held by DatabaseAbstraction. Unlike SaveDbSettings, no
                    // connection test follows.
                    DatabaseAbstraction.Instance.Restore();
                }, true);
            }
        }

        public Command TestDataBase
        {
            get
            {
                return new Command(param =>
                {

                    try
                    {
                        // Any issues a real query, so a wrong server, name or login surfaces as an
                        // exception in the catch below.
                        using (var db = new MLogProRepository())
                        {
                            using (var c = new TripleDESCryptoService())
                            {
                                
                                    db.Any();
                                
                            }
                        }   
                        // TestResult becomes true here or false in the catch. It starts as null in
                        // the constructor, so the view can show three states.
                        this.TestResult = true;
                        CustomMessageBox.Show($"Die Verbindung zu der Datenbank {DatabaseAbstraction.Instance.DatabaseName} konnte erfolgreich hergestellt werden",
                            "Datenbankverbindung hergestellt",
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                    }
                    catch (Exception e)
                    {
                        this.TestResult = false;
                        CustomMessageBox.Show($"Bei der Verbindung zu der Datenbank {DatabaseAbstraction.Instance.DatabaseName} ist ein Fehler aufgetreten.\nBitte überprüfen Sie die Eingaben.\n\nEs wurde folgender Fehler zurückgegeben:\n{e.Message}",
                            "Datenbankverbindung hergestellt",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                    }
                }, true);
            }
        }

        public bool? TestResult
        {
            get
            {
                return this.testResult;
            }

            set
            {
                this.testResult = value;
                this.NotifyPropertyChanged(nameof(this.TestResult));
            }
        }

        public Command DhcpCommandChanged
        {
            get
            {
                return new Command(() => 
                {
                    // When DHCP is turned on, the whole settings object is replaced by a new
                    // EthernetSettings, which drops the values typed for a static setup. The
                    // setting file is created again in both cases.
                    if (this.Ethernet.UseDhcp)
                    {
                        this.Ethernet = new EthernetSettings();
                    }

                    this.Ethernet.CreateSettingFile();
                }, true);
            }
        }

        #endregion

        #region Func

        /// <summary>
        /// Turns a flags value into the queue. Enum.GetValues returns the members sorted by value,
        /// so items run in flag order, not in the order of the switch. All and None are skipped,
        /// and each other flag set in s adds its own items.
        /// </summary>
        private void CheckedTask(ExecutionTask s)
        {
            List<QueueItem> l = new List<QueueItem>();
            foreach (ExecutionTask task in (ExecutionTask[])Enum.GetValues(typeof(ExecutionTask)))
            {

                // ignore All
                if (task != ExecutionTask.All)
                {
                    // ignore None
                    if (task != ExecutionTask.None)
                    {
                        if (s.HasFlag(task))
                        {
                            switch (task)
                            {
                                case ExecutionTask.TestLed:
                                    l.AddRange(this.DefineLEDTestTasks());
                                    break;

                                case ExecutionTask.TestSerialPwMode:
                                    l.AddRange(this.TestMBusTask());
                                    break;

                                case ExecutionTask.TestSd:
                                    l.AddRange(this.DefineSDCardTestTasks());
                                    break;
                                case ExecutionTask.SetEthernet:
                                    l.AddRange(this.SetEthernetSettings());
                                    break;

                                case ExecutionTask.SetSysInfo:
                                    l.AddRange(this.SetSystemInfo());
                                    break;

                                case ExecutionTask.SetPassword:
                                    // New root and internal FTP passwords are generated each time
                                    // the list is rebuilt while ExeTask has SetPassword. They have
                                    // 12 and 8 characters of lowercase letters, uppercase letters
                                    // and digits, with $ and @ passed as wildcards. The
                                    // SetPassword items read these fields when they run.
                                    if (this.ExeTask.HasFlag(ExecutionTask.SetPassword))
                                    {
                                        this.DeviceCon.NewRootPw =
                                            KeyGeneratorHelper.GetUniqueKey(12, Guidline.LowerUppperAndNumber,
                                                wildcards:new[]{"$","@"});
                                        this.DevicePara.InternFtpPw =
                                            KeyGeneratorHelper.GetUniqueKey(8, Guidline.LowerUppperAndNumber,
                                                wildcards: new[] { "$", "@" });
                                    }

                                    l.AddRange(this.SetPassword());
                                    break;

                                case ExecutionTask.SetFTP:
                                    // FTP items are added only for MLog4Cloud. The continue moves
                                    // on to the next flag without adding anything.
                                    if (this.SelectedDevice != Device.MLog4Cloud)
                                    {
                                        continue;
                                    }

                                    l.AddRange(this.SetCloudFtpSetting());
                                    break;

                                case ExecutionTask.SetDate:
                                    l.AddRange(this.SetDate());
                                    break;
                                case ExecutionTask.GetInstalledFirmware:
                                    l.AddRange(this.CheckInstalledFirmware());
                                    break;
                                case ExecutionTask.TestEthernetPwMode:
                                    l.AddRange(this.TestPWModeEthernet());
                                    break;
                            }
                        }
                    }
                }
            }

            // The list is cleared and then refilled, so a rebuild replaces every earlier item,
            // including items that stored an older conn.
            ToolPara.ToDoTasks.Clear();
            ToolPara.ToDoTasks.AddNonContainingRange(l, false);
            // Notifies ExeTask so the bound task boxes refresh; the value itself is not changed.
            this.NotifyPropertyChanged(nameof(this.ExeTask));
        }

        /// <summary>
        /// Builds three items that run in order: change the root password over the console, set the
        /// internal FTP user's password over the console, then upload the encryption key file over
        /// SCP. Each item uses TreatmentOnFail.Stop.
        /// </summary>
        private QueueItem[] SetPassword()
        {
            List<QueueItem> tt = new List<QueueItem>();

            #region Ändern des root-Passwords
            // Logs in on the console and runs passwd. Each Write waits up to its timeout for
            // CallBackSending to set synchronizer, and any timeout after the first wait returns
            // false immediately.
            var item =
                new QueueItem
                {
                    Connection = this.conn,
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    WaitTimeForNextItem = 2000,
                    ConfigurationDescription = "Erstelle Passwort für root",
                    ExecuteSending = a =>
                    {
                        // Every wait in this method blocks the queue thread until a reply chunk
                        // reaches CallBackSending or the timeout ends.
                        bool success = true;

                        // deactivate Tunnel-feature
                        this.conn.IsTunnled = false;

                        // insert new line
                        this.conn.Write("\n");

                        // wait for termination
                        success = this.synchronizer.WaitOne(2000);

                        this.conn.Write(ML4CSettings.Default.rootName + "\n");
                        if (!(success = this.synchronizer.WaitOne(5000)))
                        {
                            return success;
                        }

                        // Logs in with the current root password. After a successful run, the
                        // Callback replaces RootPw with NewRootPw.
                        this.conn.Write(this.DeviceCon.RootPw + "\n");
                        if (!(success = this.synchronizer.WaitOne(5000)))
                        {
                            return success;
                        }

                        this.conn.Write("passwd\n");

                        if (!(success = this.synchronizer.WaitOne(5000)))
                        {
                            return success;
                        }

                        // passwd asks for the new password twice, so the same value is written
                        // twice. The final wait decides the item's result.
                        this.conn.Write(this.DeviceCon.NewRootPw + "\n");

                        if (!(success = this.synchronizer.WaitOne(5000)))
                        {
                            return success;
                        }

                        this.conn.Write(this.DeviceCon.NewRootPw + "\n");

                        success = this.synchronizer.WaitOne(5000);

                        return success;
                    },
                    CallBackSending = data =>
                    {
                        // Each received chunk is traced and releases the Write that is waiting in
                        // ExecuteSending.
                        this.SetTrace(data.ToText());
                        this.synchronizer.Set();
                        return true;
                    },
                    Callback = success =>
                    {
                        // RootPw takes the new value only when the item succeeded, so later
                        // console logins in the same run use the changed password.
                        if (success == ExecutionState.Successfull)
                        {
                            this.DeviceCon.RootPw = this.DeviceCon.NewRootPw;
                        }
                    }
                };
            #endregion

            #region Anlegen des ftpInternPassword

            var item2 =
                new QueueItem
                {
                    Connection = this.conn,
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Erstelle Passwort für FTP-Server (Benutzer: pritetixc)",
                    ExecuteSending =
                                               a =>
                                               {
                                                   // Same login sequence as the root item, with the
                                                   // same timeouts; only the passwd target and the
                                                   // value written differ.
                                                   bool success = true;

                                                   // deactivate Tunnel-feature
                                                   this.conn.IsTunnled = false;

                                                   // insert new line
                                                   this.conn.Write("\n");

                                                   // wait for termination
                                                   success = this.synchronizer.WaitOne(2000);
                                                   this.conn.Write(ML4CSettings.Default.rootName + "\n");
                                                   if (!(success = this.synchronizer.WaitOne(5000)))
                                                   {
                                                       return success;
                                                   }

                                                   this.conn.Write(this.DeviceCon.RootPw + "\n");
                                                   if (!(success = this.synchronizer.WaitOne(5000)))
                                                   {
                                                       return success;
                                                   }

                                                   // Sets the password of the user named by
                                                   // internFtpName. It is entered twice, like the root
                                                   // password.
                                                   this.conn.Write($"passwd {ML4CSettings.Default.internFtpName}\n");

                                                   if (!(success = this.synchronizer.WaitOne(5000)))
                                                   {
                                                       return success;
                                                   }

                                                   this.conn.Write($"{this.DevicePara.InternFtpPw}\n");

                                                   if (!(success = this.synchronizer.WaitOne(5000)))
                                                   {
                                                       return success;
                                                   }

                                                   this.conn.Write($"{this.DevicePara.InternFtpPw}\n");

                                                   success = this.synchronizer.WaitOne(5000);

                                                   return success;
                                               },
                    CallBackSending = data =>
                    {
                        this.SetTrace(data.ToText());
                        this.synchronizer.Set();
                        return true;
                    }
                };

            #endregion

            #region Anlegen des ext4-Passwordfiles

            var item3 =
                new QueueItem
                {
                    Connection = this.conn,
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Erstelle Passwort für die Geräteverschlüsselung",
                    ExecuteSending =
                                               a =>
                                               {
                                                   // deactivate Tunnel-feature
                                                   this.conn.IsTunnled = false;

                                                    // Uses the IP, user and last root password from
                                                    // ML4CSettings, not from DeviceCon, so those
                                                    // settings must match the device. The key is written
                                                    // with a platform newline to a temp file named test
                                                    // and then uploaded to /home/root/.ext4key.
                                                    using (ScpClient client = new ScpClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw))
                                                    {
                                                        client.Connect();
                                                        string newline = this.DeviceCon.ExtPw + Environment.NewLine;
                                                        string path = Path.Combine(Path.GetTempPath(), "test");
                                                        File.WriteAllText(path, newline);
                                                        using (FileStream fileStream = new FileStream(path, FileMode.Open))
                                                        {
                                                            client.Upload(fileStream, "/home/root/.ext4key");
                                                        }

                                                        return true;
                                                    }
                    },
                    CallBackSending = data =>
                    {
                        this.SetTrace(data.ToText());
                        this.synchronizer.Set();
                        return true;
                    }
                };

            #endregion
            tt.Add(item);
            tt.Add(item2);
            tt.Add(item3);

            return tt.ToArray();
        }

        /// <summary>
        /// Sets the device clock from the PC's local time and then copies it into the hardware
        /// clock with hwclock --systohc. Unlike SetPassword, it sends no login before the date
        /// command.
        /// </summary>
        private QueueItem[] SetDate()
        {
            List<QueueItem> l = new List<QueueItem>();

            #region SetDate

            var item =
                new QueueItem
                {
                    Connection = this.conn,
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Einstellen des aktuellen Datums",
                    ExecuteSending =
                                               a =>
                                               {
                                                   var success = true;

                                                   // deactivate Tunnel-feature
                                                   this.conn.IsTunnled = false;

                                                   // insert new line
                                                   this.conn.Write("\n");

                                                   // wait for termination
                                                   success = this.synchronizer.WaitOne(2000);

                                                   var date = DateTime.Now;

                                                   // The format gives month, day, hour, minute and
                                                   // two-digit year, which matches the MMDDhhmmYY
                                                   // argument form of the date command.
                                                   this.conn.Write($"date {date:MMddHHmmyy}\n");

                                                   if (!(success = this.synchronizer.WaitOne(5000)))
                                                   {
                                                       return success;
                                                   }
                                                    this.conn.Write("hwclock --systohc\n");
                                                    success = this.synchronizer.WaitOne(5000);

                                                   return success;
                                               },
                    CallBackSending = data =>
                    {
                        this.SetTrace(data.ToText());
                        this.synchronizer.Set();
                        // The receive callback releases the waiting Write. It returns the result
                        // of Set, which the queue takes as the chunk's outcome.
                        return this.synchronizer.Set();
                    }
                };
            #endregion
            l.Add(item);
            return l.ToArray();
        }
        

        /// <summary>
        /// Builds the cloud FTP chain: fetch the device's 3DES IV and key, create FTP credentials,
        /// write them encrypted into the device database and, for MLog4Cloud, create the account on
        /// the cloud server. Later items read files and fields that earlier items leave behind, so
        /// the order must stay as it is.
        /// </summary>
        private QueueItem[] SetCloudFtpSetting()
        {
            List<QueueItem> l = new List<QueueItem>();

            #region Holen Verschlüsselungsparameter
            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Lese Verschlüsselungsparameter vom Gerät",
                    Execute = () =>
                    {

                        using (ScpClient client = new ScpClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw))
                        {
                            client.Connect();
                            // Both files are downloaded into the temp folder as iv.bin and
                            // key.bin, where the database item reads them back.
                            client.Download("/home/root/.3DES/iv.bin", new DirectoryInfo(Path.GetTempPath()));
                            client.Download("/home/root/.3DES/key.bin", new DirectoryInfo(Path.GetTempPath()));
                            return client.IsConnected;

                        }
                    }
                };
            #endregion

            #region Erstell DevicePassword-Salt

            var item2 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Erstelle FTP-Einstellungen für den Cloud-FTP",

                    Execute = () =>
                    {
                        // The FTP user name is C followed by the serial number, so SerialNumber
                        // must be set before this runs: serial 26000000 gives C26000000. The
                        // password is new on every run.
                        this.DevicePara.CloudFtpName = $"C{this.DevicePara.SerialNumber}";
                        this.DevicePara.CloudFtpPw =
                            KeyGeneratorHelper.GetUniqueKey(8, Guidline.LowerUppperAndNumber);
                        return true;
                    }
                };




            #endregion
            #region Update/Insert Ftp-Datenbankeintrag




            var item3 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Erstelle Datenbankeintrag auf dem Gerät",
                    Execute = () =>
                    {
                        // The files hold hex text, which HexToBytes turns into the key and IV
                        // bytes used for the encryption below.
                        ToolPara.Iv = File.ReadAllText(Path.Combine(Path.GetTempPath(), "iv.bin")).HexToBytes();
                        ToolPara.Key = File.ReadAllText(Path.Combine(Path.GetTempPath(), "key.bin")).HexToBytes();
                        // Connects to the database on the device at DeviceCon.Address, which
                        // CallIPCommand sets, so the IP address must be fetched before this item
                        // runs.
                        using (NpgsqlConnection conn = new NpgsqlConnection($"Server={this.DeviceCon.Address};Port=5432;User Id=postgres;Password={string.Empty};Database=pritetixc_db;"))
                        {
                            conn.Open();

                            // Define a query
                            var da = new NpgsqlDataAdapter("SELECT * FROM ftp_upload_server_settings", conn);
                            // Reset empties the reused DataSet, so Tables[0] holds the result of
                            // this query and not of an earlier one.
                            this.postgresDataSet.Reset();
                            da.Fill(this.postgresDataSet);
                            this.postgressDataTable = this.postgresDataSet.Tables[0];
                            var passw = string.Empty;
                            using (TripleDESCryptoService cryptoService = new TripleDESCryptoService())
                            {
                                cryptoService.SetDefaultKey(this.ToolPara.Key);
                                cryptoService.SetDefaultIv(this.ToolPara.Iv);
                                // The FTP password is encrypted with the device's own key and IV,
                                // and spaces are removed from the encoded text before it is
                                // stored.
                                passw = cryptoService.EncodeAsString(this.DevicePara.CloudFtpPw).Replace(" ", string.Empty);
                            }

                            // If the table has any row, the update has no WHERE clause and
                            // rewrites every row. last_upload_date becomes 0 and upload_startdate
                            // becomes today's UTC midnight as a Unix timestamp. The item succeeds
                            // when at least one row changed.
                            if (this.postgressDataTable.Rows.Count > 0)
                            {

                                using (var cmd = new NpgsqlCommand(
                                    "update ftp_upload_server_settings set username = @name, password = @state, last_upload_date=@lud, upload_startdate=@us",
                                    conn))
                                {
                                    cmd.Parameters.AddWithValue("name", "C" + this.DevicePara.SerialNumber);
                                    cmd.Parameters.AddWithValue("state", passw);
                                    cmd.Parameters.AddWithValue("us", DateTimeOffset.UtcNow.Date.ToUnixTimestamp());
                                    cmd.Parameters.AddWithValue("lud", 0);


                                    return cmd.ExecuteNonQuery() > 0;
                                }

                            }

                            // For an empty table, NpgsqlCommandBuilder derives an INSERT from the
                            // SELECT, and the positional parameters p1 to p11 are filled in the
                            // order the builder numbers the columns. p5 holds the user name and p6
                            // the encrypted password. The item succeeds only when exactly one row
                            // is inserted.
                            using (var cmd = new NpgsqlCommand(new NpgsqlCommandBuilder(da).GetInsertCommand().CommandText, conn))
                            {
                                var param = cmd.CreateParameter();

                                param.ParameterName = "p1";
                                param.Value = 1;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p2";
                                param.Value = "ftp.pritetix.example";
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p3";
                                param.Value = 20;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p4";
                                param.Value = 21;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p5";
                                param.Value = "C" + this.DevicePara.SerialNumber;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p6";
                                param.Value = passw;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p7";
                                param.Value = 10;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p8";
                                // p8 holds the current UTC time as a Unix timestamp, whereas the
                                // update path uses today's midnight.
                                param.Value = DateTime.UtcNow.ToUnixTimestamp();
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p9";
                                param.Value = 15;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p10";
                                param.Value = string.Empty;
                                cmd.Parameters.Add(param);

                                param = cmd.CreateParameter();
                                param.ParameterName = "p11";
                                param.Value = 0;
                                cmd.Parameters.Add(param);

                                da.InsertCommand = cmd;

                                return da.InsertCommand.ExecuteNonQuery() == 1;

                            }
                        }
                    },

                    Callback = success =>
                    {
                        // Only after success are the key and IV cleared from memory and both temp
                        // files deleted. After a failure, the files and values stay in place.
                        if (success == ExecutionState.Successfull)
                        {
                            this.ToolPara.Key = new byte[] { };
                            this.ToolPara.Iv = new byte[] { };
                            if (File.Exists(Path.Combine(Path.GetTempPath(), "key.bin")))
                            {
                                File.Delete(Path.Combine(Path.GetTempPath(), "key.bin"));
                            }
                            if (File.Exists(Path.Combine(Path.GetTempPath(), "iv.bin")))
                            {
                                File.Delete(Path.Combine(Path.GetTempPath(), "iv.bin"));
                            }
                        }
                    }
                };


            #endregion


            #region create account on cloud server

            var item4 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Erstelle Zugang auf den Cloud FTP-Server",
                    Execute = () =>
                    {
                        // Creates the FTP account first and then its credentials. The item's
                        // result comes only from CreateFtpCredentials.
                        CloudHelper.CreateFtp(this.DevicePara.CloudFtpName);
                        return CloudHelper.CreateFtpCredentials(this.DevicePara.CloudFtpName, this.DevicePara.CloudFtpPw);
                    }
                };

            l.Add(item);
            l.Add(item2);
            l.Add(item3);

            // The cloud account item is added only for MLog4Cloud, based on the selection at build
            // time.
            if (this.SelectedDevice == Device.MLog4Cloud)
            {
                l.Add(item4);
            }

            #endregion

            return l.ToArray();
        }

        /// <summary>
        /// Uploads the file returned by Ethernet.CreateSettingFile to /media/config under the same
        /// file name, using the SCP login from ML4CSettings.
        /// </summary>
        private QueueItem[] SetEthernetSettings()
        {
            List<QueueItem> l = new List<QueueItem>();
            #region Set Ethernet Settings

            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Speichere Etherneteinstellungen",
                    Execute = () =>
                    {
                        ScpClient client = new ScpClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw);
                        client.Connect();

                        var path = this.Ethernet.CreateSettingFile();

                        using (FileStream fileStream = new FileStream(path, FileMode.Open))
                        {
                            FileInfo fi = new FileInfo(path);
                            client.Upload(fileStream, $"/media/config/{fi.Name}");
                        }

                        // Success here means the SCP connection is still up after the upload.
                        return client.IsConnected;
                    },
                    Callback = a =>
                    {
                        // Runs whatever the outcome, because the argument is not read. It gets the
                        // path from CreateSettingFile again and deletes the file found there.
                        if (File.Exists(this.Ethernet.CreateSettingFile()))
                        {
                            File.Delete(this.Ethernet.CreateSettingFile());
                        }
                    }
                };





            #endregion
            l.Add(item);

            return l.ToArray();
        }

        /// <summary>
        /// Five items in order: open SSH, turn the Ethernet PW mode on by writing 1 to its enabled
        /// file, test M-Bus over TCP, turn the mode off by writing 0, and close SSH. All five use
        /// the shared client field.
        /// </summary>
        private QueueItem[] TestPWModeEthernet()
        {
            List<QueueItem> l = new List <QueueItem>();
            #region Connect to ssh

            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Verbindung über SSH herstellen",
                    Execute = () =>
                    {
                        // Opens the SSH session that items two to five use; it is stored in the
                        // field, not in a local variable.
                        this.client = new SshClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw);
                        this.client.Connect();
                        return this.client.IsConnected;
                    }
                };

            #endregion

            #region activate password mode

            var item2 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    WaitTimeForNextItem = 1500,
                    ConfigurationDescription = "Ethernet PW-Mode aktivieren",
                    Execute = () =>
                    {
                        // The command's output is not checked, so the item reports success
                        // whatever the device printed.
                        var v = this.client.CreateCommand("echo 1 > /usr/local/mbus/pwmode/eth/enabled").Execute();
                        return true;
                    }
                };
            #endregion

            #region  test m-bus

            // Marked Repeat with Repetition 3, so a missing ACK can lead to further attempts, each
            // of which builds a new TCP link.
            var item3 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Repeat,
                    Repetition = 3,
                    ExpectResult = false,
                    WaitTimeForNextItem = 1500,
                    ConfigurationDescription = "Teste M-Bus Kommunikation über Ethernet; Senden eines Snd_Nkw",
                    Execute = () =>
                    {
                        // Reset clears any ACK left over from an earlier attempt before the new
                        // frame is sent.
                        this.autoResetEvent.Reset();

                        this.ethernetConnection = new EthernetConnection(ML4CSettings.Default.IpAdress, 1234);

                        this.ethernetConnection.DataAvailableHandler += this.EthernetConnection_DataAvailableHandler;
                        this.ethernetConnection.Connect();
                        // Sends SND_NKE to address 254, then waits up to 10 s for the 0xE5 byte
                        // that EthernetConnection_DataAvailableHandler watches for.
                        byte[] bcmd = MBusCommandBuilder.CreateSnd_Nke(254);

                        this.ethernetConnection.Write(bcmd);

                        bool success = this.autoResetEvent.WaitOne(10000);

                        // The handler is detached and the link closed and disposed after both
                        // outcomes, so each attempt starts with a new connection.
                        this.ethernetConnection.DataAvailableHandler -= this.EthernetConnection_DataAvailableHandler;
                        this.ethernetConnection.CloseConnection();
                        this.ethernetConnection.Dispose();
                        return success;
                    }
                };
            #endregion

            #region Deactivate password-mode

            var item4 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    WaitTimeForNextItem = 1500,
                    ConfigurationDescription = "Ethernet PW-Mode deaktivieren",
                    Execute = () =>
                    {
                        this.client.CreateCommand("echo 0 > /usr/local/mbus/pwmode/eth/enabled").Execute();
                        return true;
                    }
                };

            #endregion

            #region close connecction
            var item5 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "SSH-Verbindung abbauen.",
                    Execute = () =>
                    {
                        this.client.Disconnect();
                        // Success means the session reports that it is disconnected. The client is
                        // disposed in every case, so the chain needs item one again before the
                        // session can be reused.
                        var success = !this.client.IsConnected;
                        this.client.Dispose();
                        return success;
                    }
                };
            #endregion

            l.Add(item);
            l.Add(item2);
            l.Add(item3);
            l.Add(item4);
            l.Add(item5);
            return l.ToArray();
        }

        /// <summary>
        /// Signals on any read whose first byte is 0xE5, even when more bytes follow.
        /// Mbus_DataReceived, by contrast, requires exactly one byte.
        /// </summary>
        private void EthernetConnection_DataAvailableHandler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            var data = this.ethernetConnection.Read();

            // M-Bus ACK
            if (data.Length != 0 && data[0] == 0xE5)
            {
                autoResetEvent.Set();
            }
        }

        /// <summary>
        /// Rewrites the second and third lines of /usr/local/systeminfo on the device with the
        /// serial number and the build year.
        /// </summary>
        private QueueItem[] SetSystemInfo()
        {
            List<QueueItem> l = new List<QueueItem>();

            #region Store systeminfo into device

            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Speichere Systeminformationen",
                    Execute = () =>
                    {
                        // Returns false before any transfer when the serial number is empty or the
                        // build year is below 2017.
                        if (string.IsNullOrEmpty(this.DevicePara.SerialNumber) || this.DevicePara.BuildYear < 2017)
                        {
                            return false;
                        }

                        using (ScpClient client = new ScpClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw))
                        {
                            client.Connect();
                            client.Download("/usr/local/systeminfo", new DirectoryInfo(Path.GetTempPath()));
                            // The file is downloaded into the temp folder under its own name,
                            // systeminfo, and read from there.
                            var lines = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "systeminfo"));
                            // check no of rows
                            if (lines.Length >= 3)
                            {

                                // Only runs with at least three lines. The first line is kept,
                                // lines after the third are dropped, and the file is rebuilt with
                                // Linux newlines: serial S and year Y give line0\nS\nY\n. With
                                // fewer lines, nothing is uploaded and the item still returns
                                // true.
                                lines[1] = this.DevicePara.SerialNumber;
                                lines[2] = this.DevicePara.BuildYear.ToString();
                                var content = lines[0] + "\n" + lines[1] + "\n" + lines[2] + "\n";
                                File.WriteAllText(Path.Combine(Path.GetTempPath(), "systeminfo"), content);
                                using (FileStream fileStream = new FileStream(Path.Combine(Path.GetTempPath(), "systeminfo"), FileMode.Open))
                                {
                                    client.Upload(fileStream, "/usr/local/systeminfo");
                                }
                            }
                            return true;
                        }
                    }
                };
            #endregion
            

            l.Add(item);
            return l.ToArray();
        }

        /// <summary>
        /// Two steps: download /etc/hostname into the temp folder, then compare its first line
        /// case-insensitively with the enum Description of the selected device. The second step
        /// fails when the file is missing or empty, and it deletes the file whenever the file
        /// exists.
        /// </summary>
        private QueueItem[] CheckInstalledFirmware()
        {
            List<QueueItem> tt = new List<QueueItem>();
            #region Check Host-Name
            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    WaitTimeForNextItem = 600,
                    Step = 0,
                    ConfigurationDescription = "Lade Hostdatei vom Geräte",
                    Execute = () =>
                    {
                        using (ScpClient client = new ScpClient(ML4CSettings.Default.IpAdress, ML4CSettings.Default.User, ML4CSettings.Default.LastRootPw))
                        {
                            client.Connect();
                            client.Download("/etc/hostname", new DirectoryInfo(Path.GetTempPath()));
                            return true;
                        }
                    }
                };
            #endregion

            #region Check Platform
            var item2 =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    WaitTimeForNextItem = 500,
                    Step = 1,
                    ConfigurationDescription = "Überprüfung der Firmwarebezeichnung",
                    Execute = () =>
                    {
                        bool success = false;

                        var path = Path.Combine(Path.GetTempPath(), "hostname");
                        if (File.Exists(path))
                        {
                            var lines = File.ReadAllLines(path);
                            if (lines.Length > 0)
                            {
                                // Reads selectedDevice at run time, so the comparison uses the
                                // device selected when the item runs, not when it was built.
                                success = (lines[0].ToLower() == this.selectedDevice.GetEnumDescription().ToLower());
                            }

                            File.Delete(path);
                        }

                        return success;
                    }
                };
            #endregion
            
            tt.Add(item);
            tt.Add(item2);
            return tt.ToArray();
        }

        /// <summary>
        /// Tests the level converter over a USB serial port. It opens DeviceCon.MBusCom at 2400
        /// baud with even parity, 8 data bits and one stop bit, sends a slave-select frame for
        /// DevicePara.SekAddress, and waits up to 10 s for the ACK that Mbus_DataReceived signals
        /// through synchronizer.
        /// </summary>
        private QueueItem[] TestMBusTask()
        {
            List<QueueItem> tt = new List<QueueItem>();

            #region Set password-mode

            var item =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "Teste Pegelwandlermodus über serielle Verbindung",
                    Execute = () =>
                    {
                        var rw = false;
                        using (var m = new MBusCommandBuilder())
                        {
                            byte[] command = m.CreateSlaveSelect(DevicePara.SekAddress, string.Empty);
                            // Reset drops any signal left by earlier console traffic, because that
                            // traffic uses the same event.
                            this.synchronizer.Reset();
                            this.mbus = new System.IO.Ports.SerialPort
                            (this.DeviceCon.MBusCom,
                                2400,
                                System.IO.Ports.Parity.Even,
                                8,
                                System.IO.Ports.StopBits.One
                            );

                            // data-eventhandler
                            this.mbus.DataReceived += this.Mbus_DataReceived;
                            // open serialport
                            this.mbus.Open();

                            // write command to pw-connverter
                            this.mbus.Write(command, 0, command.Length);

                            // wait for response
                            rw = this.synchronizer.WaitOne(10000);
                        }

                        return rw;
                    },
                    Callback = success =>
                    {
                        // Detaches the handler and closes the port whatever the outcome; mbus
                        // still holds the port opened in Execute.
                        if (this.mbus != null)
                        {
                            this.mbus.DataReceived -= this.Mbus_DataReceived;

                            if (this.mbus.IsOpen)
                            {
                                this.mbus.Close();
                            }
                        }

                        // Keeps showing the message while the port named by
                        // ML4CSettings.Default.LastMBusCom is still listed. The callback therefore
                        // returns only after that port has gone.
                        while (System.IO.Ports.SerialPort.GetPortNames().Contains(ML4CSettings.Default.LastMBusCom))
                        {
                            CustomMessageBox.Show("Trennen Sie bitte die USB-Verbindung.", "Serielle Verbindung trennen", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                };
            #endregion

            tt.Add(item);
            return tt.ToArray();
        }

        /// <summary>
        /// Reads everything that is buffered. It signals only when the read is exactly the single
        /// byte 0xE5, so a longer reply does not count, nor does an ACK that arrives together with
        /// other bytes.
        /// </summary>
        private void Mbus_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // count bytes to read
            byte[] data = new byte[this.mbus.BytesToRead];

            this.mbus.Read(data, 0, this.mbus.BytesToRead);

            // M-Bus ACK
            if (data.Length == 1 && data[0] == 0xE5)
            {
                this.synchronizer.Set();
            }
        }

        /// <summary>
        /// Builds the console connection with 115200 baud, no parity, 8 data bits, one stop bit and
        /// no handshake; OpenConsoleCommand connects it. Returns null when no console port is
        /// selected. IsTunnled starts true, so Conn_DataAvailableHandler watches boot and
        /// installation output from the first byte.
        /// </summary>
        private IConnection ReturnCon()
        {
            if (string.IsNullOrEmpty(this.DeviceCon.ConsoleCom))
            {
                return null;
            }

            return new SerialConnection(this.DeviceCon.ConsoleCom, 115200, System.IO.Ports.Parity.None)
            {
                StopBit = System.IO.Ports.StopBits.One,
                DataBits = 8,
                LeftOpen = true,
                IsTunnled = true,
                FiresEvent = false,
                Handshake = System.IO.Ports.Handshake.None
            };
        }

        /// <summary>
        /// Three console items. The first logs in, stops mbus-master and turns all LEDs off. The
        /// second turns them on. The third turns error and data off and starts mbus-master again,
        /// leaving power on. The first two ask the user what they see, and a No answer makes that
        /// item fail.
        /// </summary>
        private QueueItem[] DefineLEDTestTasks()
        {
            List<QueueItem> tt = new List<QueueItem>();

            #region deactivate leds
            QueueItem ledOff =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "LEDs ausschalten"
                };
            ledOff.Connection = this.conn;
            ledOff.ExecuteSending =
                                                a =>
                                                {
                                                    this.conn.IsTunnled = false;
                                                    this.conn.Write("\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write($"{ML4CSettings.Default.rootName}\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write($"{this.DeviceCon.RootPw}\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("/etc/init.d/mbus-master stop\n");
                                                    this.synchronizer.WaitOne(5000);
                                                    this.conn.Write($"echo 0 > /sys/class/leds/error/brightness{linuxNewLine}");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("echo 0 > /sys/class/leds/data/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("echo 0 > /sys/class/leds/power/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    // The result is the user's answer, not the console
                                                    // output; the outcome of each wait above is ignored.
                                                    return CustomMessageBox.Show("Alle LEDs aus?", "LED Status aus", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                                                };

            ledOff.CallBackSending =
                                                    data =>
                                                    {
                                                        this.SetTrace(data.ToText());
                                                        this.synchronizer.Set();


                                                        return true;
                                                    };
            tt.Add(ledOff);
            #endregion
            #region activate leds
            // BehaviourOnFail is left at its default for this item, unlike the other two items.
            QueueItem ledOn =
                new QueueItem
                {
                    ConfigurationDescription = "LEDs anschalten",
                    ExpectResult = false
                };
            ledOn.Connection = this.conn;
            ledOn.ExecuteSending =
                                                a =>
                                                {
                                                    this.conn.IsTunnled = false;
                                                    this.conn.Write("echo 1 > /sys/class/leds/error/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("echo 1 > /sys/class/leds/power/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("echo 1 > /sys/class/leds/data/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    return CustomMessageBox.Show("Alle LEDs an?", "LED Status an", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                                                };

            ledOn.CallBackSending =
                                                a =>
                                                {
                                                    this.SetTrace(a.ToText());
                                                    this.synchronizer.Set();
                                                    return true;
                                                };

            tt.Add(ledOn);
            #endregion

            #region activate normal mode
            QueueItem normalOn =
                new QueueItem
                {
                    BehaviourOnFail = TreatmentOnFail.Stop,
                    ExpectResult = false,
                    ConfigurationDescription = "LEDs werden auf Normalbetrieb zurückgesetzt",
                    Connection = this.conn,
                    ExecuteSending =
                                                 a =>
                                                {
                                                    this.conn.IsTunnled = false;
                                                    this.conn.Write("echo 0 > /sys/class/leds/error/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("echo 0 > /sys/class/leds/data/brightness\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    this.conn.Write("/etc/init.d/mbus-master start\n");
                                                    this.synchronizer.WaitOne(2000);
                                                    return true;
                                                },
                    CallBackSending = ledOff.CallBackSending
                };
            tt.Add(normalOn);
            #endregion
            return tt.ToArray();
        }

        /// <summary>
        /// Checks that /media/sdcard/ftp/ and /media/config/network.cfg exist by listing them over
        /// the console. The first item logs in, and the second sends its ls command without a
        /// login.
        /// </summary>
        private QueueItem[] DefineSDCardTestTasks()
        {
            List<QueueItem> l = new List<QueueItem>();

            #region Check FTP

            QueueItem ftp =
                new QueueItem
                {
                    ExpectResult = false,
                    Connection = this.conn,
                    ConfigurationDescription = "Überprüfung der Verfügbarkeit des FTP-Ordners",
                    WaitTimeForNextItem = 1500,
                    ExecuteSending =
                                                    a =>
                                                    {
                                                        var success = true;
                                                        this.conn.IsTunnled = false;
                                                        this.conn.Write("\n");
                                                        this.synchronizer.WaitOne(5000);
                                                        this.conn.Write($"{ML4CSettings.Default.rootName}\n");

                                                        this.synchronizer.WaitOne(5000);

                                                        this.conn.Write($"{this.DeviceCon.RootPw}\n");

                                                        this.synchronizer.WaitOne(5000);
                                                        this.conn.Write("ls /media/sdcard/ftp/\n");
                                                        this.synchronizer.WaitOne(5000);
                                                        return success;
                                                    },

                    CallBackSending =
                                                    a =>
                                                    {
                                                        // For each received chunk, this callback sets
                                                        // IsTunnled back to true, fails when the chunk
                                                        // contains ls's No such file or directory, and
                                                        // releases the waiting Write. configFile uses the
                                                        // same callback.
                                                        this.conn.IsTunnled = true;
                                                        var success = !a.ToText().Contains("No such file or directory");
                                                        this.SetTrace(a.ToText());
                                                        this.synchronizer.Set();
                                                        return success;
                                                    }
                };
            #endregion
            l.Add(ftp);
            #region Check Config File
            QueueItem configFile =
                new QueueItem
                {
                    ExpectResult = false,
                    Connection = this.conn,
                    ConfigurationDescription = "Überprüfung der Verfügbarkeit der Konfiguration",
                    ExecuteSending =
                                                        a =>
                                                        {
                                                            var success = true;
                                                            this.conn.IsTunnled = false;
                                                            this.conn.Write("ls /media/config/network.cfg\n");

                                                            this.synchronizer.WaitOne(5000);
                                                            return success;
                                                        },
                    CallBackSending = ftp.CallBackSending
                };

            #endregion
            l.Add(configFile);
            return l.ToArray();
        }

        #region Commands

        /// <summary>
        /// Gets the send command.
        /// </summary>
        /// <value>The send command.</value>
        public Command SendCommand
        {
            get
            {
                // The finally clears the field after the return value has been taken, so every
                // read builds a new Command. Running it publishes a silent WorkerContext with one
                // item that sends nothing and succeeds, while the console stays open.
                try
                {
                    if (this.sendCommand == null)
                    {
                        this.sendCommand = new Command(() =>
                        {
                            WorkerContext wc = new WorkerContext() { SilentMode = true };


                            QueueItem item = new QueueItem()
                            {
                                ExpectResult = false
                            };
                            item.Connection = this.conn;
                            item.Connection.LeftOpen = true;
                            wc.CloseConnetion = false;
                            item.ExecuteSending = a =>
                            {
                                
                                    return true;
                                
                            };
                            

                            wc.WorkerCommands.Add(item);

                            EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Publish(wc);
                        }, true);
                    }

                    return this.sendCommand;
                }
                finally
                {
                    this.sendCommand = null;
                }
            }
        }

        /// <summary>
        /// Gets the send new paramization command.
        /// </summary>
        /// <value>The send new paramization command.</value>
        public Command SendNewParamizationCommand
        {
            get
            {
                try
                {
                    if (this.sendNewParamizationCommand == null)
                    {
                        this.sendNewParamizationCommand = new Command(() =>
                        {
                            // CloseConnetion false keeps the console open after the run, so later
                            // commands can use it.
                            WorkerContext wc = new WorkerContext();
                            wc.CloseConnetion = false;
                            // Step is set to each item's position in the list, so three items get
                            // 0, 1 and 2; a null entry gets no number.
                            for (int i = 0; i < this.ToolPara.ToDoTasks.Count; i++)
                            {
                                if (this.ToolPara.ToDoTasks[i] != null)
                                {
                                    this.ToolPara.ToDoTasks[i].Step = i;
                                }
                            }

                            wc.WorkerCommands.AddRange(this.ToolPara.ToDoTasks);
                            // The ExeTask value at publish time travels with the context. The
                            // callback reads the task value from the second element of its
                            // argument, not from ExeTask.
                            wc.Parameters = new object[]
                                                { (int)this.ExeTask };


                            wc.CallBack = (p) =>
                            {

                                if (p is object[] pAr)
                                {

                                    // Acts only on a two-element array holding the state and the
                                    // task value. Anything else goes straight to the reset at the
                                    // end.
                                    if (pAr.Length == 2)
                                    {
                                        ExecutionState state = default(ExecutionState);

                                        if (pAr[0] is ExecutionState es)
                                        {
                                            state = es;
                                        }

                                        if (state == ExecutionState.Successfull)
                                        {
                                            this.SetTrace($"Speichere Konfigurationsdatei");
                                            this.Store();
                                            // When the task value includes SetSysInfo and
                                            // automatic serials are on, the stored next serial is
                                            // incremented first and then shown: 25000123 becomes
                                            // 25000124, which also becomes SerialNumber.
                                            int taskvalue = Convert.ToInt32(pAr[1]);
                                            if (((ExecutionTask)taskvalue).HasFlag(ExecutionTask.SetSysInfo) && this.DevicePara.SerialAutoSet)
                                            {
                                                this.SetTrace($"Seriennummer {DevicePara.SerialNumber} wird erhöht");
                                                this.DevicePara.SerialNumber = ++ML4CSettings.Default.NextSerial + "";
                                            }

                                            // For a task value of exactly 1015, all rows of
                                            // mbus_datasource_settings and logentry on the device
                                            // are deleted. The power message appears only when
                                            // both deletes removed rows.
                                            if (taskvalue == 1015)
                                            {
                                                using (NpgsqlConnection conn = new NpgsqlConnection($"Server={this.DeviceCon.Address};Port=5432;User Id=postgres;Password={string.Empty};Database=pritetixc_db;"))
                                                {
                                                    conn.Open();

                                                    // Define a query
                                                    string sql = "delete from mbus_datasource_settings";
                                                    string del_log = "delete from logentry";

                                                    bool f = false;
                                                    using (var cmd = new NpgsqlCommand())
                                                    {
                                                        cmd.Connection = conn;
                                                        cmd.CommandText = sql;
                                                        f = cmd.ExecuteNonQuery() > 0;
                                                        cmd.CommandText = del_log;
                                                        if (cmd.ExecuteNonQuery() > 0 && f)
                                                        {
                                                            CustomMessageBox.Show("Bitte trennen Sie die Stromversorgung vom Gerät.");
                                                        }
                                                    }
                                                }
                                            }

                                            // RootPw is cleared after each successful run, so the
                                            // next console login sends whatever value is entered
                                            // afterwards.
                                            this.DeviceCon.RootPw = string.Empty;
                                        }
                                    }
                                }

                                // Runs after every run, successful or not. The task selection goes
                                // to None, and the console handler starts reading output again.
                                this.ExeTask = ExecutionTask.None;
                                this.conn.IsTunnled = true;
                            };


                            EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Publish(wc);
                        }, true);
                    }

                    return this.sendNewParamizationCommand;
                }
                finally
                {
                    this.sendNewParamizationCommand = null;
                }
            }
        }

        /// <summary>
        /// Only the database record is written.
        /// </summary>
        private void Store()
        {
            this.StoreInDb();
        }

        /// <summary>
        /// Writes selected settings as an INI file named C followed by the serial number in
        /// Ml4cKonfigurationen on the desktop, with one section per model.
        /// </summary>
        private void StoreInFile()
        {
            var ignorePropertyAttributes = new[] { typeof(IgnoreDataMemberAttribute) };


            var kvp = new List<(string, string, string)>();

            using (var f = new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Ml4cKonfigurationen", $"C{this.DevicePara.SerialNumber}.ini"), true))
            {
                if (this.ExeTask.HasFlag(ExecutionTask.SetEthernet))
                {
                    var pPr = ReflectionHelper.GetProperies(this.Ethernet, ignorePropertyAttributes, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    foreach (var p in pPr)
                    {
                        kvp.Add((p.Key, p.Value.ToString(), "Ethernet"));
                    }
                }

                // HasFlag with the combined value is true only when both SetSysInfo and SetFTP are
                // set.
                if (this.ExeTask.HasFlag(ExecutionTask.SetSysInfo | ExecutionTask.SetFTP))
                {
                    var ppR = ReflectionHelper.GetProperies(this.DevicePara, ignorePropertyAttributes, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    foreach (var p in ppR)
                    {
                        kvp.Add((p.Key, p.Value.ToString(), "GeräteParameter"));
                    }
                }

                if (this.ExeTask.HasFlag(ExecutionTask.SetPassword))
                {
                    var ppR = ReflectionHelper.GetProperies(this.DeviceCon, ignorePropertyAttributes, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    var dppR = ReflectionHelper.GetProperies(this.DevicePara, ignorePropertyAttributes, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                    foreach (var p in ppR)
                    {
                        kvp.Add((p.Key, p.Value.ToString(), "GeräteVerbindung"));
                    }

                    // Under SetPassword, only the internal FTP name and password are taken from
                    // DevicePara.
                    if (dppR.ContainsKey("InternFtpPw") && dppR.ContainsKey("InternFtpName"))
                    {
                        var k = dppR.GetEntry("InternFtpName");
                        var p = dppR.GetEntry("InternFtpPw");
                        kvp.Add((k.Key, k.Value.ToString(), "GeräteParameter"));
                        kvp.Add((p.Key, p.Value.ToString(), "GeräteParameter"));
                    }
                }


                foreach (var t in kvp)
                {
                    f.WriteToIni(t.Item1, t.Item2, t.Item3);
                }
            }
        }

        /// <summary>
        /// Does nothing without a serial number. For MLog4Cloud it builds an MLog4CloudModel with
        /// FTP credentials, otherwise a plain MLogProModel. It fills the model with the PC user,
        /// the current time, passwords encrypted by TripleDESCryptoService and the Ethernet
        /// settings, then inserts or updates it through MLogProRepository.
        /// </summary>
        private void StoreInDb()
        {
            if (!string.IsNullOrEmpty(this.DevicePara.SerialNumber))
            {
                using (TripleDESCryptoService s = new TripleDESCryptoService())
                {
                    MLogProModel m = null;
                    if (this.SelectedDevice == Device.MLog4Cloud)
                    {
                        m = new MLog4CloudModel{FtpSetting = new MlogProFtp
                        {
                            Password = s.EncodeAsString(this.DevicePara.CloudFtpPw),
                            Username = this.DevicePara.CloudFtpName
                        }};
                        
                    }
                   else
                    {
                        m=new MLogProModel();
                    }
                    
                    // Name is copied from DeviceName of the newly created model.
                    m.Name = m.DeviceName;
                    m.SerialNumber = this.DevicePara.SerialNumber;
                    m.Inserted = DateTime.Now;
                    m.RootPassword = s.EncodeAsString(this.DeviceCon.RootPw);
                    m.User = Environment.UserName;
                    m.ExternPassword = s.EncodeAsString(this.DeviceCon.ExtPw);
                    m.EthernetSetting = new MlogProEthernet
                    {
                        Adress = this.Ethernet.Address,
                        DNS = this.Ethernet.Dns1,
                        DNS2 = this.Ethernet.Dns2,
                        Gateway = this.Ethernet.Gateway,
                        SubnetMask = this.Ethernet.Subnet,
                        UseDhcp = this.Ethernet.UseDhcp,
                    };

                    m.InternalFtpPassword = s.EncodeAsString(this.DevicePara.InternFtpPw);
                    if (m != null)
                    {
                        using (var w = new MLogProRepository())
                        {
                            w.InsertOrUpdate(m);
                            w.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the open console command.
        /// </summary>
        /// <value>The open console command.</value>
        public Command OpenConsoleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The connection is created on first use and kept afterwards, so a later
                    // change of the console port does not replace it.
                    if (this.conn == null)
                    {
                        this.conn = this.ReturnCon();

                        if (this.conn == null)
                        {
                            return;
                        }

                        // the console items of the task list take the console that exists now
                        this.CheckedTask(this.ExeTask);
                    }

                    // Toggles the console. An open console has its handler removed, is closed, and
                    // gets its address reset to n/a. A closed console is connected first and gets
                    // the handler attached afterwards.
                    if (this.conn.IsOpen)
                    {
                        this.conn.DataAvailableHandler -= this.Conn_DataAvailableHandler;
                        this.conn.CloseConnection();
                        this.DeviceCon.Address = na;
                        this.IsParamiziable = false;
                    }
                    else
                    {
                        this.conn.LeftOpen = true;
                        this.conn.Connect();
                        this.conn.DataAvailableHandler += this.Conn_DataAvailableHandler;
                    }

                    this.NotifyPropertyChanged("IsConnected");
                }, true);
            }
        }

        private void Conn_DataAvailableHandler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Reads only while IsTunnled is true. The checks run in order and the first match
            // returns: boot start, installation start, any booted fragment, error or warning, and
            // then installation finished.
            if (this.conn.IsTunnled)
            {
                var l = this.conn.Read();

                string response = l.ToText().ToLower();

                TraceHelper.Trace(l, false, string.Empty, false);

                SetTrace(response);
                if (response.Contains(bootStart.ToLower()))
                {
                    this.DeviceCon.Address = na;
                    this.IsParamiziable = false;
                    return;
                }

                // Matches the full start marker or either of two pieces of it, because a marker
                // can be split across reads.
                if (response.Contains(instStart.ToLower()) ||
                    response.Contains("****Start".ToLower()) ||
                    response.Contains("ation!!!*".ToLower()))
                {
                    this.IsParamiziable = false;
                    this.DeviceCon.Address = na;
                    return;
                }

                if (response.Contains(booted1.ToLower()))
                {
                    this.IsParamiziable = true;
                    this.hasError = false;
                    TraceHelper.Trace(userCanWork);
                    CustomMessageBox.Show(userCanWork);
                    return;
                }
                else if (response.Contains(booted2.ToLower()))
                {
                    this.IsParamiziable = true;
                    this.hasError = false;
                    TraceHelper.Trace(userCanWork);
                    CustomMessageBox.Show(userCanWork);
                    return;
                }
                else if (response.Contains(booted3.ToLower()))
                {
                    this.IsParamiziable = true;
                    this.hasError = false;
                    TraceHelper.Trace(userCanWork);
                    CustomMessageBox.Show(userCanWork);
                    return;
                }
                else if (response.Contains("error") ||
                        response.Contains("warning"))
                {
                    this.hasError = true;
                    return;
                }

                if (response.Contains(instFinish.ToLower()) ||
                    response.Contains("complete!!!".ToLower()) ||
                    response.Contains("**Instal".ToLower()))
                {

                    // The success message appears only if no error or warning chunk has been seen
                    // since the last booted fragment.
                    if (!this.hasError)
                    {
                        TraceHelper.Trace(changeSDCard);
                        CustomMessageBox.Show(changeSDCard, "Installation erfolgreich.");
                    }
                    else
                    {
                        TraceHelper.Trace(errorOnFlash);
                        CustomMessageBox.Show(errorOnFlash);
                    }
                }
            }
        }

        public Command CallIPCommand
        {
            get
            {
                    return new Command(() =>
                    {
                        #region Request IP-Adress

                        // Each read builds a new Command. The context keeps the console open, and
                        // its callback gives the console back to the handler whatever the result.
                        WorkerContext wc = new WorkerContext() { SilentMode = true, CloseConnetion = false };
                        wc.CallBack = (p) => this.conn.IsTunnled = true;
                        List<QueueItem> waitTasks = new List<QueueItem>();

                        QueueItem localIpCommand =
                            new QueueItem
                            {
                                BehaviourOnFail = TreatmentOnFail.Repeat,
                                ExpectResult = false,
                                ConfigurationDescription = string.Empty,
                                Connection = this.conn,
                                ExecuteSending =
                                                            a =>
                                                            {
                                                                // Logs in on the console and runs
                                                                // /usr/local/getipaddress.sh. The item is marked
                                                                // Repeat, and its success depends on the final wait.
                                                                this.conn.IsTunnled = false;

                                                                this.conn.Write("\n");
                                                                this.synchronizer.WaitOne(2000);
                                                                this.conn.Write($"{ML4CSettings.Default.rootName}\n");
                                                                this.synchronizer.WaitOne(2000);
                                                                this.conn.Write($"{this.DeviceCon.RootPw}\n");
                                                                this.synchronizer.WaitOne(2000);
                                                                this.conn.Write("/usr/local/getipaddress.sh\n");
                                                                return this.synchronizer.WaitOne(3000);
                                                            },

                                CallBackSending =
                                                            a =>
                                                            {
                                                                bool s = false;
                                                                string sf = string.Empty;
                                                                this.SetTrace(a.ToText());
                                                                // The address is the text from just after the first
                                                                // \n up to the next \r. With \n at index 30 and \r
                                                                // at index 42, characters 31 to 41 are taken. If no
                                                                // \r follows, or the line is empty, sf stays empty
                                                                // and the parse fails.
                                                                int beginstring = (a.ToText().IndexOf('\n')) + 1;
                                                                int endstring = a.ToText().IndexOf('\r', beginstring);

                                                                if (endstring > beginstring)
                                                                {
                                                                    sf = a.ToText().Substring(
                                                                        beginstring,
                                                                        endstring - beginstring);
                                                                }

                                                                // A valid IP address is stored, releases the waiting
                                                                // Write and returns true. Anything else sets n/a and
                                                                // returns false, so that chunk does not release the
                                                                // wait.
                                                                if (s = IPAddress.TryParse(sf, out IPAddress ip))
                                                                {
                                                                    this.DeviceCon.Address = sf;
                                                                    s = s && this.synchronizer.Set();
                                                                    CustomMessageBox.Show("Die Ip-Adresse konnte erfolgreich angerufen werden.", "Abrufen der IP-Adresse", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                                                    this.conn.IsTunnled = true;
                                                                    return s;
                                                                }
                                                                else
                                                                {
                                                                    this.DeviceCon.Address = na;
                                                                }

                                                                return s;
                                                            }
                            };


                        waitTasks.Add(localIpCommand);


                        wc.WorkerCommands.AddRange(waitTasks);

                        EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Publish(wc); 
                        #endregion
                    }, true);
            }
        }

        public Command SearchCommand
        {
            get
            {
                return new Command(this.ResetSearch, true);
            }
        }

        private void ResetSearch()
        {
            // Replaces both search models with new empty ones and notifies each, because these
            // auto-properties raise no change events themselves.
            this.Search = new MLogProModel();
            this.SearchCV = new MLog4CloudModel();
            this.NotifyPropertyChanged(nameof(this.SearchCV));
            this.NotifyPropertyChanged(nameof(this.Search));
        }

        #endregion

        public MLogProModel Search { get; set; }
        public MLog4CloudModel SearchCV {
            get;
            set;
        }

        public ExecutionTask ExeTask
        {
            get
            {
                return this.exeTask;
            }

            set
            {
                this.exeTask = value;
                this.NotifyPropertyChanged("ExeTask");
            }
        }
        public EthernetSettings Ethernet { get => this.ethernet;
            set { this.ethernet = value; this.NotifyPropertyChanged(nameof(this.Ethernet)); } }

        /// <summary>
        /// Plain auto-properties: replacing DeviceCon, DevicePara or ToolPara raises no change
        /// event. The queue items read these objects when they run.
        /// </summary>
        public DeviceConnection DeviceCon { get; set; }

        public DeviceParameter DevicePara { get; set; }

        public ToolParameter ToolPara { get; set; }

        public bool IsParamiziable
        {
            get
            {
                // The effective value requires both the stored flag and an open console.
                return this.isParamiziable && this.IsConnected;
            }

            set
            {
                this.isParamiziable = value;
                this.NotifyPropertyChanged("IsParamiziable");
            }
        }

        /// <summary>
        /// The setter raises no change event.
        /// </summary>
        public string SearchString
        {
            get
            {
                return this.searchString;
            }

            set
            {
                this.searchString = value;
            }
        }
        private string searchString;
        private bool? testResult;
        private EthernetSettings ethernet;
        #endregion
    }
}
