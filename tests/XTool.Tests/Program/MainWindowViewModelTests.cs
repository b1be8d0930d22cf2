/*
 * Runs the program's main view model together with real parts. A device task published on the
 * shared FunctionEvent goes through the view model's worker to a TCP device on loopback, and its
 * result comes back. LoadRegistered picks up the plug-in assembly copied into the plugins folder
 * beside the test binaries, and the device chooser then filters that list by Usable. Both tests
 * belong to the ProgramState collection, so they don't run alongside other tests that publish on
 * the same event or touch that folder.
 */
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.PluginSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using XTool.Dialogs;
using XTool.Tests.PluginSystem;
using XTool.ViewModel;

namespace XTool.Tests.Program
{
    /// <summary>
    /// The main view model as App makes it. Its collection holds the tests that use the program's one FunctionEvent
    /// (each subscribes a worker) or fill the folder plugins beside the tests.
    /// </summary>
    [Collection("ProgramState")]
    public class MainWindowViewModelTests
    {
        [Fact]
        public async Task DeviceTaskOfAPluginRunsThroughTheWorkerOfTheViewModelAndReportsBack()
        {
            // Port 0 lets the system pick a free port, and the connection below reads it back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The device reads one chunk of up to 16 bytes, answers with one byte and returns what
            // it read, so the sent frame can still be checked after the view model is gone.
            Task<byte[]> device = Task.Run(() =>
            {
                using TcpClient peer = listener.AcceptTcpClient();
                var buffer = new byte[16];
                int count = peer.GetStream().Read(buffer, 0, buffer.Length);
                peer.GetStream().Write(new byte[] { 0xE5 });
                return buffer.Take(count).ToArray();
            });
            var called = new TaskCompletionSource<object[]>();
            var shown = new TaskCompletionSource();
            // A silent context, as a plug-in's background query: no dialog at the end.
            var context = new WorkerContext
            {
                SilentMode = true,
                Parameters = new object[] { 7 },
                CallBack = p => called.SetResult((object[])p),
                WorkerCommands =
                {
                    new QueueItem(1, ExecutionState.Queued)
                    {
                        // The item's sending counts as good only when CallBackSending sees exactly
                        // the one byte that the device answers.
                        Connection = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port),
                        Transmission = new byte[] { 0x10, 0x40, 0xFE, 0x3E, 0x16 },
                        CallBackSending = data => data.SequenceEqual(new byte[] { 0xE5 })
                    }
                }
            };
            // The test subscribes no worker of its own, so the publish below runs on the worker
            // the view model sets up, and the view model must exist before publishing.
            using (var viewModel = new MainWindowViewModel())
            {
                // This completes on the first StatusText change made while IsWorking is false,
                // which is the closing status; TrySetResult is used because the event may fire
                // again.
                viewModel.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(viewModel.StatusText) && !viewModel.IsWorking)
                    {
                        shown.TrySetResult();
                    }
                };

                EventAggregatorHelper.Current.GetEvent<FunctionEvent>().Publish(context);

                // The CallBack gets the end state followed by the context's Parameters, hence
                // Successfull then 7. The timeouts turn a hang into a test failure.
                Assert.Equal(new object[] { ExecutionState.Successfull, 7 }, await called.Task.WaitAsync(TimeSpan.FromSeconds(20)));
                await shown.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal("Aufgaben ausgeführt.", viewModel.StatusText);
            }
            Assert.Equal(new byte[] { 0x10, 0x40, 0xFE, 0x3E, 0x16 }, await device.WaitAsync(TimeSpan.FromSeconds(10)));
            // The context's own state ends as Finished, while the CallBack reported Successfull.
            Assert.Equal(ExecutionState.Finished, context.ExexutionState);
            listener.Stop();
        }

        /// <summary>
        /// Supplies the IPluginMetadata that a Lazy added by hand needs, since that plug-in has no
        /// export attributes to read it from.
        /// </summary>
        private sealed class Metadata : IPluginMetadata
        {
            public string Name { get; set; }

            public string PluginId { get; set; }
        }

        /// <summary>
        /// The plug-ins in the folder plugins beside the program are loaded; the device chooser lists those that
        /// may be used on this PC and closes with the one picked.
        /// </summary>
        [Fact]
        public void PluginsOfTheProgramsFolderLoadAndTheChooserPicksAUsableOne()
        {
            // LoadRegistered reads the plugins folder beside the program, and for a test run that
            // folder lies beside the test binaries.
            string folder = Path.Combine(AppContext.BaseDirectory, "plugins");
            Directory.CreateDirectory(folder);
            // The copy overwrites any file left by an earlier run, and the finally block deletes
            // the folder so later tests find none.
            File.Copy(typeof(DemoPlugin).Assembly.Location, Path.Combine(folder, "Demo.dll"), true);
            try
            {
                using var viewModel = new MainWindowViewModel();
                viewModel.LoadRegistered();
                var demo = Assert.Single(viewModel.Plugins);
                Assert.Equal("Demo", demo.Metadata.Name);
                demo.Value.Usable = true;
                // This second plug-in is not usable, while demo was switched to usable above, so
                // the chooser must list demo alone.
                var locked = new DemoPlugin { Usable = false };
                viewModel.Plugins.Add(new Lazy<IDevicePluginContract, IPluginMetadata>(() => locked, new Metadata { Name = "Locked" }));

                ICollection<Lazy<IDevicePluginContract, IPluginMetadata>> plugins = viewModel.Plugins;
                var chooser = new DeviceChooserViewModel(ref plugins);
                bool closed = false;
                chooser.RequestClose += (s, e) => closed = true;

                Assert.Same(demo, Assert.Single(chooser.Plugins));
                // Choosing nothing leaves the chooser open. Choosing demo raises RequestClose and
                // sets SelectedPlugin.
                chooser.ChooseCommand.Execute(null);
                Assert.False(closed);
                chooser.ChooseCommand.Execute(demo);
                Assert.True(closed);
                Assert.Same(demo, chooser.SelectedPlugin);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
