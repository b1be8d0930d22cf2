using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRADEZA.SolviMex.Core.Connection;
using BRADEZA.SolviMex.Core.Events;
using BRADEZA.SolviMex.Core.HelperClasses;

namespace BRADEZA.SolviMex.Core.QueueHandling
{
    /// <summary>
    /// Runs the device tasks that the plug-ins publish on <see cref="FunctionEvent"/>, one context after another on
    /// a thread of its own. The program subscribes <see cref="Enqueue"/> to that event.
    /// </summary>
    public class QueueWorker
    {
        private readonly object queueLock = new object();

        private Task running = Task.CompletedTask;

        /// <summary>
        /// Milliseconds an item with <see cref="QueueItem.ExpectResult"/> waits for the answer (the read timeout of an
        /// <see cref="EthernetConnection"/>).
        /// </summary>
        public int ResponseTimeout { get; set; } = 3000;

        /// <summary>
        /// Queues the context behind those that are still running.
        /// </summary>
        public void Enqueue(BasicWorkerContext context)
        {
            lock (queueLock)
            {
                running = running.ContinueWith(_ => Run(context), CancellationToken.None, TaskContinuationOptions.LongRunning, TaskScheduler.Default);
            }
        }

        private void Run(BasicWorkerContext context)
        {
            var workerContext = context as WorkerContext;
            bool closeConnection = workerContext?.CloseConnetion ?? true;
            var state = ExecutionState.Successfull;
            var items = context.WorkerCommands.Where(x => x != null).OrderBy(x => x.Step).ToList();

            context.ExexutionState = ExecutionState.Running;
            EventAggregatorHelper.Current.GetEvent<WorkerContextChangedEvent>().Publish(context);

            for (int i = 0; i < items.Count; i++)
            {
                QueueItem item = items[i];
                item.State = ExecutionState.Running;
                bool success = RunItem(item);
                for (int tries = 0; !success && item.BehaviourOnFail == TreatmentOnFail.Repeat && tries < item.Repetition; tries++)
                {
                    Thread.Sleep(item.WaitTimeForNextItem);
                    success = RunItem(item);
                }

                item.State = success ? ExecutionState.Successfull : ExecutionState.Failed;
                item.Callback?.Invoke(item.State);

                if (!success && item.BehaviourOnFail != TreatmentOnFail.Skip)
                {
                    state = item.BehaviourOnFail == TreatmentOnFail.Stop ? ExecutionState.Aborted : ExecutionState.Failed;
                }

                bool last = state != ExecutionState.Successfull || i == items.Count - 1;

                // Items that share a connection keep it open between them.
                if (closeConnection && item.Connection != null && (last || items[i + 1].Connection != item.Connection))
                {
                    item.Connection.CloseConnection();
                }

                if (last)
                {
                    break;
                }

                Thread.Sleep(item.WaitTimeForNextItem);
            }

            context.ExexutionState = state == ExecutionState.Successfull ? ExecutionState.Finished : state;
            try
            {
                workerContext?.CallBack?.Invoke(new object[] { state, workerContext.Parameters?.FirstOrDefault() });
                context.FinishedCallBack.ForEach(x => x(state));
            }
            catch (Exception)
            {
                // A callback that throws fails the context, which the program then shows as it shows a failed item.
                context.ExexutionState = ExecutionState.Failed;
            }
            EventAggregatorHelper.Current.GetEvent<WorkerFinishedEvent>().Publish(context);
        }

        /// <summary>
        /// Runs the item once; an exception counts as a failure.
        /// </summary>
        private bool RunItem(QueueItem item)
        {
            IConnection connection = item.Connection;
            bool? answer = null;
            var received = new ManualResetEventSlim();
            EventHandler<SerialDataReceivedEventArgs> handler = (sender, e) =>
            {
                // A tunnelled connection's data belongs to its owner.
                if (connection.IsTunnled)
                {
                    return;
                }

                byte[] data = connection.Read();
                if (data.Length > 0)
                {
                    // Under the lock: a CallBackSending that wakes ExecuteSending must have its answer kept first.
                    lock (received)
                    {
                        answer = item.CallBackSending?.Invoke(data) ?? true;
                    }
                    received.Set();
                }
            };

            try
            {
                if (item.Execute != null)
                {
                    return item.Execute();
                }

                if (!connection.IsOpen)
                {
                    connection.Connect();
                }

                connection.DataAvailableHandler += handler;
                if (item.ExecuteSending != null)
                {
                    bool sent = item.ExecuteSending(connection);
                    lock (received)
                    {
                        return sent && answer != false;
                    }
                }

                connection.Write(item.Transmission);
                return !item.ExpectResult || (received.Wait(ResponseTimeout) && answer == true);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (connection != null)
                {
                    connection.DataAvailableHandler -= handler;
                }
            }
        }
    }
}
