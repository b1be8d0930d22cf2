using System.ComponentModel;

namespace BRADEZA.SolviMex.Core.Event_Arguments
{
    /// <summary>
    /// Lets the handlers of a command cancel it.
    /// </summary>
    public class CancelCommandEventArgs : CancelEventArgs
    {
    }
}
