using System.Collections.Generic;
using System.Windows.Input;
using Prism.Events;

namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    /// Hands the program the key bindings of its main window (its own and those of the plug-in shown); the program
    /// puts them on the main window in place of the old ones.
    /// </summary>
    public class RefreshInputBindingsEvent : PubSubEvent<List<InputBinding>>
    {
    }
}
