using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Core.Event_Arguments
{
    /// <summary>
    /// Commands a page asks to send to the device: keywords with their values, or one raw command.
    /// </summary>
    public class SendEventArgs : EventArgs
    {
        public SendEventArgs(Dictionary<string, string> commands)
            : this(commands, null)
        {
        }

        public SendEventArgs(Dictionary<string, string> commands, SpecialTaskInformation information)
        {
            Commands = commands;
            Information = information;
        }

        public SendEventArgs(string rawCommand)
        {
            RawCommand = rawCommand;
        }

        /// <summary>
        /// Keyword and value of each command; a null value sends the keyword alone.
        /// </summary>
        public Dictionary<string, string> Commands { get; }

        public string RawCommand { get; }

        /// <summary>
        /// Sent by a timer as a background poll, not by the user.
        /// </summary>
        public bool TimerBased { get; set; }

        public SpecialTaskInformation Information { get; set; }
    }
}
