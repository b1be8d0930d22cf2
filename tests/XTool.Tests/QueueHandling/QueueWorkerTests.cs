/*
 * Runs WorkerContexts through QueueWorker the way the program does. Each context is published on
 * the shared FunctionEvent, a worker subscribed only for that call enqueues it, and the test waits
 * for the WorkerFinishedEvent raised for that context. Sending items talk to a device on a
 * loopback TcpListener, which records every byte and answers each chunk through a given function.
 * The tests cover ordering by item number, repeating a send that fails, a Skip failure with a link
 * left open, and a CallBack that throws.
 */
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace XTool.Tests.QueueHandling
{
    /// <summary>
    /// Device tasks published on FunctionEvent, as the plug-ins do, run by the worker that the program subscribes.
    /// </summary>
    [Collection("ProgramState")]
    public class QueueWorkerTests
    {
        /// <summary>
        /// Each sending item writes this frame, and the device's record is compared with it or
        /// counted in multiples of its length.
        /// </summary>
        private static readonly byte[] SndNke = { 0x10, 0x40, 0xFE, 0x3E, 0x16 };

        /// <summary>
        /// Publishes the context to a subscribed worker, waits for its WorkerFinishedEvent and returns what its
        /// CallBack received (the context's own CallBack, if any, is called after that).
        /// </summary>
        private static async Task<object[]> RunPublished(WorkerContext context, QueueWorker worker)
        {
            object[] result = null;
            Action<object> given = context.CallBack;
            // The result is stored before the given CallBack runs, so a CallBack that throws still
            // leaves it set.
            context.CallBack = p => { result = (object[])p; given?.Invoke(p); };
            var finished = new TaskCompletionSource();
            var functionEvent = EventAggregatorHelper.Current.GetEvent<FunctionEvent>();
            var finishedEvent = EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>();
            // The worker is subscribed only for this call and unsubscribed in finally, so no later
            // publish on the shared event can reach it.
            var token = functionEvent.Subscribe(worker.Enqueue);
            // WorkerFinishedEvent is shared, so only this context's finish, matched by reference,
            // completes the wait.
            var finishedToken = finishedEvent.Subscribe(c => { if (c == context) finished.SetResult(); });
            try
            {
                functionEvent.Publish(context);
                // A context that never finishes makes WaitAsync throw after 20 s instead of
                // hanging the test, and the result is read only after the finish.
                await finished.Task.WaitAsync(TimeSpan.FromSeconds(20));
                return result;
            }
            finally
            {
                functionEvent.Unsubscribe(token);
                finishedEvent.Unsubscribe(finishedToken);
            }
        }

        /// <summary>
        /// A device on 127.0.0.1 that hands each chunk it receives to <paramref name="answer"/> and writes back its
        /// reply (none for null); the task ends with all it received when the worker closes the link.
        /// </summary>
        private static Task<byte[]> Device(TcpListener listener, Func<byte[], byte[]> answer)
        {
            return Task.Run(() =>
            {
                using TcpClient peer = listener.AcceptTcpClient();
                NetworkStream stream = peer.GetStream();
                var all = new MemoryStream();
                var buffer = new byte[256];
                int count;
                // Read returns 0 once the worker closes its side, which ends the loop and the
                // task.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Only the first count bytes are new, because the buffer is reused for every
                    // read.
                    byte[] chunk = buffer.GetSubArray(0, count);
                    all.Write(chunk);
                    byte[] reply = answer(chunk);
                    if (reply != null)
                    {
                        stream.Write(reply);
                    }
                }
                return all.ToArray();
            });
        }

        [Fact]
        public async Task PublishedContextRunsItsItemsInStepOrder()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Every chunk gets the one-byte reply that the send item's CallBackSending accepts.
            Task<byte[]> device = Device(listener, chunk => new byte[] { 0xE5 });
            var order = new List<string>();
            var send = new QueueItem(1, ExecutionState.Queued)
            {
                Connection = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port),
                Transmission = SndNke,
                CallBackSending = data =>
                {
                    order.Add("send");
                    return data.SequenceEqual(new byte[] { 0xE5 });
                }
            };
            // This item is listed first but numbered 2, so the expected order of send before
            // execute shows that the worker runs items by that number, not by list position.
            var execute = new QueueItem(2, ExecutionState.Queued) { Execute = () => { order.Add("execute"); return true; } };
            var context = new WorkerContext { Step = 12, Parameters = new object[] { 1015 }, WorkerCommands = { execute, send } };

            object[] result = await RunPublished(context, new QueueWorker());

            Assert.Equal(new object[] { ExecutionState.Successfull, 1015 }, result);
            Assert.Equal(new[] { "send", "execute" }, order);
            Assert.Equal(ExecutionState.Successfull, send.State);
            Assert.Equal(ExecutionState.Successfull, execute.State);
            Assert.Equal(ExecutionState.Finished, context.ExexutionState);
            // The worker closed the link at the end, which ends the device's read loop.
            Assert.Equal(SndNke, await device.WaitAsync(TimeSpan.FromSeconds(10)));
            listener.Stop();
        }

        [Fact]
        public async Task SilentDeviceIsTriedAgainAsRepetitionTellsAndStopsTheContext()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The device never answers, so no reply arrives within the worker's ResponseTimeout of
            // 400 ms.
            Task<byte[]> device = Device(listener, chunk => null);
            bool nextRan = false;
            var states = new List<ExecutionState>();
            var send = new QueueItem(1, ExecutionState.Queued)
            {
                Connection = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port),
                Transmission = SndNke,
                BehaviourOnFail = TreatmentOnFail.Repeat,
                Repetition = 3,
                WaitTimeForNextItem = 50,
                CallBackSending = data => true,
                Callback = states.Add
            };
            var next = new QueueItem(2, ExecutionState.Queued) { Execute = () => nextRan = true };
            var context = new WorkerContext { WorkerCommands = { send, next } };
            // States gets one entry from the item's Callback and one from the context's
            // FinishedCallBack, hence two Failed.
            context.FinishedCallBack.Add(states.Add);

            object[] result = await RunPublished(context, new QueueWorker { ResponseTimeout = 400 });

            // No Parameters were set, so the value after the state is null.
            Assert.Equal(new object[] { ExecutionState.Failed, null }, result);
            Assert.Equal(new[] { ExecutionState.Failed, ExecutionState.Failed }, states);
            Assert.False(nextRan);
            // Next stays Queued because the failure after the last repetition stops the context.
            Assert.Equal(ExecutionState.Queued, next.State);
            Assert.Equal(ExecutionState.Failed, context.ExexutionState);
            // One try plus a Repetition of 3 gives four frames: 20 bytes received / 5 bytes per
            // frame = 4.
            Assert.Equal(4, (await device.WaitAsync(TimeSpan.FromSeconds(10))).Length / SndNke.Length);
            listener.Stop();
        }

        [Fact]
        public async Task ExecuteSendingGetsTheAnswersAndASkippedFailureLetsTheContextGoOn()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Every chunk is answered with the error text, which CallBackSending treats as a
            // failure.
            Task<byte[]> device = Device(listener, chunk => ("ls: No such file or directory\r\n").ToBytes());
            var connection = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            var synchronizer = new AutoResetEvent(false);
            var answers = new List<string>();
            // This item has no number. ExecuteSending writes the command itself and returns
            // whether CallBackSending set the synchronizer within 5 s.
            var check = new QueueItem
            {
                Connection = connection,
                ExpectResult = false,
                BehaviourOnFail = TreatmentOnFail.Skip,
                ExecuteSending = a =>
                {
                    connection.IsTunnled = false;
                    connection.Write("ls /media/sdcard/ftp/\n");
                    return synchronizer.WaitOne(5000);
                },
                CallBackSending = a =>
                {
                    answers.Add(a.ToText());
                    synchronizer.Set();
                    return !a.ToText().Contains("No such file or directory");
                }
            };
            var next = new QueueItem(1, ExecutionState.Queued) { Execute = () => true };
            var context = new WorkerContext { CloseConnetion = false, WorkerCommands = { check, next } };

            object[] result = await RunPublished(context, new QueueWorker());

            // Skip lets the context go on past the failed check, so next runs and the context
            // still ends Successfull.
            Assert.Equal(ExecutionState.Successfull, result[0]);
            Assert.Equal(new[] { "ls: No such file or directory\r\n" }, answers);
            Assert.Equal(ExecutionState.Failed, check.State);
            Assert.Equal(ExecutionState.Successfull, next.State);
            // CloseConnetion = false leaves the link open for the plug-in.
            Assert.True(connection.IsOpen);
            // Closing the link here ends the device's read loop, which lets its task complete.
            connection.CloseConnection();
            await device.WaitAsync(TimeSpan.FromSeconds(10));
            listener.Stop();
        }

        /// <summary>
        /// A CallBack that throws (Ml4c's stores its record there) fails the context, which still ends with
        /// WorkerFinishedEvent, so that the program leaves its busy state and shows the failure.
        /// </summary>
        [Fact]
        public async Task ContextWhoseCallBackThrowsStillEndsWithWorkerFinishedEventAsFailed()
        {
            // The CallBack throws inside RunPublished's wrapper after the result is set.
            // RunPublished returns only when WorkerFinishedEvent arrives for this context, so the
            // call completing shows that the event is still raised.
            var context = new WorkerContext
            {
                CallBack = p => throw new InvalidOperationException("Der Datenbankserver ist nicht erreichbar."),
                WorkerCommands = { new QueueItem(1, ExecutionState.Queued) { Execute = () => true } }
            };

            await RunPublished(context, new QueueWorker());

            Assert.Equal(ExecutionState.Failed, context.ExexutionState);
        }
    }
}
