using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Core.QueueHandling;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Controls.WPF.BaseClasses
{
    /// <summary>
    /// Base of a settings page of a device plug-in: the page's values for the device and the device tasks it
    /// hands on to the plug-in that holds it.
    /// </summary>
    public abstract class TabPageViewModelBase : ValidationViewModelBase
    {
        /// <summary>
        /// Raised when the page hands on device tasks; the plug-in that holds the page runs them.
        /// </summary>
        public event EventHandler<List<BasicWorkerContext>> CommandSend;

        /// <summary>
        /// The changed values of the page as keyword and value, to be sent to the device; none by default.
        /// </summary>
        public virtual Dictionary<string, string> ReturnValues()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Hands the device tasks on to the plug-in.
        /// </summary>
        protected void OnCommandSend(List<BasicWorkerContext> tasks)
        {
            CommandSend.Raise(this, tasks);
        }
    }
}
