/*
 * Holds one decoded telegram: a header whose fields are read from HeaderInformation by
 * resource-string keys, and a list of timestamped measured values. OutputFormated writes the
 * header fields and then one row per measurement into a single text block. NormalizeValue and
 * UnNormalizeValue hand the telegram to an Icg2Interpreter to convert its values. They track that
 * conversion with the Normalized state flag, so each direction runs only when the flag shows it is
 * due.
 */
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.IC_G2.Interpreter;
using BRADEZA.SolviMex.Protocols.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using static BRADEZA.SolviMex.Protocols.IC_G2.Interpreter.Icg2Interpreter;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Objects
{
    public class Icg2Telegram : ITelegram
    {
        public Icg2Telegram()
        {
            this.Header = new Icg2Header();
            this.MeasureingValues = new List<Tuple<DateTime, double>>();
        }

        public Icg2Header Header { get; set; }
        public List<Tuple<DateTime, double>> MeasureingValues { get; set; }

        public override string GetSerialNumber()
        {
            var serial = string.Empty;
            if (Header != null)
            {
                // The serial is looked up by its resource key; an empty string comes back only
                // when there is no header.
                serial = Header.HeaderInformation[Icg2Resources.Icg2Serial].ToString();
            }
            return serial;
        }

        public override string OutputFormated()
        {
            StringBuilder sb = new StringBuilder();
            OutputHeader(sb);
            OutputValue(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Writes eight header fields in a fixed order, each as "label: value", then calls
        /// OutputBeforSection. Nothing is written when Header is null.
        /// </summary>
        private void OutputHeader(StringBuilder sb)
        {
            if (Header != null)
            {
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2Date, Header.HeaderInformation[Icg2Resources.Icg2Date]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2Serial, Header.HeaderInformation[Icg2Resources.Icg2Serial]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2Exponent, Header.HeaderInformation[Icg2Resources.Icg2Exponent]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2Unit, Header.HeaderInformation[Icg2Resources.Icg2Unit]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2Medium, Header.HeaderInformation[Icg2Resources.Icg2Medium]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2ImpulsZ, Header.HeaderInformation[Icg2Resources.Icg2ImpulsZ]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2ImpulsN, Header.HeaderInformation[Icg2Resources.Icg2ImpulsN]));
                sb.AppendLine(string.Format("{0}: {1}", Icg2Resources.Icg2LogIntervall, Header.HeaderInformation[Icg2Resources.Icg2LogIntervall]));
                OutputBeforSection(sb);
            }

        }

        private void OutputValue(StringBuilder sb)
        {
            // Writes a heading row, then one row per measurement in list order, as timestamp, 20
            // spaces, value.
            sb.AppendLine(Icg2Resources.Icg2Time + new string(' ', 25) + Icg2Resources.Icg2MeasuredValue);
            foreach (Tuple<DateTime, double> messwert in MeasureingValues)
            {
                sb.AppendLine(string.Format("{0}{1}{2}", messwert.Item1, new string(' ', 20), messwert.Item2));
            }
        }

        /// <summary>
        /// The flag check means values are converted only once until UnNormalizeValue clears the
        /// flag. The flag is set only after Nomalize returns, so an exception leaves the telegram
        /// marked as not normalized. The interpreter is disposed by the using block whether or not
        /// the call throws.
        /// </summary>
        public override void NormalizeValue()
        {
            if (!State.HasFlag(TelegramState.Normalized))
            {
                using (Icg2Interpreter interpret = new Icg2Interpreter(this))
                {
                    interpret.Nomalize(this);
                }

                this.State = this.State.AddFlag(TelegramState.Normalized);
            }
        }

        /// <summary>
        /// Mirrors NormalizeValue: it runs only while the flag is set, and clears the flag only
        /// after UnNomalize returns.
        /// </summary>
        public override void UnNormalizeValue()
        {
            if (this.State.HasFlag(TelegramState.Normalized))
            {
                using (Icg2Interpreter interpret = new Icg2Interpreter(this))
                {
                    interpret.UnNomalize(this);
                }

                this.State = this.State.RemoveFlag(TelegramState.Normalized);
            }
        }
    }
}
