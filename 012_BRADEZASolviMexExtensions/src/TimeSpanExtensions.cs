using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The time span in words, in the units chosen: hours, minutes, seconds ("1 Minute 5 Sekunden"). Units
        /// that are zero are left out; a span that is zero in all of them reads as zero of the smallest chosen unit.
        /// </summary>
        public static string ToReadableString(this TimeSpan span, bool hours, bool minutes, bool seconds)
        {
            if (!hours && !minutes && !seconds)
            {
                // No unit chosen: the span reads in all three.
                return span.ToReadableString(true, true, true);
            }
            var parts = new List<string>();
            var units = new (bool Shown, int Value, string One, string Many)[]
            {
                (hours, (int)span.TotalHours, "Stunde", "Stunden"),
                (minutes, hours ? span.Minutes : (int)span.TotalMinutes, "Minute", "Minuten"),
                (seconds, minutes || hours ? span.Seconds : (int)span.TotalSeconds, "Sekunde", "Sekunden")
            };
            string smallest = string.Empty;
            foreach (var unit in units)
            {
                if (!unit.Shown)
                {
                    continue;
                }
                smallest = "0 " + unit.Many;
                if (unit.Value != 0)
                {
                    parts.Add(unit.Value + " " + (Math.Abs(unit.Value) == 1 ? unit.One : unit.Many));
                }
            }
            return parts.Count > 0 ? string.Join(" ", parts) : smallest;
        }
    }
}
