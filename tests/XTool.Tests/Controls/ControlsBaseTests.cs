/*
 * Tests helpers of the WPF control library: a collection that should raise its changes on the
 * thread that created it, item copying, text-to-number command parameters, a settings round trip
 * and resource lookup by name. For the first test, a private thread with its own synchronization
 * context plays the UI thread. The collection attribute keeps these tests from running in parallel
 * with others that save settings.
 */
using BRADEZA.SolviMex.Controls.WPF.Collections;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using BRADEZA.SolviMex.Controls.WPF.Windows.LicensInformations;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.ResourceAccess;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace XTool.Tests.Controls
{
    [Collection("DatabaseSettings")]
    public class ControlsBaseTests
    {
        /// <summary>
        /// A mutable reference type, so CloneCopiesTheItems can tell copied items from shared
        /// references.
        /// </summary>
        public class Meter
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// A thread with a message loop, as the UI thread has one.
        /// </summary>
        private sealed class UiThread : SynchronizationContext, IDisposable
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            private readonly Thread thread;

            public UiThread()
            {
                // The thread installs this object as its own synchronization context, so code run
                // on it captures that context. The loop blocks until work arrives and ends after
                // CompleteAdding.
                thread = new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    foreach (Action action in queue.GetConsumingEnumerable())
                    {
                        action();
                    }
                });
                thread.Start();
            }

            public int ThreadId => thread.ManagedThreadId;

            /// <summary>
            /// Runs the callback on the private thread and blocks the caller until it has finished.
            /// The wait event is disposed only after Wait returns.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                using var done = new ManualResetEventSlim();
                queue.Add(() => { d(state); done.Set(); });
                done.Wait();
            }

            /// <summary>
            /// Ends the message loop, then waits for the thread to exit.
            /// </summary>
            public void Dispose()
            {
                queue.CompleteAdding();
                thread.Join();
            }
        }

        [Fact]
        public async Task ItemsAddedOnAWorkerThreadReachTheCollectionOnItsOwnThread()
        {
            using var ui = new UiThread();
            ThreadSafeObservableCollection<Meter> meters = null;
            int changedOn = 0;
            // The collection is created on the private thread, so that thread is the one whose
            // change events the test expects.
            ui.Send(_ =>
            {
                meters = new ThreadSafeObservableCollection<Meter>();
                meters.CollectionChanged += (sender, e) => changedOn = Environment.CurrentManagedThreadId;
            }, null);

            // Adds the item from a thread-pool thread, not the private thread.
            await Task.Run(() => meters.Add(new Meter { Name = "12345678" }));

            // The handler recorded the thread it ran on, which must be the thread that created the
            // collection.
            Assert.Equal(ui.ThreadId, changedOn);
            Assert.Equal("12345678", Assert.Single(meters).Name);
        }

        [Fact]
        public void CloneCopiesTheItems()
        {
            var meters = new ThreadSafeObservableCollection<Meter> { new Meter { Name = "A" } };

            var backup = meters.Clone();
            // Changes the item through the original collection only.
            meters[0].Name = "B";

            Assert.Equal("A", backup[0].Name);
        }

        [Fact]
        public void ActionCommandConvertsTheTextOfACommandParameter()
        {
            int chosen = 0;
            // The parameter arrives as the text "2" and must reach the action as the number 2.
            new ActionCommand<int>(index => chosen = index).Execute("2");
            Assert.Equal(2, chosen);
        }

        /// <summary>
        /// The serial-number prompt stores the next number under its key, the next prompt reads it back.
        /// </summary>
        [Fact]
        public void SerialNumberIsStoredAndReadBackUnderItsKey()
        {
            // A fresh random value in each run stops a value left over from an earlier run from
            // passing by chance.
            long next = Random.Shared.Next(1, int.MaxValue);
            SettingsHelper.StoreSetting(ControlSettings.Default, ".ctor_XTool.Tests.dll", next, true);
            // Discards the values held in memory, so the read below must come from what was
            // stored.
            ControlSettings.Default.Reload();

            // The stored number comes back as text.
            Assert.Equal(next.ToString(), SettingsHelper.ReadSetting(ControlSettings.Default, ".ctor_XTool.Tests.dll"));
        }

        /// <summary>
        /// The texts that SignalStrength and the settings dialog open by name are in the control library.
        /// </summary>
        [Fact]
        public void ControlTextsAreFoundUnderTheNamesTheControlsOpen()
        {
            var signalStrength = new ResourceHandler(typeof(License), "BRADEZA.SolviMex.Controls.WPF.Controls.Resources", true, "");
            var common = new ResourceHandler(typeof(License), ControlSettings.Default.ResourceNamespace, false, "Common");

            Assert.Equal("dBm", signalStrength.GetString("SignalStrengthControl_FieldStrength_Unit"));
            Assert.Equal("Allgemein", common.GetString("Button_Text_General"));
        }
    }
}
