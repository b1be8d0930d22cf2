using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using BRADEZA.SolviMex.Core.Event_Arguments;
using BRADEZA.SolviMex.Extensions;

namespace MLogXPlugin.ViewModel.DeviceImplementation
{
    /// <summary>
    /// Collects the device's replies to the commands of one task and reads their
    /// <c>keyword=value</c> lines (the form <c>MLogXFormater</c> writes) into the readout. A page
    /// picks its groups out of it: a keyword belongs to a group when it starts with the group.
    /// </summary>
    public class MLogXInterpreter : IReadOutInterpreter
    {
        private readonly StringBuilder reply = new StringBuilder();
        private readonly AutoResetEvent received = new AutoResetEvent(false);

        /// <summary>
        /// Adds a part of a reply, as the connection delivers it.
        /// </summary>
        public bool Add(byte[] data)
        {
            lock (reply)
            {
                reply.Append(data.ToText());
            }

            received.Set();
            return true;
        }

        /// <summary>
        /// Adds saved readout lines.
        /// </summary>
        public void Add(string text)
        {
            Add(text.ToBytes());
        }

        /// <summary>
        /// Waits up to <paramref name="timeout"/> ms for a reply, then until no part has come for
        /// <paramref name="quiet"/> ms; false when none came.
        /// </summary>
        public bool WaitForReply(int timeout, int quiet)
        {
            if (!received.WaitOne(timeout))
            {
                return false;
            }

            while (received.WaitOne(quiet))
            {
            }

            return true;
        }

        /// <summary>
        /// The readout: every <c>keyword=value</c> line of the replies; a later line of the same
        /// keyword wins. Lines without "=" (acknowledgements) are left out.
        /// </summary>
        public Dictionary<string, string> Content
        {
            get
            {
                var content = new Dictionary<string, string>();
                string text;
                lock (reply)
                {
                    text = reply.ToString();
                }

                foreach (var line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        content[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }

                return content;
            }
        }

        /// <summary>
        /// The entries of the readout that belong to one of the groups, in the order of the readout.
        /// </summary>
        public List<KeyValuePair<string, string>> InterpredValues(ref Dictionary<string, string> content, params string[] groups)
        {
            return content.Where(x => groups.Any(g => x.Key.StartsWith(g, StringComparison.Ordinal))).ToList();
        }
    }
}
