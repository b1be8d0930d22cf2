using System;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Writes what the program sends and receives, and its progress texts, to the trace listeners of the
    /// program (System.Diagnostics.Trace).
    /// </summary>
    public static class TraceHelper
    {
        /// <summary>
        /// Writes the text as it is (callers end their lines themselves).
        /// </summary>
        public static void Trace(string text)
        {
            System.Diagnostics.Trace.Write(text);
        }

        /// <summary>
        /// Writes the bytes as hex, one line.
        /// </summary>
        public static void Trace(byte[] data)
        {
            Trace(data, false, string.Empty, false);
        }

        /// <summary>
        /// Writes the bytes as one line: the time when <paramref name="showDate"/>, the <paramref name="prefix"/>,
        /// then the bytes as text when <paramref name="ascii"/>, else as hex ("68 1F 1F 68").
        /// </summary>
        public static void Trace(byte[] data, bool ascii, string prefix, bool showDate)
        {
            string time = showDate ? DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fff") + " " : string.Empty;
            System.Diagnostics.Trace.WriteLine(time + prefix + (ascii ? data.ToText() : data.ToHexString(false, true)));
        }
    }
}
