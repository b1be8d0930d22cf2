using System;

namespace BRADEZA.SolviMex.Core.DiskAcces
{
    /// <summary>
    /// The progress of a write: bytes written of all bytes, and the percentage (0 to 100).
    /// </summary>
    public class TaskProgressChangedEventArgs : EventArgs
    {
        public TaskProgressChangedEventArgs(long processed, long total)
        {
            Processed = processed;
            Total = total;
            PercentDone = total > 0 ? processed * 100.0 / total : 100;
        }

        public double PercentDone { get; }

        public long Processed { get; }

        public long Total { get; }
    }
}
