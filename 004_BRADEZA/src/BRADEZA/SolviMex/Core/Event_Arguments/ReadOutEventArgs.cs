using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.Event_Arguments
{
    /// <summary>
    /// A finished readout of a device: its answers by keyword, and the interpreter that picks a
    /// page's groups out of them.
    /// </summary>
    public class ReadOutEventArgs : EventArgs
    {
        public ReadOutEventArgs(Dictionary<string, string> content, IReadOutInterpreter interpreter)
        {
            Content = content;
            Interpreter = interpreter;
        }

        public Dictionary<string, string> Content { get; }

        public IReadOutInterpreter Interpreter { get; }
    }

    /// <summary>
    /// Picks the values of command groups out of a readout; the device's plug-in implements it.
    /// </summary>
    public interface IReadOutInterpreter
    {
        List<KeyValuePair<string, string>> InterpredValues(ref Dictionary<string, string> content, params string[] groups);
    }
}
