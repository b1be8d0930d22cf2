using BRADEZA.SolviMex.Core.Checksum;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Interpreter
{
    /// <summary>
    /// Parses logged data files and framed serial replies into Icg2Telegram objects. A single
    /// telegram instance is filled in place and returned on every call.
    /// </summary>
    public class Icg2Interpreter : IInterpreter, IDisposable
    {
        /// <summary>
        /// The telegram
        /// </summary>
        private readonly Icg2Telegram telegram;

        /// <summary>
        /// The header interpreter
        /// </summary>
        private readonly Icg2HeaderInterpreter headerInterpreter;

        /// <summary>
        /// Initializes a new instance of the <see cref="Icg2Interpreter"/> class.
        /// </summary>
        public Icg2Interpreter()
        {
            telegram = new Icg2Telegram();
            headerInterpreter = new Icg2HeaderInterpreter();
            AddDoubleNan = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Icg2Interpreter"/> class.
        /// </summary>
        /// <param name="icg2Telegram">The icg2 telegram.</param>
        public Icg2Interpreter(Icg2Telegram icg2Telegram) : this()
        {
            // This replaces the telegram created by the parameterless constructor, while keeping
            // its header interpreter.
            this.telegram = icg2Telegram;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Icg2Interpreter" /> class.
        /// </summary>
        /// <param name="adddoubleNan">if set to <c>true</c> [adddouble nan].</param>
        public Icg2Interpreter(bool adddoubleNan) : this()
        {
            this.AddDoubleNan = adddoubleNan;
        }

        /// <summary>
        /// Gets a value indicating whether [add double nan].
        /// </summary>
        /// <value><c>true</c> if [add double nan]; otherwise, <c>false</c>.</value>
        public bool AddDoubleNan { get; set; }

        /// <summary>
        /// Interprets from bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns></returns>
        public Icg2Telegram InterpreteTelegram(byte[] bytes)
        {
            var lines = new string[] { };

            // The files are Latin-1 (the labels' ä is the single byte that Validate looks for).
            // Splitting on "\r\n", "\n" and "\r" with RemoveEmptyEntries drops blank lines, as the file path does.
            using (var r = new StreamReader(new MemoryStream(bytes), Encoding.Latin1))
            {
                lines = r.ReadToEnd().Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            }

            return InterpreteTelegram(lines);
        }

        /// <summary>
        /// Interprets from string.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Icg2Telegram InterpreteTelegram(string[] data)
        {
            // A null header means the data is not a telegram. The values and the Valid flag are
            // then left as they were.
            telegram.Header = this.headerInterpreter.InterpretHeader(data);

            if (telegram.Header != null)
            {
                telegram.MeasureingValues = GetMeasuringValues(data).ToList();
                // The same telegram instance is reused on every call, so state flags from earlier
                // calls stay set.
                telegram.State = telegram.State.AddFlag(TelegramState.Valid);
            }

            return telegram;
        }

        /// <summary>
        /// Interprets from file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        public Icg2Telegram InterpreteTelegram(string file)
        {
            telegram.Header = this.headerInterpreter.InterpretHeader(file);

            if (telegram.Header != null)
            {
                // Empty lines are removed so that line indexes match the byte-array path.
                var lines = File.ReadLines(file, Encoding.Latin1).Where(x => !string.IsNullOrEmpty(x));
                telegram.MeasureingValues = GetMeasuringValues(lines);
                telegram.State = telegram.State.AddFlag(TelegramState.Valid);
            }

            return telegram;
        }

        public string InterpreteTelegram(byte[] receivedBytes, BaseCommandObject outCommand)
        {
            if (receivedBytes == null || receivedBytes.Length < 2)
                return null;

            if (receivedBytes[0] != 2)
                return null;

            if (receivedBytes[receivedBytes.Length - 1] != 3)
                return null;

            // The frame must start with byte 2 and end with byte 3. Only the bytes between them
            // are decoded as UTF-8.
            var readString = new UTF8Encoding().GetString(receivedBytes, 1, receivedBytes.Length - 2);

            if (readString.Length == 0 || readString[0] != 'A')
            {
                return null;
            }

            // The shortest valid reply is nine characters: 'A', three command digits, '(', three
            // length digits and ','. The data follows, then ')' and the checksum.
            if (readString.Length < 9)
            {
                throw new Exception("Keine gültige Daten vom Gerät erhalten.");
            }


            // Convert.ToInt32 throws a FormatException if the three characters are not digits.
            int command = Convert.ToInt32(readString.Substring(1, 3));


            if (!outCommand.Equals(command))
            {
                throw new Exception("Es wurde die falschen Daten zu der aktuellen Anfrage empfangen.");
            }

            if (readString[4] != '(')
            {
                throw new Exception("Keine gültige Daten vom Gerät erhalten.");
            }


            var recievedXMLBytes = int.TryParse(readString.Substring(5, 3), out int length);

            if (readString[8] != ',')
            {
                throw new Exception("Keine gültige Kommandocodierung.");
            }

            // This counts the characters between the comma at index 8 and the last ')'. For
            // "A012(005,hello)" the ')' is at 14, so 14 - 9 = 5 matches "005". With no ')' this is
            // -10 and the check below throws.
            var cnt = readString.LastIndexOf(')') - 9;

            // If the length digits don't parse, length is 0, so only an empty payload passes.
            if (length < 0 || length != cnt)
            {
                throw new Exception("Es wurden ungültige Daten empfangen.");
            }

            // 7-4 need no checksum check. 
            if (!(outCommand.Group == 7 && outCommand.Value == 4))
            {
                // Length - 6 leaves out the five checksum digits and the closing byte 3.
                var data = new Crc16(Crc16Mode.Arc).ComputeChecksum(receivedBytes, receivedBytes.Length - 6);

                var checksumStart = readString.LastIndexOf(')') + 1;

                // The checksum is the five decimal characters after the last ')'. The bounds check
                // keeps Substring from throwing on a short tail.
                if (receivedBytes.Length >= 6 && checksumStart + 5 <= readString.Length && ushort.TryParse(readString.Substring(checksumStart, 5), out ushort recievedChecksum))
                {
                    if (recievedChecksum != data)
                    {
                        throw new Exception("Die Checksumme der empfangenen Daten ist ungültig.");
                    }
                }
                else
                {
                    throw new Exception("Es wurde keine Checksumme empfangen.");
                }
            }


            // The earlier check put the comma at index 8, so the payload starts at 9 and is length
            // characters long.
            var idx = readString.IndexOf(',') + 1;

            return readString.Substring(idx, length);
        }

        /// <summary>
        /// Maps a signal quality to a field strength. 0 gives -113, 31 gives -51 and 99 gives -200.
        /// Any other value takes 2n - 113, so 10 gives -93. Values outside these cases are not
        /// rejected.
        /// </summary>
        public static int CalculateFieldStrength(int signalStrength)
        {
            int fieldstrength;

            if (signalStrength == 0)
            {
                fieldstrength = -113;
            }
            else if (signalStrength == 31)
            {
                fieldstrength = -51;
            }
            else if (signalStrength == 99)
            {
                fieldstrength = -200;
            }
            else
            {
                fieldstrength = 2 * signalStrength - 113;
            }

            return fieldstrength;
        }

        /// <summary>
        /// Gets the measuring values.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        private List<Tuple<DateTime, double>> GetMeasuringValues(IEnumerable<string> columns)
        {
            var retVal = new List<Tuple<DateTime, double>>();

            // The first nine lines are skipped. Each later line is read as "HH:mm:ss,value". A
            // line whose time or value fails to parse is dropped without notice.
            for (int i = 9; i < columns.Count(); i++)
            {
                var arr = columns.ElementAt(i).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (arr.Length > 0)
                {
                    if (DateTime.TryParseExact(arr[0], "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime messageTime))
                    {
                        DateTime currentDate = telegram.Header.Date;

                        // The log holds only clock times, so each one takes its date from the
                        // header.
                        var dt = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, messageTime.Hour, messageTime.Minute, messageTime.Second);

                        if (arr.Length > 1)
                        {
                            var value = arr[1];

                            // The comma separates the columns, so a decimal is written with a dot:
                            // read with the invariant culture, whatever the machine's culture.
                            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double val))
                            {
                                Tuple<DateTime, double> res = new Tuple<DateTime, double>(dt, val);
                                retVal.Add(res);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Nomalizes the specified telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        internal void Nomalize(Icg2Telegram telegram)
        {
            for (int i = 0; i < telegram.MeasureingValues.Count; i++)
            {
                telegram.MeasureingValues[i] = this.Nomalize(telegram.MeasureingValues[i]);
            }
        }

        /// <summary>
        /// Nomalizes the specified measuring.
        /// </summary>
        /// <param name="measuring">The measuring.</param>
        /// <returns></returns>
        internal Tuple<DateTime, double> Nomalize(Tuple<DateTime, double> measuring)
        {
            // Multiplies by 10^Exponent of this interpreter's telegram header. For example, 1234
            // with exponent -2 becomes 12.34. UnNomalize divides by the same factor to undo it.
            return new Tuple<DateTime, double>(measuring.Item1, measuring.Item2 * Math.Pow(10, this.telegram.Header.Exponent));
        }

        /// <summary>
        /// Nomalizes the specified telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        internal void UnNomalize(Icg2Telegram telegram)
        {
            for (int i = 0; i < telegram.MeasureingValues.Count; i++)
            {
                telegram.MeasureingValues[i] = this.UnNomalize(telegram.MeasureingValues[i]);
            }
        }

        /// <summary>
        /// Nomalizes the specified measuring.
        /// </summary>
        /// <param name="measuring">The measuring.</param>
        /// <returns></returns>
        internal Tuple<DateTime, double> UnNomalize(Tuple<DateTime, double> measuring)
        {
            return new Tuple<DateTime, double>(measuring.Item1, measuring.Item2 / Math.Pow(10, this.telegram.Header.Exponent));
        }

        /// <summary>
        /// Interpretes the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="syncronize">if set to <c>true</c> [syncronize].</param>
        /// <param name="normalized">if set to <c>true</c> [normalized].</param>
        /// <returns>
        /// The calculated telegram object
        /// </returns>
        public ITelegram InterpreteData(byte[] data, bool syncronize = false, bool normalized = false)
        {
            Icg2Telegram sgtel = InterpreteTelegram(data);

            if (normalized) { this.Nomalize(sgtel); }

            return sgtel;
        }

        /// <summary>
        /// Interpretes the data.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="syncronize">if set to <c>true</c> [syncronize].</param>
        /// <param name="normalized">if set to <c>true</c> [normalized].</param>
        /// <param name="isPath">if set to <c>true</c> [is path].</param>
        /// <returns>
        /// The interpreted telegram object.
        /// </returns>
        public ITelegram InterpreteData(string path, bool syncronize = false, bool normalized = false, bool isPath = false)
        {
            Icg2Telegram sgtel = InterpreteTelegram(path);

            if (normalized) { this.Nomalize(sgtel); }

            return sgtel;
        }

        private readonly byte[] dateValidate = { 68, 97, 116, 117, 109, 58 };
        private readonly byte[] serialValidate = { 90, 228, 104, 108, 101, 114, 110, 117, 109, 109, 101, 114, 58 };
        private readonly byte[] exponentValidate = { 69, 120, 112, 111, 110, 101, 110, 116, 58 };
        private readonly byte[] unitValidate = { 69, 105, 110, 104, 101, 105, 116, 58 };
        private readonly byte[] mediumValidate = { 77, 101, 100, 105, 117, 109, 58 };
        private readonly byte[] impulsZValidate = { 73, 109, 112, 117, 108, 115, 119, 101, 114, 116, 105, 103, 107, 101, 105, 116, 32, 90, 228, 104, 108, 101, 114, 58 };

        public bool Validate(byte[] data)
        {
            var retVal = false;

            // Input of 120 bytes or fewer always returns false. Two labels must sit at fixed
            // offsets 0 and 17. The others are searched for anywhere and then compared at the
            // position found.
            if (data.Length > 120)
            {
                var arr = data.GetSubArray(0, 6);
                retVal = arr.SequenceEqual(this.dateValidate);
                arr = data.GetSubArray(17, 13);
                retVal &= arr.SequenceEqual(this.serialValidate);
                var pos = data.PatternFirst(this.exponentValidate);
                arr = data.GetSubArray(pos, 9);
                retVal &= arr.SequenceEqual(this.exponentValidate);
                pos = data.PatternFirst(this.unitValidate);
                arr = data.GetSubArray(pos, 8);
                retVal &= arr.SequenceEqual(this.unitValidate);
                pos = data.PatternFirst(this.mediumValidate);
                arr = data.GetSubArray(pos, 7);
                retVal &= arr.SequenceEqual(this.mediumValidate);
                pos = data.PatternFirst(this.impulsZValidate);
                arr = data.GetSubArray(pos, 24);
                retVal &= arr.SequenceEqual(this.impulsZValidate);
            }

            return retVal;
        }

        /// <summary>
        /// A data file is one telegram.
        /// </summary>
        public byte[][] GetTelegramData(byte[] data)
        {
            return new[] { data };
        }

        public int GetOffset()
        {
            return 0;
        }


        /// <summary>
        /// The disposed
        /// </summary>
        private bool disposed;

        ~Icg2Interpreter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose is idempotent. There are no resources to release beyond setting the flag.
            if (disposed)
                return;
            disposed = true;
        }
    }
}
