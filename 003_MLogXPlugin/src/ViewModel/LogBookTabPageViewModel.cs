/*
 * Shows the device log book as plain text. ReadLogCommand queues a single LogBookEntries request.
 * When the main view model reports a finished readout, the log-book values are interpreted and
 * joined into LogText, one value per line. The readout subscription is made in the constructor and
 * removed in Dispose.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Core.Devices;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.QueueHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MLogXPlugin.ViewModel
{
    internal class LogBookTabPageViewModel : MLogTabPageViewModelBase
    {
        #region Members
        private Command readLogCommand;
        /// <summary>
        /// Starts empty, so a bound view shows no text before the first read.
        /// </summary>
        private string logText = string.Empty;
        #endregion

        #region Construction
        public LogBookTabPageViewModel()
        {
            MainViewModel.ReadoutFinished += MainWindowViewModel_ConfigReadoutFinishedEvent;
        }

        #endregion

        #region Model
        public string LogText
        {
            get { return logText; }
            // Change notification fires only when the text actually differs, which avoids
            // redundant view updates.
            set
            {
                if (value != logText)
                {
                    logText = value;
                    NotifyPropertyChanged("LogText");
                }
            }
        }

        public Command ReadLogCommand
        {
            get
            {
                if (readLogCommand == null)
                {
                    readLogCommand = new Command(OnReadLogBook, true);
                }
                return readLogCommand;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sends one queue item that starts immediately. Apart from Step, the worker context keeps
        /// its default settings.
        /// </summary>
        private void OnReadLogBook()
        {
            var worker = new WorkerContext()
            {
                Step = 1
            };

            var command = new QueueItem(1, ExecutionState.StartNow)
            {
                Transmission = MainViewModel.CreateTransmission(MLogXCommands.LogBookEntries, null)
            };

            worker.WorkerCommands.Add(command);

            OnCommandSend(worker);
        }

        /// <summary>
        /// The page holds no editable values, so it never reports an error.
        /// </summary>
        public override bool ModelHasError()
        {
            return false;
        }

        /// <summary>
        /// Rebuilds the text from scratch, ignoring the keys. Values "A" and "B" produce "A",
        /// newline, "B", newline, ending with a trailing newline. Each step assigns LogText, so
        /// every appended value raises a change notification.
        /// </summary>
        protected void StoreValue(List<KeyValuePair<string, string>> data)
        {
            LogText = string.Empty;

            foreach (var item in data)
            {
                LogText = $"{LogText}{item.Value}{Environment.NewLine}";
            }
        }
        #endregion

        #region event handling
        private void MainWindowViewModel_ConfigReadoutFinishedEvent(object sender, ReadOutEventArgs e)
        {
            var dictionary = e.Content;
            if (e.Interpreter != null)
            {
                // An empty result leaves the current text untouched, so a readout without log-book
                // entries does not clear it.
                var data = e.Interpreter.InterpredValues(ref dictionary, MLogXCommands.LogBookEntries);

                if (data.Any())
                {
                    StoreValue(data);
                }
            }
        }

        /// <summary>
        /// Leaves the readouts of the main view model, which it heard since construction.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MainViewModel.ReadoutFinished -= MainWindowViewModel_ConfigReadoutFinishedEvent;
            base.Dispose(disposing);
        }
        #endregion
    }
}
