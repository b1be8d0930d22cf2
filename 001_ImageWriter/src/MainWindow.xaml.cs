/*
 * Lists removable USB volumes by drive letter and writes a chosen image file to the disk behind
 * the selected letter, on a background thread. GetLetter builds the phy map from lower-cased
 * volume root to lower-cased physical drive string. It fills Letters only with volumes whose
 * physical drive is a WMI USB disk of nonzero size. The write handler looks up Selected in that
 * map, dismounts sibling volumes if needed and runs dd.WriteDrive. Progress events update bound
 * properties while CloseAble blocks closing. The image path lives in user settings, so it persists
 * across runs.
 */
using ImageWriter.Properties;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.DiskAcces;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.Windows.DiskAcces;
using BRADEZA.SolviMex.Extensions;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ImageWriter
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// The command is created on first access and cached in fileBrowserCommand, so bindings
        /// always see the same instance.
        /// </summary>
        public Command FileBrowserCommand { get { if (this.fileBrowserCommand == null) { this.fileBrowserCommand = new Command(this.SetExportPath, 1 == 1); } return this.fileBrowserCommand; } }
        /// <summary>
        /// Every assignment is written to the user settings and saved at once, so a chosen image
        /// path survives a restart.
        /// </summary>
        public string LocalPath { get { return Settings.Default.ConfigPath; } set { Settings.Default.ConfigPath = value; Settings.Default.Save(); this.NotifyPropertyChanged("LocalPath"); } }
        /// <summary>
        /// If the dialog is cancelled, LocalPath keeps its previous value.
        /// </summary>
        private void SetExportPath(object param)
        {
            var dlg = new VistaOpenFileDialog();
            if (dlg.ShowDialog() == true)
            {
                this.LocalPath = dlg.FileName;
            }
        }
        private Command fileBrowserCommand;
        private bool closeAble = true;

        public MainWindow()
        {
            // Letters must exist before GetLetter runs, because GetLetter appends to it without
            // creating it.
            Letters = new ObservableCollection<string>();
            Selected = string.Empty;
            ThemeHelper.SwitchTheme(ControlSettings.Default.ThemePath);
            this.InitializeComponent();
            this.DataContext = this;
            var configPath = new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
            // phy, diskAccess and dd are created before GetLetter, which clears and fills phy; dd
            // wraps the same IDiskAccess for later writes.
            this.phy = new Dictionary<string, string>();
            this.diskAccess = new Win32DiskAccess();
            this.dd = new Disk(this.diskAccess);
            this.GetLetter();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetPhys()
        {
            string containingDrive = string.Empty;
            var driveLetter = Selected;
            if (!string.IsNullOrEmpty(driveLetter))
            {
                // Each matching removable drive overwrites containingDrive, so the physical drive
                // of the last match is returned. If Selected is empty or nothing matches, an empty
                // string is returned.
                foreach (var device in DriveInfo.GetDrives().Where(s => s.DriveType == DriveType.Removable && s.Name.ToLower().Contains(driveLetter.ToLower())).ToArray())
                {
                    containingDrive =
                        BRADEZA.SolviMex.Core.Windows.DiskAcces.VolumeInfo.GetPhysicalDriveStrings(device).FirstOrDefault();
                }
            }
            return containingDrive;
        }

        public Command GetComPortCommand
        {
            get
            {
                if (this.getComPortCommand == null)
                {
                    // GetLetter clears phy itself but only appends to Letters, so the refresh
                    // clears Letters first to avoid duplicate entries.
                    this.getComPortCommand = new Command(() =>
                    {
                        Letters.Clear();
                        this.GetLetter();
                    }, 1 == 1);
                }
                return this.getComPortCommand;
            }
        }

        private Command getComPortCommand;
        private ObservableCollection<string> letter;
        private Dictionary<string, string> phy;
        private IDiskAccess diskAccess;
        private Disk dd;
        private string ppp;
        private double percentage;
        private string progress;
        private string selected;
        private DateTime start;
        private string time;

        private void GetLetter()
        {
            this.phy.Clear();
            foreach (var device in DriveInfo.GetDrives().Where(s => s.DriveType == DriveType.Removable).ToArray())
            {
                var driveLetter = BRADEZA.SolviMex.Core.Windows.DiskAcces.VolumeInfo.GetPhysicalDriveStrings(device).FirstOrDefault();
                if (!string.IsNullOrEmpty(driveLetter))
                {
                    // Several volumes on one physical disk give several keys with the same value;
                    // the write handler uses that to detect multi-volume disks.
                    this.phy.Add(device.Name.ToLower(), driveLetter.ToLower());
                }
            }
            // Only disks on a USB interface are considered, so a removable volume on another bus
            // never appears in Letters.
            string query = "SELECT * FROM Win32_DiskDrive WHERE InterfaceType LIKE 'USB%'";
            using (var searcher = new ManagementObjectSearcher(query))
            {
                foreach (ManagementObject item in searcher.Get())
                {
                    Console.WriteLine((string)item.GetPropertyValue("DeviceID"));
                    Console.WriteLine((string)item.GetPropertyValue("PNPDeviceID"));
                    // A missing Size converts to 0, so drives without a reported size are skipped
                    // along with empty ones.
                    ulong size = Convert.ToUInt64(item.GetPropertyValue("Size"));
                    var devid = ((string)item.GetPropertyValue("DeviceID")).ToLower();
                    if (size > 0 && this.phy.ContainsValue(devid))
                    {
                        // Every volume on the matching disk is added in upper case. For example,
                        // two keys e:\ and f:\ that map to this DeviceID add both E:\ and F:\.
                        var lst = this.phy.Where(x => x.Value == devid).Select(p => p.Key.ToUpper());
                        Letters.AddRange(lst);
                    }
                }
            }
        }

        private void Button_Click1(object sender, RoutedEventArgs e)
        {
            // The last log message from a previous run is cleared before any check, even if the
            // method then returns early.
            this.Ppp = string.Empty;
            if (string.IsNullOrEmpty(LocalPath))
            {
                return;
            }

            if (!File.Exists(LocalPath))
            {
                return;
            }

            // The fit check, dismount and write run off the UI thread. Property changes raised
            // from here reach the bindings from this thread.
            var thd = new Thread(() =>
            {
                try
                {
                    // Closing is blocked before the first check. The finally block restores it, so
                    // the early returns also make the window closable again.
                    this.CloseAble = false;
                    if (!this.dd.FileFitsOnDrive(this.Selected, this.LocalPath))
                    {
                        if (CustomMessageBox.Show("Das Image ist größer als die Größe des Laufwerks.\nMöchten Sie fortfahren?",
                            "Ungenügend Speicherplatz", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    string containingDrive = string.Empty;
                    // If the selected letter is not in phy (for example, the list is stale after
                    // unplugging), nothing is written.
                    if (this.phy.ContainsKey(this.Selected.ToLower()))
                    {
                        var drv = this.phy[this.Selected.ToLower()];
                        var fp = this.phy.Where(y => y.Value == drv).ToArray();
                        // When the physical disk carries more than one volume, every volume on it
                        // is dismounted and the physical drive string is the target. With a single
                        // volume, the selected letter itself is passed to WriteDrive.
                        if (fp.Count() > 1)
                        {
                            containingDrive = this.phy[this.Selected.ToLower()];
                            var umountCheck = new USBEjectHelper();
                            foreach (var p in fp)
                            {
                                umountCheck.DisMount(umountCheck.USBEject(p.Key));
                            }
                        }
                        else
                        {
                            containingDrive = this.Selected;
                        }
                    }
                    else
                    {
                        return;
                    }


                    // The handlers are attached per write and detached in finally, so repeated
                    // writes do not stack duplicate handlers on the shared dd instance.
                    this.dd.OnLogMsg += this.Dd_OnLogMsg;
                    this.dd.OnProgress += this.Dd_OnProgress;
                    // start is both passed to WriteDrive and read by Dd_OnProgress to compute
                    // elapsed time, remaining time and speed.
                    this.start = DateTime.Now;
                    // The boolean result only chooses between the success and failure message.
                    // Thrown exceptions go to the catch block.
                    if (this.dd.WriteDrive(containingDrive, LocalPath,
                        EnumCompressionType.Auto, this.start))
                    {
                        CustomMessageBox.Show("Das Image konnte erfolgreich auf das Medium übertragen werden.", "Übertragung des Images", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    }
                    else
                    {
                        CustomMessageBox.Show("Es ist ein Fehler bei der Übertragung des aufgetreten.",
                        "Übertragung des Images", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    }
                }
                catch (Exception ex)
                {
                    // A failing fit check or dismount is reported instead of ending the process.
                    CustomMessageBox.Show("Es ist ein Fehler bei der Übertragung des aufgetreten.", "Übertragung des Images", MessageBoxButton.OK,
                        MessageBoxImage.Error, ex);
                }
                finally
                {
                    this.dd.OnLogMsg -= this.Dd_OnLogMsg;
                    this.dd.OnProgress -= this.Dd_OnProgress;
                    this.CloseAble = true;
                }
            });
            thd.Start();
        }

        private void Dd_OnProgress(object sender, TaskProgressChangedEventArgs progressPercentage)
        {
            this.Percentage = progressPercentage.PercentDone;
            var current = DateTime.Now;
            var left = this.start.TimeLeftG(progressPercentage.Processed, progressPercentage.Total, current);
            var speed = this.start.CalculateTransferSpeed(progressPercentage.Processed, current);
            // The format hh\:mm\:ss prints the hours component, minutes and seconds of the elapsed
            // TimeSpan. For example, 90 seconds shows as 00:01:30. Whole days are not part of this
            // format.
            this.Progress = $"{progressPercentage.Processed.ToFileSize(2)} / {progressPercentage.Total.ToFileSize(2)} Vergangene Zeit: {(current - this.start):hh\\:mm\\:ss}";
            // Remaining time and speed are derived from bytes processed since start. For example,
            // 100 MB after 10 s gives the speed the extension reports for that ratio.
            this.TimeLeft = $"{left.ToReadableString(false, false, false)} bei {speed.ToTransferSpeed()}";
        }

        private void Dd_OnLogMsg(object sender, string message)
        {
            // Each log message replaces the previous one, so only the latest is shown.
            this.Ppp = message;
        }

        public string Ppp { get { return this.ppp; } set { this.ppp = value; this.NotifyPropertyChanged("Ppp"); } }
        public string TimeLeft { get { return this.time; } set { this.time = value; NotifyPropertyChanged("TimeLeft"); ; } }
        public double Percentage { get { return this.percentage; } set { this.percentage = value; this.NotifyPropertyChanged("Percentage"); } }
        public ObservableCollection<string> Letters { get { return this.letter; } set { this.letter = value; this.NotifyPropertyChanged("Letters"); } }
        public string Selected { get { return this.selected; } set { this.selected = value; this.NotifyPropertyChanged("Selected"); } }
        public string Progress { get { return this.progress; } set { this.progress = value; this.NotifyPropertyChanged("Progress"); } }

        /// <summary>
        /// Prüfwert ob geschlossen werden kann
        /// </summary>
        public bool CloseAble { get { return this.closeAble; } set { this.closeAble = value; this.NotifyPropertyChanged("CloseAble"); } }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While a write is running, the close is cancelled and a warning is shown instead.
            if (!this.CloseAble)
            {
                CustomMessageBox.Show("Es wird noch ein Image geschrieben.\nBitte warten", "Beenden", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Cancel = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling only sets a flag on the shared Disk instance; the running write reads it
            // inside dd.
            this.dd.IsCancelling = true;
        }
    }
}
