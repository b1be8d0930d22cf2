using System.Drawing;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.QueueHandling;

namespace BRADEZA.SolviMex.Core.Model.Production
{
    /// <summary>
    /// One step of the production of a device: its task, and the colour that shows how the task
    /// went (queued, running, finished, failed).
    /// </summary>
    public class ProductionStep : NotifyBase
    {
        private Color backColor = Color.White;

        public BasicWorkerContext Context { get; set; }

        /// <summary>
        /// The step of the task; a finished task is matched to its step by it.
        /// </summary>
        public int Step
        {
            get { return Context?.Step ?? 0; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                NotifyPropertyChanged(nameof(BackColor));
            }
        }
    }
}
