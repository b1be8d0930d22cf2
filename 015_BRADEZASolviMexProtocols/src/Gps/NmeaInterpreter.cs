using System;
using System.Globalization;

namespace BRADEZA.SolviMex.Protocols.Gps
{
    /// <summary>
    /// Reads the position sentences of a GPS receiver (NMEA 0183: GGA with a fix, RMC with status A)
    /// and reports each position through <see cref="PositionReceived"/>.
    /// </summary>
    public class NmeaInterpreter
    {
        /// <summary>
        /// Raised with the position of each valid GGA or RMC sentence.
        /// </summary>
        public event Action<GeoCoordinate> PositionReceived;

        /// <summary>
        /// Parses one sentence ("$GPGGA,...*hh"); true when it gave a position. Sentences with a wrong
        /// or missing checksum, other sentences and positions without a fix are passed over.
        /// </summary>
        public bool Parse(string sentence)
        {
            int star = sentence?.IndexOf('*') ?? -1;
            if (star < 1 || sentence[0] != '$' || sentence.Length < star + 3 ||
                !byte.TryParse(sentence.Substring(star + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte checksum))
            {
                return false;
            }

            byte sum = 0;
            for (int i = 1; i < star; i++)
            {
                sum ^= (byte)sentence[i];
            }

            string[] words = sentence.Substring(1, star - 1).Split(',');
            if (sum != checksum || words[0].Length < 5)
            {
                return false;
            }

            // Latitude, N/S, longitude and E/W follow the time in GGA, and the status in RMC.
            int position;
            switch (words[0].Substring(words[0].Length - 3))
            {
                case "GGA":
                    position = words.Length > 6 && words[6] != "" && words[6] != "0" ? 2 : -1;
                    break;
                case "RMC":
                    position = words.Length > 6 && words[2] == "A" ? 3 : -1;
                    break;
                default:
                    position = -1;
                    break;
            }

            if (position < 0 || !TryGetDegree(words[position], words[position + 1], "S", out double latitude) ||
                !TryGetDegree(words[position + 2], words[position + 3], "W", out double longitude))
            {
                return false;
            }

            PositionReceived?.Invoke(new GeoCoordinate(latitude, longitude));
            return true;
        }

        /// <summary>
        /// (d)ddmm.mmmm and its hemisphere as decimal degrees, negative in the south or west.
        /// </summary>
        private static bool TryGetDegree(string value, string hemisphere, string negative, out double degree)
        {
            degree = 0;
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double raw))
            {
                return false;
            }

            double grad = Math.Floor(raw / 100);
            degree = (grad + (raw - grad * 100) / 60) * (hemisphere == negative ? -1 : 1);
            return true;
        }
    }
}
