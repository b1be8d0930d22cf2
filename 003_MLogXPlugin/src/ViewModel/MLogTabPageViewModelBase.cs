using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;

namespace MLogXPlugin.ViewModel
{
    /// <summary>
    /// Base of the pages that fill from the readout of the <see cref="MainViewModel"/> and hand their
    /// changed values back to it for Send. The page's commands reach the main view model, which sends
    /// them to the device.
    /// </summary>
    public abstract class MLogTabPageViewModelBase : TabPageViewModelBase
    {
        /// <summary>
        /// Raised when the page asks to send keywords (with their values) or a raw command.
        /// </summary>
        public event EventHandler<SendEventArgs> SendCommand;

        /// <summary>
        /// Hands keywords or a raw command on to the main view model.
        /// </summary>
        protected void OnCommandSend(SendEventArgs e)
        {
            SendCommand.Raise(this, e);
        }

        /// <summary>
        /// Hands a task of the page on to the main view model.
        /// </summary>
        protected void OnCommandSend(WorkerContext context)
        {
            OnCommandSend(new List<BasicWorkerContext> { context });
        }
    }
}
