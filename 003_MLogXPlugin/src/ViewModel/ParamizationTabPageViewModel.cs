/*
 * A WPF view model for a production tab. It flashes a data logger through a J-Link probe, writes
 * manufacturing data over a serial line, and runs M-Bus, SD card and Ethernet ping tests. Each
 * task is a WorkerContext with a Step number, handed to the worker through FunctionEvent or
 * OnCommandSend. Progress comes back through WorkerContextChangedEvent and WorkerFinishedEvent,
 * and TaskFinishedHandler turns it into the colour of the ProductionStep button with the same
 * Step. Auto-production is a timer loop: each tick flashes, asks for a serial number and queues
 * all four contexts, and the last context's finished callback restarts the timer. SerialNumber
 * drives MacAddress, and both are saved to the settings after parameterisation.
 */
using MLogXPlugin.Properties;
using MLogXPlugin.ViewModel.DeviceImplementation;
using Ookii.Dialogs.Wpf;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Timer = System.Windows.Forms.Timer;
using SystemColors = System.Drawing.SystemColors;
using static BRADEZA.SolviMex.Extensions.EnumExtensions;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Controller.Segger;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Protocols.CommandBuilder;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Controls.WPF.Dialogs;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.Model.Production;
using DatabaseModel = BRADEZA.SolviMex.Core.Devices.DatabaseModel;
using Devices = BRADEZA.SolviMex.Core.Devices;
using MLogXModel = BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX.MLogXModel;
using BRADEZA.SolviMex.Core.Devices;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    /// Holds the test results, serial number, MAC text and status text that the page binds to, plus
    /// the timer that paces auto-production.
    /// </summary>
    public class ParamizationTabPageViewModel : TabPageViewModelBase
    {
        #region Fields

        #region Private

        /// <summary>
        /// Shared scratch field for ConfigureCommand and AutoProduction. Both getters clear it in a
        /// finally block, so it is null between reads and every read builds a new Command.
        /// </summary>
        private Command configureCommand;

        /// <summary>
        /// Each test result starts as TestNeutral and goes back to it whenever the matching test
        /// context is built.
        /// </summary>
        private string ethernetTestResult = MLogXCommands.TestNeutral;

        /// <summary>
        /// Normally derived from SerialNumber by CreateMAC, but the constructor overwrites it
        /// afterwards with the last saved address.
        /// </summary>
        private string macAddress;
        private string mBusTestResult = MLogXCommands.TestNeutral;

        private uint serialNumber;

        private string sDCardTestResult = MLogXCommands.TestNeutral;

        private Command testingEthernetCommand;

        private Command testingMBUSCommand;

        private Command testingSDCardCommand;

        #region Autoproduction

        /// <summary>
        /// While auto-production is on, this timer ticks every 1500 ms. Timer_Tick stops it for the
        /// length of each attempt.
        /// </summary>
        private Timer timer;

        private bool isRunning;

        /// <summary>
        /// Built once and cached, unlike the configure and test commands.
        /// </summary>
        private Command flashFirmwareCommand;

        #endregion Autoproduction

        #region CloudCommunication

        private ActionCommand<int> fileBrowserCommand;

        /// <summary>
        /// Backing field of StText, the operator hint shown while flashing.
        /// </summary>
        private string stText;

        #endregion CloudCommunication

        #endregion Private

        #region Publics

        /// <summary>
        /// Static, so every instance shares it. The constructor sets it to the file name that
        /// ScanFile looks for to pick the target drive, and that CopyFirmware deletes before
        /// copying.
        /// </summary>
        public static string SearchFor = string.Empty;

        #endregion Publics

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Order matters here: the SerialNumber setter derives a MAC through CreateMAC, and the
        /// next assignment replaces it with the saved MAC. Both worker events call
        /// TaskFinishedHandler on the UI thread.
        /// </summary>
        public ParamizationTabPageViewModel()
        {
            EventAggregatorHelper.Current.GetEvent<WorkerContextChangedEvent>()
                      .Subscribe(TaskFinishedHandler, ThreadOption.UIThread);

            EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>()
                .Subscribe(TaskFinishedHandler, ThreadOption.UIThread);

            SerialNumber = Settings.Default.LastSeriennummer;
            MacAddress = Settings.Default.LastMacAddress;

            // Writes the InDatabase description into the settings on every construction; the
            // setter does not save them.
            Storing = Storing.InDatabase;

            Cfg = new SeggerConfig();
            SearchFor = "firmware.bin";

            timer = new Timer();
            Buttons = new ObservableCollection<ProductionStep>();
            // Building the buttons calls each context factory, which also resets all three test
            // results to TestNeutral.
            CreateButtons();
        }

        #endregion Constructors

        #region Methods

        #region Autoproduction

        /// <summary>
        /// Runs the whole probe sequence: find one USB probe, open it, select the controller, halt,
        /// erase, download the bootloader to address 0, reset, run, then copy the firmware. Returns
        /// true only when the bootloader download and the firmware copy both succeed.
        /// </summary>
        private bool Flash()
        {
            #region Fields

            var result = false;
            var deviceInfo = new JLINKARM_EMU_CONNECT_INFO();
            var flasher = new SeggerProgrammer();

            #endregion Fields

            TraceHelper.Trace(string.Empty);
            try
            {
                // Asks for at most one USB probe. When none is found, Connection stays 0 and the
                // method returns false without touching the target.
                flasher._JLINKARM_EMU_GetList(JLINKARM_HostIFs.JLINKARM_HOSTIF_USB, ref deviceInfo, 1);
                if (deviceInfo.Connection > 0)
                {
                    //Wird benötigt um den JLinkARM zu finden
                    if (flasher._JLINKARM_EMU_SelectByUSBSN((int)deviceInfo.Serialnumber) < 0)
                    {
                        return false;
                    }

                    // Opens the probe only if it is not already open; the finally block closes it
                    // again.
                    if (!flasher._JLINKARM_IsOpen() && !flasher._JLINKARM_Open())
                    {
                        TraceHelper.Trace($"Verbindung zu JLink Flasher {deviceInfo.Serialnumber} konnte nicht hergestellt werden.{Environment.NewLine}");
                        return false;
                    }

                    // The controller name comes from the settings; if the probe rejects it, the
                    // method stops with a trace message.
                    var controllerType = Settings.Default.ControllerType;

                    if (!flasher._JLINKARM_SelectDevice(controllerType))
                    {
                        TraceHelper.Trace($"Der Controller {controllerType} konnte nicht ausgewählt werden.{Environment.NewLine}");
                        return false;
                    }

                    flasher._JLINKARM_TIF_Select(1);
                    flasher._JLINKARM_SetSpeed(4000);

                    Thread.Sleep(500);
                    if (!flasher._JLINKARM_IsHalted())
                    {
                        flasher._JLINKARM_Halt();
                    }

                    // The erase and download run only when the probe reports a connected target.
                    // Otherwise an operator message box appears, but only outside auto-production,
                    // so the timer loop never waits on a dialog.
                    if (flasher._JLINK_EMU_IsConnected())
                    {
                        if (flasher._JLINKARM_Connect() >= 0)
                        {
                            if (!flasher._JLINKARM_IsHalted())
                            {
                                // At this point result holds the latest Halt outcome. It is
                                // overwritten later by another Halt or by the bootloader download.
                                result = (flasher._JLINKARM_Halt());
                            }
                            TraceHelper.Trace($"Stelle Verbindung zu Gerät her: JLink Flasher {deviceInfo.Serialnumber}{Environment.NewLine}");

                            flasher._JLINKARM_Reset();
                            if (!flasher._JLINKARM_IsHalted())
                            {
                                result = (flasher._JLINKARM_Halt());
                            }

                            TraceHelper.Trace($"Lösche Flash{Environment.NewLine}");
                            // After erasing, the bootloader is written at address 0 and the target
                            // is reset, then started with Go. CopyFirmware runs only if result is
                            // still true at that point.
                            if (flasher._JLINKARM_Erase() >= 0)
                            {
                                TraceHelper.Trace($"Übertrage Bootloader{Environment.NewLine}");
                                result = flasher._JLINK_DownloadFile(Cfg.BootLoaderFile, 0x0);
                                Thread.Sleep(500);
                                flasher._JLINKARM_Reset();
                            }
                            flasher._JLINKARM_Go();
                            if (result)
                            {
                                TraceHelper.Trace($"Firmware {Cfg.FirmwareFile} wird übertragen. {Environment.NewLine}");
                                result = CopyFirmware();
                            }
                        }

                        // Reached whether or not Connect succeeded, so a connected target is
                        // always reset and restarted before the probe is closed.
                        TraceHelper.Trace($"Datenlogger wird neugestartet.{Environment.NewLine}");
                        flasher._JLINKARM_Reset();
                        flasher._JLINKARM_Go();
                    }
                    else if (!IsRunning)
                    {
                        CustomMessageBox.Show("Keine Verbindung zum Zielgerät", "",
                           MessageBoxButton.OK,
                           MessageBoxImage.Hand
                          );
                    }
                }
            }
            catch (Win32Exception)
            {
                // ignored
            }
            finally
            {
                // Closes the probe even when an earlier step returned early; Dispose runs only on
                // paths that leave the try normally or through the swallowed Win32Exception.
                if (flasher._JLINKARM_IsOpen())
                {
                    flasher._JLINKARM_Close();
                }
            }

            flasher.Dispose();

            // After a swallowed Win32Exception, the caller gets whatever result held when the
            // exception was thrown.
            return result;
        }

        #endregion Autoproduction

        #region ParametierungPage

        /// <summary>
        /// Each read returns a new Command bound to SendManufacturingInformation; the field is
        /// reset to null after returning.
        /// </summary>
        public Command ConfigureCommand
        {
            get
            {
                try
                {
                    configureCommand = new Command(SendManufacturingInformation, true);
                    return configureCommand;
                }
                finally
                {
                    configureCommand = null;
                }
            }
        }

        #region Autoproduction

        /// <summary>
        /// Set from timer.Enabled after each AutoProduction toggle. Flash reads it to suppress its
        /// "no connection" message box.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
                NotifyPropertyChanged(nameof(IsRunning));
            }
        }

        public Command FlashFirmwareCommand
        {
            get
            {
                if (flashFirmwareCommand == null)
                {
                    // The command publishes one WorkerContext with Step 0, which matches no
                    // button, so TaskFinishedHandler leaves the button colours alone while it
                    // runs.
                    flashFirmwareCommand = new Command(
                        () =>
                        {
                            var workerContext = new WorkerContext
                            {
                                Step = 0,
                                SilentMode = true
                            };
                            // A single item that expects no reply and is skipped on failure. Its
                            // Execute delegate does the whole flash and reports success through
                            // its return value.
                            workerContext.WorkerCommands.Add(new QueueItem(0, ExecutionState.Queued)
                            {
                                ExpectResult = false,
                                BehaviourOnFail = TreatmentOnFail.Skip,
                                Execute = () =>
                                {
                                    try
                                    {
                                        StText = "Bitte Programmierschnittstelle aufsetzen";
                                        var result = Flash();
                                        if (result)
                                        {
                                            StText = "Adapter kann entfernt werden.";
                                            // After a successful flash, the item blocks 9 s with
                                            // the removal hint shown before tracing the restart.
                                            System.Threading.Thread.Sleep(9000);
                                            TraceHelper.Trace("Datenlogger wurde neugestartet." + Environment.NewLine);
                                        }

                                        return result;
                                    }
                                    finally
                                    {
                                        // Clears the hint whether Flash succeeded, failed or
                                        // threw.
                                        StText = string.Empty;
                                    }
                                },
                                WaitTimeForNextItem = 150
                            });
                            EventAggregatorHelper.Current.GetEvent<FunctionEvent>()
                          .Publish(workerContext);
                        }, true);
                }
                return flashFirmwareCommand;
            }
        }

        /// <summary>
        /// One ProductionStep per test. TaskFinishedHandler finds a button by matching its Step
        /// against a context's Step.
        /// </summary>
        public ObservableCollection<ProductionStep> Buttons { get; }

        private void CreateButtons()
        {
            Buttons.Clear();
            // The list is sorted by Step, so the buttons appear in the order parameterisation
            // (10), SD card (11), M-Bus (12), Ethernet (13).
            var elements = new List<ProductionStep>
            {
                new ProductionStep {Context = TestingMBus()},
                new ProductionStep {Context = TestingSDCard()},
                new ProductionStep {Context = TestEthernetPing()},
                new ProductionStep {Context = SetManufacturingInformation()},
            }.OrderBy(y => y.Step);

            Buttons.AddRange(elements);
        }

        /// <summary>
        /// A toggle: the first execution starts the 1500 ms timer and attaches Timer_Tick;
        /// executing again while IsRunning is true detaches the handler and stops it. The finally
        /// clears configureCommand, so each read builds a fresh Command.
        /// </summary>
        public Command AutoProduction
        {
            get
            {

                try
                {
                    if (configureCommand == null)
                    {
                        configureCommand = new Command(
                          () =>
                          {
                              try
                              {
                                  if (!IsRunning)
                                  {
                                      StText = "Bitte Programmierschnittstelle aufsetzen";
                                      timer.Interval = 1500;
                                      timer.Tick += Timer_Tick;
                                      timer.Start();
                                  }
                                  else
                                  {
                                      StText = string.Empty;
                                      timer.Tick -= Timer_Tick;
                                      timer.Stop();
                                  }
                                  // IsRunning mirrors the timer, so a failed Start leaves it
                                  // false. Any exception in the toggle is swallowed.
                                  IsRunning = timer.Enabled;
                              }
                              catch
                              {
                                  // ignored
                              }

                          }, true);
                    }
                    return configureCommand;
                }
                finally
                {
                    configureCommand = null;
                }
            }
        }

        /// <summary>
        /// One auto-production attempt. Flash the target, ask for a serial number, then queue
        /// parameterisation and the three tests. The timer is restarted either in the finally block
        /// or later by the Ethernet context's callback, never both.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            StText = "Bitte Programmierschnittstelle aufsetzen";
            bool disposeTimer = false;

            try
            {
                // Stopping first keeps further ticks from arriving while Flash and the dialog
                // block.
                timer.Stop();

                // disposeTimer means "do not restart in finally". It becomes true only if Flash
                // succeeds and the serial-number dialog yields a number.
                if (disposeTimer = Flash())
                {
                    StText = "Interface kann abgenommern werden";
                    TraceHelper.Trace("Flash des Controllers erfolgreich." + Environment.NewLine);
                    bool? dialogResult = false;
                    string sn = string.Empty;
                    uint number = 0;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var dialog = new SeriennummerDialog(false) { Topmost = true };
                        dialogResult = dialog.ShowDialog();

                        if (dialogResult != true)
                        {
                            // A cancelled dialog executes a fresh AutoProduction command. Because
                            // IsRunning is still true, that command detaches Timer_Tick and stops
                            // auto-production; the test results and button colours are then reset.
                            AutoProduction.DoExecute(null);
                            ResetTestStates();
                            return;
                        }

                        sn = dialog.SerialNumber;
                    }));

                    // Example: OK with text 20000123 parses and the tasks are queued. An empty or
                    // non-numeric entry leaves disposeTimer false, so the finally restarts the
                    // timer and the next tick flashes again.
                    disposeTimer = dialogResult == true && !string.IsNullOrEmpty(sn) && uint.TryParse(sn, out number);
                    if (disposeTimer)
                    {
                        // Setting SerialNumber also regenerates MacAddress, which
                        // SetManufacturingInformation reads while building its commands on the
                        // next line.
                        SerialNumber = number;

                        List<BasicWorkerContext> tasks = new List<BasicWorkerContext>();

                        tasks.Add(SetManufacturingInformation());
                        tasks.Add(TestingMBus());
                        tasks.Add(TestingSDCard());
                        tasks.Add(TestEthernetPing());

                        // TestEthernetPing has the highest Step (13), so its finished callback
                        // restarts the timer for the next device.
                        var lastCommand = tasks.WhereMax(y => y.Step);
                        lastCommand?.FinishedCallBack.Add(
                                  (state) =>
                                  {
                                      timer.Start();
                                  });

                        // Forces every command back to Queued. TaskFinishedHandler then colours
                        // each button from its context's state before anything is sent.
                        tasks.Iterate(x => x.WorkerCommands.Iterate(y => y.State = ExecutionState.Queued));

                        TaskFinishedHandler(tasks);
                        // Blocks 10 s before handing the four contexts to OnCommandSend.
                        Thread.Sleep(10000);

                        OnCommandSend(tasks);
                    }
                }
            }
            finally
            {
                if (!disposeTimer)
                {
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Returns the first ready drive whose root directory holds a file named SearchFor,
        /// compared case-insensitively, or null if no drive has one. Drives that are not ready are
        /// skipped.
        /// </summary>
        private DriveInfo ScanFile()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();

            foreach (var drive in drives)
            {
                if (drive.IsReady)
                {
                    var files = drive.RootDirectory.EnumerateFiles();
                    if (files.Any(r => r.Name.ToLower() == SearchFor.ToLower()))
                    {
                        return drive;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Copies Cfg.FirmwareFile onto the drive found by ScanFile. Returns false for an empty
        /// path, no drive, a missing firmware file or any exception.
        /// </summary>
        private bool CopyFirmware()
        {
            try
            {
                if (string.IsNullOrEmpty(Cfg.FirmwareFile))
                {
                    TraceHelper.Trace("Es wurde keine Firmware-Datei angegeben.");
                    return false;
                }
                var waitTime = 0;
                DriveInfo drive = null;
                
                // Polls up to 10 times, 500 ms apart, so the drive has about 5 s to appear. The
                // sleep runs even after a match.
                do
                {

                    drive = ScanFile();
                    Thread.Sleep(500);
                    waitTime++;
                } while (drive == null && waitTime < 10);

                if (drive == null)
                {
                    return false;
                }
                var fileName = drive.RootDirectory.FullName;

                // The existing SearchFor file on that drive is removed before the copy.
                var removeFile = Path.Combine(fileName, SearchFor);

                if (File.Exists(removeFile))
                {
                    TraceHelper.Trace($"{SearchFor} wird gelöscht.");
                    File.Delete(removeFile);
                }
                if (File.Exists(Cfg.FirmwareFile))
                {
                    TraceHelper.Trace($"Kopiere Firmware: {Cfg.FirmwareFile} nach {drive.RootDirectory.FullName} {Environment.NewLine}");
                    // The copy keeps the firmware file's own name. File.Copy does not overwrite,
                    // so an existing file of that name (other than SearchFor) throws, and the
                    // catch returns false.
                    var fName=new FileInfo(Cfg.FirmwareFile).Name??"";
                   
                    File.Copy(Cfg.FirmwareFile, Path.Combine(fileName, fName));
                    return true;
                }

                // Reached only when the firmware file does not exist; the copy message is traced,
                // but nothing is copied and the result is false.
                TraceHelper.Trace($"Kopiere Firmware: { Cfg.FirmwareFile}" +
                    $" nach { drive.RootDirectory.FullName}" +
                    $"{Environment.NewLine}");

                return false;
            }
            catch
            {
                return false;
            }
        }

        #endregion Autoproduction

        #region Publics

        /// <summary>
        /// The three result strings are TestNeutral, TestOK or TestFailure, set by the context
        /// factories, ReadData and the ping. The M-Bus failure text also carries the scan baud
        /// rate.
        /// </summary>
        public string EthernetTestResult
        {
            get
            {
                return ethernetTestResult;
            }
            set
            {
                ethernetTestResult = value;
                NotifyPropertyChanged(nameof(EthernetTestResult));
            }
        }

        public string MacAddress
        {
            get
            {
                return macAddress;
            }
            set
            {
                macAddress = value;
                NotifyPropertyChanged(nameof(MacAddress));
            }
        }

        public string MBusTestResult
        {
            get
            {
                return mBusTestResult;
            }
            set
            {
                mBusTestResult = value;
                NotifyPropertyChanged(nameof(MBusTestResult));
            }
        }

        public string SDCardTestResult
        {
            get
            {
                return sDCardTestResult;
            }
            set
            {
                sDCardTestResult = value;
                NotifyPropertyChanged(nameof(SDCardTestResult));
            }
        }

        /// <summary>
        /// Every assignment runs CreateMAC, so MacAddress follows the serial number, including the
        /// increment done after parameterisation.
        /// </summary>
        public uint SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                if (value < uint.MaxValue || 0 < value)
                {
                    serialNumber = value;
                    CreateMAC(value);
                    NotifyPropertyChanged(nameof(SerialNumber));
                }
            }
        }

        /// <summary>
        /// Like the M-Bus and SD card commands, the field is cleared in finally, so each read
        /// builds a new Command. Executing it publishes a freshly built context through
        /// FunctionEvent rather than OnCommandSend.
        /// </summary>
        public Command TestingEthernetCommand
        {
            get
            {
                try
                {
                    if (testingEthernetCommand == null)
                    {
                        testingEthernetCommand = new Command(
                          () =>
                          {
                              EventAggregatorHelper.Current.GetEvent<FunctionEvent>()
                          .Publish(TestEthernetPing());
                          }, true);
                    }
                    return testingEthernetCommand;
                }
                finally
                {
                    testingEthernetCommand = null;
                }
            }
        }

        #region CloudCommunication

        /// <summary>
        /// Index 1 picks the firmware file and index 2 the bootloader. Other indexes, a cancelled
        /// dialog or an empty name change nothing.
        /// </summary>
        public ActionCommand<int> FileBrowserCommand
        {
            get
            {
                if (fileBrowserCommand == null)
                {
                    fileBrowserCommand = new ActionCommand<int>(index =>
                    {
                        var fileDlg = new VistaOpenFileDialog();
                        if (fileDlg.ShowDialog() == true && !string.IsNullOrEmpty(fileDlg.FileName))
                        {
                            switch (index)
                            {
                                case 1:
                                    Cfg.FirmwareFile = fileDlg.FileName;
                                    break;

                                case 2:
                                    Cfg.BootLoaderFile = fileDlg.FileName;
                                    break;
                            }
                        }
                    });
                }
                return fileBrowserCommand;
            }
        }

        /// <summary>
        /// Publishes a new M-Bus context through FunctionEvent; rebuilt on each read like
        /// TestingEthernetCommand.
        /// </summary>
        public Command TestingMBUSCommand
        {
            get
            {
                try
                {
                    if (testingMBUSCommand == null)
                    {
                        testingMBUSCommand = new Command(
                            () =>
                            {
                                EventAggregatorHelper.Current.GetEvent<FunctionEvent>()
                                 .Publish(TestingMBus());
                            }, true);
                    }
                    return testingMBUSCommand;
                }
                finally
                {
                    testingMBUSCommand = null;
                }
            }
        }

        /// <summary>
        /// Publishes a new SD card context through FunctionEvent; rebuilt on each read like
        /// TestingEthernetCommand.
        /// </summary>
        public Command TestingSDCardCommand
        {
            get
            {
                try
                {
                    if (testingSDCardCommand == null)
                    {
                        testingSDCardCommand = new Command(
                            () =>
                            {
                                EventAggregatorHelper.Current.GetEvent<FunctionEvent>()
                                 .Publish(TestingSDCard());
                            }, true);
                    }
                    return testingSDCardCommand;
                }
                finally
                {
                    testingSDCardCommand = null;
                }
            }
        }

        /// <summary>
        /// Holds the bootloader and firmware paths that Flash and CopyFirmware read and
        /// FileBrowserCommand sets.
        /// </summary>
        public SeggerConfig Cfg { get; set; }

        /// <summary>
        /// Written from the Flash command's Execute delegate and from Timer_Tick to guide the
        /// operator.
        /// </summary>
        public string StText
        {
            get
            {
                return stText;
            }
            set
            {
                stText = value;
                NotifyPropertyChanged(nameof(StText));
            }
        }

        #endregion CloudCommunication

        #endregion Publics

        #region Methods

        #region Publics

        /// <summary>
        /// Create an array from the given mac-address-string.
        /// </summary>
        /// <param name="mac">String in format 01:02:03:04:05:06 or 01-02-03-04-05-06 or 0102.0304.0506 or not seperated.</param>
        /// <returns>Array with six bytes representing the given mac-address</returns>
        public byte[] GetMacArray(string mac)
        {
            if (string.IsNullOrEmpty(mac))
            {
                throw new ArgumentNullException(nameof(mac));
            }
            byte[] result = new byte[6];
            try
            {
                // Example: 01-02-03-04-05-06 splits into six hex parts. Each part is parsed whole,
                // so 1:2:3:4:5:6 is accepted too.
                var items = mac.Split(new char[] { ':', '-' });
                if (items.Length != 6)
                {
                    items = mac.Split(new char[] { '.' });
                    if (items.Length == 3)
                    {
                        // Example: 0102.0304.0506 gives groups 0102, 0304 and 0506, each split
                        // into a high and a low byte.
                        for (var i = 0; i < 3; i++)
                        {
                            result[i * 2] = byte.Parse(items[i].Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                            result[(i * 2) + 1] = byte.Parse(items[i].Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                    else
                    {
                        // Any other text is read as 12 unseparated hex digits. Characters after
                        // the twelfth are ignored, and a shorter string fails.
                        for (var i = 0; i < 12; i = i + 2)
                        {
                            result[i / 2] = byte.Parse(mac.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < 6; i++)
                    {
                        result[i] = byte.Parse(items[i], System.Globalization.NumberStyles.HexNumber);
                    }
                }
            }
            catch
            {
                // Every parse or substring failure is rethrown as ArgumentException, with the
                // input in the message.
                throw new ArgumentException("Argument doesn't have the correct format: " + mac, nameof(mac));
            }
            return result;
        }

        public override bool ModelHasError()
        {
            return false;
        }

        /// <summary>
        /// Builds the M-Bus test as Step 12: one SND_NKE frame for address 254, sent at the scan
        /// baud rate. The reply goes to ReadData, where a valid one-byte acknowledgement marks the
        /// test OK.
        /// </summary>
        public WorkerContext TestingMBus()
        {
            MBusTestResult = MLogXCommands.TestNeutral;

            WorkerContext result = new WorkerContext()
            {
                Step = 12,
                WorkerCommands =
                {
                    new QueueItem(1, ExecutionState.Queued)
                    {
                        Transmission = MBusCommandBuilder.CreateSnd_Nke(254),
                        CallBackSending = ReadData,
                        WaitTimeForNextItem = 75,
                        Connection=new SerialConnection(Settings.Default.ComDescription,Settings.Default.ScanBaudrate),
                        ConfigurationDescription = "Teste MBus"
                    }

                }
            };
            return result;
        }

        /// <summary>
        /// Builds the SD card test as Step 11: the SD test command plus CRLF at 115200 baud.
        /// ReadData judges the text reply.
        /// </summary>
        public WorkerContext TestingSDCard()
        {
            SDCardTestResult = MLogXCommands.TestNeutral;

            WorkerContext result = new WorkerContext()
            {
                Step = 11,
                WorkerCommands =
                {
                    new QueueItem(1, ExecutionState.Queued)
                    {
                        Transmission = (MLogXCommands.TestSDKarte+"\r\n").ToBytes(),
                        CallBackSending = ReadData,
                        WaitTimeForNextItem = 75,
                        Connection=new SerialConnection(Settings.Default.ComDescription,115200),
                        ConfigurationDescription = "Teste SD-Karte"
                    }

                }
            };
            return result;
        }

        /// <summary>
        /// Shared reply callback for every serial item on this page, so one reply can update the
        /// M-Bus result, the SD card result or the database. The returned bool tells the worker
        /// whether the item succeeded.
        /// </summary>
        internal bool ReadData(byte[] data)
        {
            bool result = false;
            // A one-byte reply is an M-Bus acknowledgement; one that fails validation fails the
            // test.
            if (data.Length == 1)
            {
                // A valid acknowledgement returns true straight away and skips the text parsing
                // below.
                using (MBusInterpreter interpreter = new MBusInterpreter())
                {
                    if (result = interpreter.Validate(data))
                    {
                        MBusTestResult = MLogXCommands.TestOK;
                    }
                    else
                    {
                        MBusTestResult = MLogXCommands.TestFailure + " Baudrate: " + Settings.Default.ScanBaudrate.ToString() + " Baud";
                        return false;
                    }
                }
            }

            if (!result)
            {
                // Any reply that is not a valid one-byte acknowledgement is parsed as
                // CRLF-separated text, with empty lines dropped.
                var text = data.ToText();
                var lines = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                // A reply succeeds when it has a non-empty line and its first line reports no
                // TransmitFailure.
                result = lines.Any() && !lines.First().ToUpper().Contains(MLogXCommands.TransmitFailure);

                // Only replies whose first line contains "frei" update the SD card result; a reply
                // of line breaks only leaves it as it is.
                if (lines.Any() && lines[0].Contains("frei"))
                {
                    if (result)
                    {
                        SDCardTestResult = MLogXCommands.TestOK;
                    }
                    else
                    {
                        SDCardTestResult = MLogXCommands.TestFailure;
                    }
                }

                // Only a reply of exactly 24 non-empty lines is stored as a device record; replies
                // of any other length store nothing.
                if (lines.Length == 24)
                {
                    MLogXModel model = new MLogXModel();
                    string fwVersion = lines.Where(x => x.Contains(MLogXCommands.FirmwareVersion)).FirstOrDefault(); ;
                    if (!string.IsNullOrEmpty(fwVersion))
                    {
                        // Takes the text after the key and one separator character, so the line
                        // must start with the key. For a 2-character key and the line XY:1.2,
                        // Substring(3, 3) gives 1.2.
                        fwVersion = fwVersion.Substring(MLogXCommands.FirmwareVersion.Length + 1, fwVersion.Length - 1 - MLogXCommands.FirmwareVersion.Length);
                    }

                    string hardwareVersion = lines.Where(x => x.Contains(MLogXCommands.HardwareVersion)).FirstOrDefault(); ;
                    if (!string.IsNullOrEmpty(hardwareVersion))
                    {
                        hardwareVersion = hardwareVersion.Substring(MLogXCommands.HardwareVersion.Length + 1, hardwareVersion.Length - 1 - MLogXCommands.HardwareVersion.Length);
                    }

                    string snumber = lines.Where(x => x.Contains(MLogXCommands.Serialnumber)).FirstOrDefault(); ;
                    if (!string.IsNullOrEmpty(snumber))
                    {
                        snumber = snumber.Substring(MLogXCommands.Serialnumber.Length + 1, snumber.Length - 1 - MLogXCommands.Serialnumber.Length);
                    }
                    model.FWVersion = fwVersion;
                    model.Inserted=DateTime.Now;
                    model.HWVersion = hardwareVersion;
                    model.SerialNumber = snumber;
                    model.User = Environment.UserName;
                    // Each such reply inserts or updates one record, stamped with the local time
                    // and the Windows user name.
                    using (var repository = new BRADEZA.SolviMex.Core.Devices.AccessInterfaces.MLogXRepository(DatabaseAbstraction.ConnectionString))
                    {
                        repository.InsertOrUpdate(model);
                    }
                }
            }
            return result;
        }

        #endregion Publics

        #region Private

        /// <summary>
        /// Reads and writes MainViewModel.comment directly rather than keeping its own value.
        /// </summary>
        public string Comment
        {
            get
            {
                return MainViewModel.comment;
            }
            set
            {
                MainViewModel.comment = value;
                NotifyPropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// The getter parses the setting as an enum name and falls back to InDatabase when parsing
        /// fails. The setter stores the value's description and does not save the settings.
        /// </summary>
        public Storing Storing
        {
            get
            {
                return Enum.TryParse<Storing>(Settings.Default.StorigTo, out var result) ? result : Storing.InDatabase;
            }
            set
            {
                Settings.Default.StorigTo = value.GetEnumDescription();
                NotifyPropertyChanged(nameof(Storing));
            }
        }

        /// <summary>
        /// Builds the MAC from the fixed prefix 00:25:F3: plus three bytes taken from the serial
        /// number minus 20000000.
        /// </summary>
        private void CreateMAC(uint number)
        {
            if (number > uint.MaxValue || 0 > number)
            {
                return;
            }

            // The first two characters of the hex string are skipped and a colon is added after
            // each odd index except the last.
            var hexString = ((int)number - 20000000).ToHexString();
            var sb = new StringBuilder
            {
                Capacity = 8
            };
            // Example: if the hex string is 00ABCDEF, indexes 2 to 7 yield AB:CD:EF, giving
            // 00:25:F3:AB:CD:EF.
            for (var i = 2; i < hexString.Length; i++)
            {
                sb.Append(hexString[i]);

                if (i % 2 == 1 && i < hexString.Length - 1)
                {
                    sb.Append(":");
                }
            }
            MacAddress = "00:25:F3:" + sb.ToString();
        }

        /// <summary>
        /// Marks all buttons white, then sends only the parameterisation context.
        /// </summary>
        private void SendManufacturingInformation()
        {
            Buttons.Iterate(x => x.BackColor = Color.White);
            OnCommandSend(new List<BasicWorkerContext>
            {
                SetManufacturingInformation()
            });
        }

        /// <summary>
        /// Builds Step 10: serial commands for MAC, build year, serial number and FTP port, each of
        /// which raises an error on failure. A local item then resets the results and advances the
        /// serial number, and an optional cloud item follows. Transmissions are built from the
        /// current values, so the increment does not change them.
        /// </summary>
        private WorkerContext SetManufacturingInformation()
        {
            WorkerContext result = new WorkerContext() { Step = 10 };

            result.WorkerCommands.Add(new QueueItem(1, ExecutionState.Queued)
            {
                Transmission = ("system.ggg.MAC=" + MacAddress + "\r\n").ToBytes(),
                CallBackSending = ReadData,
                WaitTimeForNextItem = 75,
                BehaviourOnFail = TreatmentOnFail.RaiseError,
                Connection = new SerialConnection(Settings.Default.ComDescription, 115200),
                ConfigurationDescription = "Parametiere Mac: " + MacAddress
            });

            // Only the last two digits of the four-digit year are sent.
            var yearTransmitData = DateTime.Now.Year.ToString();
            result.WorkerCommands.Add(new QueueItem(2, ExecutionState.Queued)
            {
                Transmission = ("system.ggg.bj=" + yearTransmitData.Substring(2, 2) + "\r\n").ToBytes(),
                CallBackSending = ReadData,
                WaitTimeForNextItem = 75,
                BehaviourOnFail = TreatmentOnFail.RaiseError,
                Connection = new SerialConnection(Settings.Default.ComDescription, 115200),
                ConfigurationDescription = "Parametriere Baujahr: " + yearTransmitData
            });

            result.WorkerCommands.Add(new QueueItem(2, ExecutionState.Queued)
            {
                Transmission = ("system.ggg.sn=" + SerialNumber.ToString() + "\r\n").ToBytes(),
                CallBackSending = ReadData,
                WaitTimeForNextItem = 75,
                BehaviourOnFail = TreatmentOnFail.RaiseError,
                Connection = new SerialConnection(Settings.Default.ComDescription, 115200),
                ConfigurationDescription = $"Parametriere Seriennummer: {SerialNumber}"
            });
            // Sets the FTP port to 21, in silent mode with a 2000 ms wait before the next item.
            result.WorkerCommands.Add(new QueueItem(4, ExecutionState.Queued)
            {
                Transmission = ((MLogXCommands.FtpPort) + "=21\r\n").ToBytes(),
                CallBackSending = ReadData,
                WaitTimeForNextItem = 2000,
                SilentMode = true,
                BehaviourOnFail = TreatmentOnFail.RaiseError,
                Connection = new SerialConnection(Settings.Default.ComDescription, 115200),
                ConfigurationDescription = $"Parametriere Seriennummer: {SerialNumber}"
            });

            // A local item with no transmission that prepares for the next device.
            result.WorkerCommands.Add(new QueueItem(3, ExecutionState.Queued)
            {
                WaitTimeForNextItem = 75,
                ExpectResult = false,
                Execute = () =>
                {
                    EthernetTestResult = MLogXCommands.TestNeutral;
                    SDCardTestResult = MLogXCommands.TestNeutral;
                    MBusTestResult = MLogXCommands.TestNeutral;

                    // Incrementing goes through the setter, so MacAddress advances too. Both are
                    // saved so the next session starts from them.
                    SerialNumber++;
                    Settings.Default.LastSeriennummer = SerialNumber;
                    Settings.Default.LastMacAddress = MacAddress;
                    Settings.Default.Save();
                    return true;
                },
                ConfigurationDescription = "Resette die Testresultate"
            });
            // Added only in cloud production mode. The item reads SerialNumber when it runs, not
            // when it is built, and it may be cancelled or skipped.
            if (AccessManager.Instance.IsCloud && AccessManager.Instance.IsProduction)
            {
                result.WorkerCommands.Add(
                new QueueItem
                {
                    Execute = () =>
                    {
                        EventAggregatorHelper.Current.GetEvent<CloudUpdateEvent>().Publish(SerialNumber);
                        return true;
                    },
                    SilentMode = true,
                    BehaviourOnFail = TreatmentOnFail.Skip,
                    CanCancel = true
                });
            }

            return result;
        }

        /// <summary>
        /// Neutral results plus the system control colour on all buttons; this is the state shown
        /// after a cancelled auto-production dialog.
        /// </summary>
        private void ResetTestStates()
        {
            EthernetTestResult = MLogXCommands.TestNeutral;
            SDCardTestResult = MLogXCommands.TestNeutral;
            MBusTestResult = MLogXCommands.TestNeutral;
            foreach (var item in Buttons)
            {
                item.BackColor = SystemColors.Control;
            }
        }

        /// <summary>
        /// Accepts either a single context or a List of contexts. Anything else is ignored, and
        /// each list entry is handled recursively.
        /// </summary>
        private void TaskFinishedHandler(object o)
        {
            if (o is BasicWorkerContext)
            {
                // Negative steps and steps without a button are ignored, so Step 0 from
                // FlashFirmwareCommand changes no colour.
                if (((BasicWorkerContext)o).Step < 0)
                {
                    return;
                }
                BasicWorkerContext historyItem = (BasicWorkerContext)o;
                var actElement = Buttons.Where(x => x.Step == historyItem.Step).FirstOrDefault();
                if (actElement == null)
                {
                    return;
                }

                // Queued shows white, Running gold, Finished green, Aborted or Failed salmon, and
                // any other state the system control colour.
                switch (historyItem.ExexutionState)
                {
                    case ExecutionState.Queued:
                        actElement.BackColor = Color.White;
                        break;

                    case ExecutionState.Running:
                        actElement.BackColor = Color.Gold;
                        break;

                    case ExecutionState.Finished:
                        actElement.BackColor = Color.PaleGreen;
                        break;

                    case ExecutionState.Aborted:
                    case ExecutionState.Failed:
                        actElement.BackColor = Color.DarkSalmon;
                        break;

                    default:
                        actElement.BackColor = SystemColors.Control;
                        break;
                }
            }
            else if (o is List<BasicWorkerContext>)
            {
                (o as List<BasicWorkerContext>).ForEach(y =>
                {
                    TaskFinishedHandler(y);
                });
            }
        }

        /// <summary>
        /// Builds Step 13: one local item that pings the device and returns true only when the ping
        /// succeeds. It is skipped on failure.
        /// </summary>
        private WorkerContext TestEthernetPing()
        {
            EthernetTestResult = MLogXCommands.TestNeutral;

            WorkerContext result = new WorkerContext()
            {
                Step = 13,
                WorkerCommands =
                {
                    new QueueItem(3, ExecutionState.Queued)
                    {
                        WaitTimeForNextItem = 75,
                        ExpectResult = false,
                        BehaviourOnFail = TreatmentOnFail.Skip,
                        Execute = () =>
                        {
                            // The address comes from AppWideValue.EthIp if set, otherwise from the
                            // first comma-separated entry of the NetworkAdress setting.
                            string strAddIp = AppWideValue.EthIp;

                            if (string.IsNullOrEmpty(strAddIp))
                            {
                                strAddIp = Settings.Default.NetworkAdress.Split(',')[0].Trim();
                            }

                            Ping pingSender = new Ping();
                            PingOptions options = new PingOptions
                            {
                                DontFragment = true,
                            };

                            //zu sendende Packet-Daten
                            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                            // 32 ASCII bytes sent with DontFragment and a 5000 ms timeout.
                            byte[] buffer = Encoding.ASCII.GetBytes(data);

                            //Timeout in Millisekunden
                            int timeout = 5000;
                            try
                            {
                                TraceHelper.Trace("Setze Ping zu Host. " + strAddIp + " ab." + Environment.NewLine);
                                var reply = pingSender.Send(strAddIp, timeout, buffer, options);

                                if (reply.Status == IPStatus.Success)
                                {
                                    EthernetTestResult = MLogXCommands.TestOK;
                                }
                                else
                                {
                                    EthernetTestResult = MLogXCommands.TestFailure;
                                }
                            }
                            catch (ArgumentException)
                            {
                                // Every exception type leads to the same message box, which shows
                                // the whole NetworkAdress setting, and marks the test as failed.
                                CustomMessageBox.Show("Ziel " + Settings.Default.NetworkAdress + " ist nicht erreichbar. \nBitte überprüfen sie die Zieladresse.", "Fehler beim Erreichen des Ziels",
                               MessageBoxButton.OK,
                               MessageBoxImage.Hand
                              );
                                EthernetTestResult = MLogXCommands.TestFailure;
                            }
                            catch (PingException)
                            {
                                CustomMessageBox.Show("Ziel " + Settings.Default.NetworkAdress + " ist nicht erreichbar. \nBitte überprüfen sie die Zieladresse.", "Fehler beim Erreichen des Ziels",
                               MessageBoxButton.OK,
                               MessageBoxImage.Hand
                                 );

                                EthernetTestResult = MLogXCommands.TestFailure;
                            }
                            catch (Exception)
                            {
                                CustomMessageBox.Show("Ziel " + Settings.Default.NetworkAdress + " ist nicht erreichbar. \nBitte überprüfen sie die Zieladresse.", "Fehler beim Erreichen des Ziels",
                               MessageBoxButton.OK,
                               MessageBoxImage.Hand
                             );
                                EthernetTestResult = MLogXCommands.TestFailure;
                            }
                            finally
                            {
                                pingSender.Dispose();
                            }
                            // The return value comes from the result text, so an exception also
                            // yields false.
                            return EthernetTestResult == MLogXCommands.TestOK;
                        },
                        ConfigurationDescription = "Überprüfe die Ereichbarkeit zum Gerät."
                    }
                }
            };
            return result;
        }

        #endregion Private

        #endregion Methods

        #endregion ParametierungPage

        #endregion Methods
    }
}
