/*
 * Keeps an FTP upload settings page in step with the device. A finished readout is interpreted for
 * the FTP and GPRS command groups and stored in a working copy and a baseline. Before sending, the
 * working copy is validated and compared with the baseline, so only changed fields, or all of them
 * on a factory reset, become commands. In production cloud mode, an empty address, password or
 * user name is filled in first. Passive mode and SSL share one connection-mode number, with bit 0
 * for passive and bit 1 for SSL, decoded on read and rebuilt on write. A cloud update event can
 * set the user name from a serial number, and a command sends a test upload after the user
 * confirms.
 */
using KellermanSoftware.CompareNetObjects;

using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.Extensions.ValueTypes;
using BRADEZA.SolviMex.Core.Commands.MLogX.Model;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Core.Events;

using Prism.Events;

using System.Collections.Generic;
using System.Linq;
using System.Windows;

using MLogXPlugin.Properties;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    /// ViewModels main objective is to validate the user input and send this to the reciever.
    /// ViewModel for the <see cref="FtpTabPageViewModel"/>.
    /// </summary>
    internal class FtpTabPageViewModel : MLogTabPageViewModelBase
    {
        /// <summary>
        /// Standard constructor of <see cref="FtpTabPageViewModel"/>.
        /// </summary>
        public FtpTabPageViewModel()
        {
            Ftp = new FtpValues();
            BackupFtp = new FtpValues();
            rm = new ResourceHandler(typeof(MainViewModel), Settings.Default.ResourceNamespace, true);
            MainViewModel.ReadoutFinished += MainWindowViewModel_ConfigReadoutFinishedEvent;
            // The token is kept so Dispose can unsubscribe. The user name becomes "M" followed by
            // the serial, for example 12345 gives "M12345", but only when the access manager
            // reports both cloud and production.
            cloudSnToken = EventAggregatorHelper.Current.GetEvent<CloudUpdateEvent>().Subscribe((sn) =>
            {
                if (AccessManager.Instance.IsCloud && AccessManager.Instance.IsProduction)
                    Ftp.Username = "M" + sn;
            });
        }
        #region Properties
        /// <summary>
        /// Holds the current values.
        /// </summary>
        public FtpValues Ftp { get; set; }
        /// <summary>
        /// Holds the backup of <see cref="Ftp"/>.
        /// </summary>
        public FtpValues BackupFtp { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Validates the Models for error and warnings.
        /// </summary>
        /// <returns></returns>
        public override bool ModelHasError()
        {
            // Validate runs first, so HasErrors reflects the current input rather than an earlier
            // result.
            Ftp.Validate();
            return Ftp.HasErrors;
        }
        /// <summary>
        /// Returns the changed values for the initialization.
        /// </summary>
        /// <returns>A list of key-value-pairs.</returns>
        public override Dictionary<string, string> ReturnValues()
        {
            Dictionary<string, string> cmds = new Dictionary<string, string>();
            if (AccessManager.Instance.IsNormalDevice)
            {
                // In production cloud mode, empty fields get defaults before the comparison.
                // Against the baseline they then normally show up as differences and are sent.
                if (AccessManager.Instance.IsProductionCloud)
                {
                    if (string.IsNullOrEmpty(Ftp.FtpAdress))
                        Ftp.FtpAdress = CloudHelper.CvFtpAddress;
                    // When no password is set, a new key from KeyGeneratorHelper with length
                    // argument 20 becomes the password.
                    if (string.IsNullOrEmpty(Ftp.Password))
                        Ftp.Password = KeyGeneratorHelper.GetUniqueKey(20, default(Guidline), new string[] { "&#", "<", ">" }, null);
                    if (string.IsNullOrEmpty(Ftp.Username))
                        Ftp.Username = "M" + MainViewModel.sn;
                }
                // Each field below is added only if its property name is among the differences, or
                // if a factory reset is flagged.
                ComparisonResult result = MLogXPlugin.Compare(Ftp, BackupFtp);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.FtpAdress)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.FtpAdress, Ftp.FtpAdress);
                // A password starting with "$" is never sent, even on a factory reset; only other
                // passwords reach the command list.
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.Password)).Any() || MLogXPlugin.FactoryReset)
                    if (!Ftp.Password.StartsWith("$"))
                        cmds.Add(MLogXCommands.FtpPassword, Ftp.Password);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.UploadInterval)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.FtpUploadInterval, Ftp.UploadInterval.ToString());
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.UploadTimeout)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.FtpUploadTimeout, Ftp.UploadTimeout.ToString());
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.Username)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.FtpUsername, Ftp.Username);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.Port)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.FtpPort, Ftp.Port.ToString());
                // Passive mode and SSL are packed into one value, so a change to either one sends
                // both bits together.
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.UsePassiveMode)).Any() || result.Differences.Where(diff => diff.PropertyName == nameof(Ftp.UseSsl)).Any() || MLogXPlugin.FactoryReset)
                {
                    int passiveMode = 0;
                    // Bit 0 holds passive mode and bit 1 holds SSL. For example, passive on with
                    // SSL off gives 1, SSL only gives 2, and both give 3.
                    byte passiveMask = (byte)(1 << passiveMode);
                    byte value = 0;
                    if (Ftp.UsePassiveMode)
                        value |= passiveMask;
                    else
                        value &= (byte)~passiveMask;
                    int ssl = 1;
                    byte sslMask = (byte)(1 << ssl);
                    if (Ftp.UseSsl)
                        value |= sslMask;
                    else
                        value &= (byte)~sslMask;
                    // Sent under the GPRS connection-mode key, which is why the readout handler
                    // also interprets the GPRS command group.
                    cmds[MLogXCommands.GprsFtpConnectionMode] = value.ToString();
                }
            }
            // The dictionary is empty when the device is not a normal device or nothing differs
            // from the baseline.
            return cmds;
        }
        /// <summary>
        /// Stores the read values inside of the model. 
        /// </summary>
        /// <param name="data">The values to store.</param>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
            if (AccessManager.Instance.IsNormalDevice)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // Read fields set the working copy and, unless a factory reset is flagged,
                    // also the baseline, so the next comparison treats them as unchanged.
                    if (data[i].Key == MLogXCommands.FtpUploadInterval)
                    {
                        int value = 0;
                        // A value that fails to parse, such as "abc", is skipped, and both the
                        // working copy and the baseline keep their previous interval.
                        if (int.TryParse(data[i].Value, out value))
                        {
                            Ftp.UploadInterval = value;
                            if (!MLogXPlugin.FactoryReset)
                                BackupFtp.UploadInterval = Ftp.UploadInterval.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.FtpUploadTimeout)
                    {
                        double value = 0;
                        // The timeout is parsed as a double; on failure the field is left as it
                        // was.
                        if (double.TryParse(data[i].Value, out value))
                        {
                            Ftp.UploadTimeout = value;
                            if (!MLogXPlugin.FactoryReset)
                                BackupFtp.UploadTimeout = Ftp.UploadTimeout.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.FtpPort)
                    {
                        uint value = 0;
                        // Parsing as uint means a negative or non-numeric port string is ignored
                        // instead of stored.
                        if (uint.TryParse(data[i].Value, out value))
                        {
                            Ftp.Port = value;
                            if (!MLogXPlugin.FactoryReset)
                                BackupFtp.Port = Ftp.Port.DeepCopy();
                        }
                    }
                    else if (data[i].Key == MLogXCommands.FtpUsername)
                    {
                        Ftp.Username = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupFtp.Username = Ftp.Username.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.FtpAdress)
                    {
                        Ftp.FtpAdress = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupFtp.FtpAdress = Ftp.FtpAdress.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.FtpPassword)
                    {
                        // The password is stored as the device reports it; ReturnValues later
                        // refuses to send one that starts with "$".
                        Ftp.Password = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupFtp.Password = Ftp.Password.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.GprsFtpConnectionMode)
                    {
                        int value = 0;
                        if (int.TryParse(data[i].Value, out value))
                        {
                            // The same bit layout as in ReturnValues is used: 1 means passive
                            // only, 2 means SSL only, 3 means both, and 0 means neither.
                            Ftp.UsePassiveMode = (value & 1) != 0;
                            if (!MLogXPlugin.FactoryReset)
                                BackupFtp.UsePassiveMode = Ftp.UsePassiveMode.DeepCopy();
                            Ftp.UseSsl = (value & 2) != 0;
                            if (!MLogXPlugin.FactoryReset)
                                BackupFtp.UseSsl = Ftp.UseSsl.DeepCopy();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Event to handle readout answer.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">The <see cref="ReadOutEventArgs"/> of the event.</param>
        private void MainWindowViewModel_ConfigReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var Answers = e.Content;
            if (e.Interpreter is not null)
            {
                // Both groups are requested because the connection mode arrives under the GPRS
                // command key, while everything else is FTP.
                List<KeyValuePair<string, string>> values = e.Interpreter.InterpredValues(ref Answers, MLogXCommands.Ftp, MLogXCommands.Gprs);
                StoreValue(values);
            }
        }
        #endregion
        #region Commands
        private Command testUploadCommand;
        /// <summary>
        /// Command for uploading
        /// </summary>
        public Command TestUploadCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (testUploadCommand is null)
                    testUploadCommand = new Command(OnTestUpload);
                return testUploadCommand;
            }
        }
        /// <summary>
        /// Starts a test of the FTP upload on the device.
        /// </summary>
        private void OnTestUpload()
        {
            // The default button is No, so the upload request is sent only after an explicit Yes.
            if (CustomMessageBox.Show("Der Test des Uploads wurde aktiviert." + System.Environment.NewLine +
                "Dieser Vorgang wird ca. 2 Minuten dauer. Während dieser Zeit" + System.Environment.NewLine +
                "ist keine Benutzerinteraktion möglich. " + System.Environment.NewLine + System.Environment.NewLine +
                " Möchten Sie fortfahren?", "FTP-Upload testen", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The upload command carries a null value, and the interval comes from the working
                // copy, so an edited but unsent interval is already used by the test.
                var ea = new SendEventArgs(new Dictionary<string, string>() { { MLogXCommands.FtpUpload, null }, { MLogXCommands.FtpUploadInterval, Ftp.UploadInterval.ToString() } }, null) { TimerBased = true };
                OnCommandSend(ea);
            }
        }
        #endregion
        #region IDispose Support
        /// <summary>
        /// Holds the constructor's cloud update subscription, so Dispose can remove exactly that
        /// handler.
        /// </summary>
        private Prism.Events.SubscriptionToken cloudSnToken;
        private bool disposed;
        /// <summary>
        /// Dispose function
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Both handlers are removed only on an explicit dispose. base.Dispose is called
                // outside the flag check, on every call.
                if (disposing)
                {
                    MainViewModel.ReadoutFinished -= MainWindowViewModel_ConfigReadoutFinishedEvent;
                    if (cloudSnToken is not null)
                        EventAggregatorHelper.Current.GetEvent<CloudUpdateEvent>().Unsubscribe(cloudSnToken);
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
