/*
 * Holds one measured value with its OBIS code, number, row and raw text. It exposes the raw value
 * times the scaler as Value, and turns the Unix timestamp into a UTC DateTime.
 */
using System;

namespace BRADEZA.SolviMex.Protocols.Objects.Q3xEthernet
{
    public class Q3xObject
    {
        public Q3xObject()
        {
            this.rawValue = 0;
            // A scaler of 1 makes Value equal RawValue until another scaler is set.
            this.scaler = 1;
        }

        public DateTime TimeStamp
        {
            get
            {
                // Only positive Unix seconds are converted, counted from the epoch in UTC, e.g.
                // 86400 gives one day after it. Zero or a negative value returns default(DateTime)
                // with unspecified kind.
                if (UnixTimeStamp > 0)
                {
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    time = time.AddSeconds(UnixTimeStamp);

                    return time;
                }

                return new DateTime();
            }
        }

        private int number;

        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        private string obis;

        public string Obis
        {
            get { return obis; }
            set { obis = value; }
        }

        private double rawValue;

        public double RawValue
        {
            get { return rawValue; }
            set { rawValue = value; }
        }

        private double scaler;

        public double Scaler
        {
            get { return scaler; }
            set { scaler = value; }
        }

        private string unit;

        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        private long unixTimeStamp;

        public long UnixTimeStamp
        {
            get { return unixTimeStamp; }
            set { unixTimeStamp = value; }
        }

        private int row;

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        private string raw;

        public string Raw
        {
            get { return raw; }
            set { raw = value; }
        }

        public double Value
        {
            get
            {
                // E.g. RawValue 1234 with Scaler 10 gives 12340.
                return this.rawValue * this.scaler;
            }
        }

        public override string ToString()
        {
            // The printed number is the same scaled product as Value.
            return string.Format("{0} {1}", Value, Unit);
        }
    }
}
