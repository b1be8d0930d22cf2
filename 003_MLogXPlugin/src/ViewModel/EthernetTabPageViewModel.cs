/*
 * Keeps an Ethernet settings page in step with the device. When the main view model reports a
 * finished readout, the Ethernet answers are interpreted and stored in three places: a working
 * copy, a baseline copy and a set of configured values. Before sending, the working copy is
 * validated and compared with the baseline, so only changed fields become commands; every field
 * becomes a command when a factory reset is flagged. Reading and writing both do nothing unless
 * the access manager reports a normal device. The readout subscription is made in the constructor
 * and removed on dispose.
 */
using KellermanSoftware.CompareNetObjects;

using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Commands.MLogX.Model;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Extensions.ValueTypes;

using System.Collections.Generic;
using System.Linq;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    ///  ViewModel for the <see cref="EthernetTabPageViewModel"/>
    /// </summary>
    internal class EthernetTabPageViewModel : MLogTabPageViewModelBase
    {
        /// <summary>
        /// Constructor of <see cref="EthernetTabPageViewModel"/>.
        /// </summary>
        public EthernetTabPageViewModel()
        {
            // All three value sets are created before the subscription below, so a readout
            // arriving right after construction never writes into a null model.
            Ethernet = new EthernetValues();
            BackupEthernet = new EthernetValues();
            Configured = new EthernetValues();
            // Dispose removes this handler; without that, readouts would keep reaching this page
            // after it has been disposed.
            MainViewModel.ReadoutFinished += MainWindowViewModel_InfoReadoutFinishedEvent;
        }
        /// <summary>
        /// Holds the configured values eg. inside DHCP-Mode. Doesn't impact the commands to the MLog!
        /// </summary>
        public EthernetValues Configured { get; set; }
        /// <summary>
        /// Holds the current values.
        /// </summary>
        public EthernetValues Ethernet { get; set; }
        /// <summary>
        /// Holds the backup of <see cref="Ethernet"/>.
        /// </summary>
        public EthernetValues BackupEthernet { get; set; }
        /// <summary>
        /// Validates the Models for error and warnings.
        /// </summary>
        /// <returns></returns>
        public override bool ModelHasError()
        {
            // Validate runs first, so HasErrors reflects the current input rather than an earlier
            // result.
            Ethernet.Validate();
            return Ethernet.HasErrors;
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
                // The comparison yields property-level differences between the working copy and
                // the baseline. Each field below is added only if its property name appears there,
                // or if a factory reset is flagged. For example, if only the gateway was edited,
                // the dictionary holds just the gateway command.
                ComparisonResult result = MLogXPlugin.Compare(Ethernet, BackupEthernet);
                // The MAC address is read in StoreValue but never added here, so it is never
                // written back to the device.
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ethernet.IpAdress)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.EthernetIPAdress, Ethernet.IpAdress);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ethernet.SubnetMask)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.EthernetSubnetmask, Ethernet.SubnetMask);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ethernet.Dns1)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.EthernetDNS1, Ethernet.Dns1);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ethernet.Dns2)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.EthernetDNS2, Ethernet.Dns2);
                if (result.Differences.Where(diff => diff.PropertyName == nameof(Ethernet.Gateway)).Any() || MLogXPlugin.FactoryReset)
                    cmds.Add(MLogXCommands.EthernetGateway, Ethernet.Gateway);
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
                    if (data[i].Key == MLogXCommands.EthernetIPAdress)
                    {
                        // Each read field sets the working copy and, unless a factory reset is
                        // flagged, also the baseline. The next comparison then sees no change for
                        // that field until the user edits it.
                        Ethernet.IpAdress = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.IpAdress = Ethernet.IpAdress.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.EthernetDNS1)
                    {
                        Ethernet.Dns1 = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.Dns1 = Ethernet.Dns1.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.EthernetDNS2)
                    {
                        Ethernet.Dns2 = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.Dns2 = Ethernet.Dns2.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.EthernetGateway)
                    {
                        Ethernet.Gateway = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.Gateway = Ethernet.Gateway.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.EthernetMAC)
                    {
                        Ethernet.MacAdress = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.MacAdress = Ethernet.MacAdress.DeepCopy();
                    }
                    else if (data[i].Key == MLogXCommands.EthernetSubnetmask)
                    {
                        Ethernet.SubnetMask = data[i].Value;
                        if (!MLogXPlugin.FactoryReset)
                            BackupEthernet.SubnetMask = Ethernet.SubnetMask.DeepCopy();
                    }
                    # region Configured
                    else if (data[i].Key == MLogXCommands.ConfiguredEthernetIPAdress)
                    {
                        // Configured values are only filled from the readout and are never
                        // compared or sent. The configured IP is also copied to
                        // AppWideValue.EthIp.
                        Configured.IpAdress = data[i].Value;
                        AppWideValue.EthIp = Configured.IpAdress;
                    }
                    else if (data[i].Key == MLogXCommands.ConfiguredEthernetDNS1)
                        Configured.Dns1 = data[i].Value;
                    else if (data[i].Key == MLogXCommands.ConfiguredEthernetDNS2)
                        Configured.Dns2 = data[i].Value;
                    else if (data[i].Key == MLogXCommands.ConfiguredEthernetGateway)
                        Configured.Gateway = data[i].Value;
                    else if (data[i].Key == MLogXCommands.ConfiguredEthernetSubnetmask)
                        Configured.SubnetMask = data[i].Value;
                    #endregion
                }
            }
        }
        /// <summary>
        /// Event to handle readout answer
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">The <see cref="ReadOutEventArgs"/> of the event.</param>
        private void MainWindowViewModel_InfoReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var Answers = e.Content;
            if (e.Interpreter is not null)
            {
                // Only answers of the Ethernet command group are extracted. Answers is a local
                // copy passed by ref, so whatever the interpreter does to it does not change
                // e.Content.
                List<KeyValuePair<string, string>> values = e.Interpreter.InterpredValues(ref Answers, MLogXCommands.Ethernet);
                try
                {
                    StoreValue(values);

                }
                finally
                {
                    // The list is cleared in a finally block, so this runs even if StoreValue
                    // throws.
                    values.Clear();
                    values = null;
                }
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Guards Dispose, so the unsubscribe runs at most once, whether it is reached through the
        /// finalizer or through an explicit call.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Destructor of <see cref="EthernetTabPageViewModel"/>.
        /// </summary>
        ~EthernetTabPageViewModel()
        {
            // The finalizer path passes false, but this class's Dispose unsubscribes regardless of
            // that flag.
            Dispose(false);
        }
        /// <summary>
        /// Sets the flag, so later calls return at once, and leaves the readouts of the main view model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
            MainViewModel.ReadoutFinished -= MainWindowViewModel_InfoReadoutFinishedEvent;
        }
        #endregion
    }

}
