/*
 * Tests the IC_G2 pulse logger as the program handles it. Icg2CommanBuilder builds command
 * telegrams, Icg2Interpreter checks and reads the replies, and ProtocolInterpreterFactory routes
 * text data files to that interpreter, which reads them into an Icg2Telegram.
 * Icg2LogbookInterpreter turns logbook frames into entries with texts. Replies and commands are
 * wrapped with Frame. Data files start from DataFile, with a single part replaced where a case
 * needs it.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.IC_G2.CommandBuilder;
using BRADEZA.SolviMex.Protocols.IC_G2.Interpreter;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;
using BRADEZA.SolviMex.Protocols.Interpreter;
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// The GSM pulse logger: its command telegrams and replies, its data files and its logbook.
    /// </summary>
    public class Icg2Tests
    {
        /// <summary>
        /// Key and value header lines come first, then the column line and three rows of time and
        /// value. The date 03.07.21 and each row's time combine into the timestamps the tests
        /// check, so 00:30:00 becomes 2021-07-03 00:30. The trailing CRLF ends the last row like
        /// the others.
        /// </summary>
        private static readonly string DataFile = string.Join("\r\n", "Datum: 03.07.21", "Zählernummer: 12345678", "Exponent: -3", "Einheit: 3",
            "Medium: 7", "Impulswertigkeit Zähler: 1", "Impulswertigkeit Nenner: 1", "Logintervall: 15", "Uhrzeit,Messwert",
            "00:15:00,1000", "00:30:00,1250", "00:45:00,1500") + "\r\n";

        /// <summary>
        /// Wraps a telegram's text bytes between the start byte 0x02 and the end byte 0x03, the
        /// form in which the builder returns commands and the interpreter takes replies.
        /// </summary>
        private static byte[] Frame(string text)
        {
            return new byte[] { 0x02 }.Concat(text.ToBytes()).Append((byte)0x03).ToArray();
        }

        [Fact]
        public void SignalStrengthIsReadAndItsReplyChecked()
        {
            // The same command object drives both building the request and checking its reply.
            var command = new BaseCommandObject(ModemValueObject.SignalStrength, 0);

            // With false as the second argument a read command (R) is built, and the builder
            // appends the digits after the parentheses itself.
            Assert.Equal(Frame("R260()61383"), new Icg2CommanBuilder().GenerateCommandBytes(command, false, null));
            // The value part after the length 002 comes back as text.
            string quality = new Icg2Interpreter().InterpreteTelegram(Frame("A260(002,18)12095"), command);
            Assert.Equal("18", quality);
            // Worked: a quality of 18 converts to a field strength of -77.
            Assert.Equal(-77, Icg2Interpreter.CalculateFieldStrength(int.Parse(quality)));
            // Only the last checksum digit differs, 5 turned into 6, and the reply is rejected
            // with an Exception.
            Assert.Throws<Exception>(() => new Icg2Interpreter().InterpreteTelegram(Frame("A260(002,18)12096"), command));
            // With true and a value a write command (W) is built, with the value's length 006
            // before the value.
            byte[] written = new Icg2CommanBuilder().GenerateCommandBytes(command, true, "Zähler");
            // Index 1 skips the start byte and length - 7 drops the six bytes after the closing
            // parenthesis; decoding as UTF-8 lets the ä compare.
            Assert.Equal("W260(006,Zähler)", System.Text.Encoding.UTF8.GetString(written, 1, written.Length - 7));
            Assert.StartsWith("W260(006,Zähler)", new Icg2CommanBuilder().GenerateCommandString(command, true, "Zähler"));
        }

        [Fact]
        public void OnlyTheLogbookReplyGoesWithoutChecksum()
        {
            var serial = new BaseCommandObject(ServiceValueObject.SerialNumber, 0);

            // The serial number reply is checked like the signal reply: its value comes back
            // unchanged, and one changed checksum digit makes it throw.
            Assert.Equal("12345678", new Icg2Interpreter().InterpreteTelegram(Frame("A720(008,12345678)05439"), serial));
            Assert.Throws<Exception>(() => new Icg2Interpreter().InterpreteTelegram(Frame("A720(008,12345678)05438"), serial));
        }

        [Fact]
        public void DataFileOpensAsTheProtocolViewOpensIt()
        {
            byte[] data = DataFile.ToBytes();
            // The factory recognises the pulse logger from the file content alone, as the protocol
            // view does.
            IInterpreter interpreter = new ProtocolInterpreterFactory().GetInterpreter(data);
            Assert.IsType<Icg2Interpreter>(interpreter);

            // With both flags false the telegram keeps raw values; NormalizeValue scales them
            // afterwards.
            var telegram = Assert.IsType<Icg2Telegram>(interpreter.InterpreteData(data, false, false));
            Assert.Equal(new DateTime(2021, 7, 3), telegram.Header.Date);
            Assert.Equal(-3, telegram.Header.Exponent);
            Assert.Equal(new[] { 1000.0, 1250, 1500 }, telegram.MeasureingValues.Select(x => x.Item2));
            Assert.Equal(new DateTime(2021, 7, 3, 0, 30, 0), telegram.MeasureingValues[1].Item1);
            Assert.Equal("12345678", telegram.GetSerialNumber());
            Assert.Contains("Zählernummer: 12345678", telegram.OutputFormated());
            // Normalising applies the exponent -3: 1000 becomes 1.0, compared to nine decimal
            // places.
            telegram.NormalizeValue();
            Assert.Equal(1.0, telegram.MeasureingValues[0].Item2, 9);
        }

        [Theory]
        [InlineData("\n")]
        [InlineData("\r")]
        public void DataBytesAreSplitOnEveryLineEnding(string newLine)
        {
            // Every CRLF becomes the given single line ending, so header and rows must still be
            // found with only LF or only CR.
            byte[] data = DataFile.Replace("\r\n", newLine).ToBytes();
            Assert.Equal(-3, new Icg2HeaderInterpreter().InterpretHeader(data).Exponent);
            var telegram = new Icg2Interpreter().InterpreteTelegram(data);
            Assert.Equal(new DateTime(2021, 7, 3), telegram.Header.Date);
            Assert.Equal(new[] { 1000.0, 1250, 1500 }, telegram.MeasureingValues.Select(x => x.Item2));
        }

        [Fact]
        public void DotDecimalsAreReadUnderAGermanCulture()
        {
            // The culture is saved and restored in finally so later code on this thread doesn't
            // parse numbers under de-DE, where the comma is the decimal separator.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Only the second row gets a dot decimal, which must still read as 1250.5 under
                // the German culture.
                var telegram = new Icg2Interpreter().InterpreteTelegram(DataFile.Replace(",1250", ",1250.5").ToBytes());
                Assert.Equal(new[] { 1000.0, 1250.5, 1500 }, telegram.MeasureingValues.Select(x => x.Item2));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MeterNumberKeepsItsLeadingZeros()
        {
            // The meter number has to be kept as text, in the serial number and in the printout;
            // read as a number it would lose its leading zeros.
            byte[] data = DataFile.Replace("12345678", "00123456").ToBytes();
            var telegram = (Icg2Telegram)new ProtocolInterpreterFactory().GetInterpreter(data).InterpreteData(data, false, false);
            Assert.Equal("00123456", telegram.GetSerialNumber());
            Assert.Contains("Zählernummer: 00123456", telegram.OutputFormated());
        }

        [Fact]
        public void LongMBusFilesStillReachTheMBusInterpreter()
        {
            // One wired M-Bus frame; three copies in a row make a longer file that the factory
            // must still hand to MBusInterpreter and not to the pulse logger's interpreter.
            byte[] frame = "68 2A 2A 68 08 01 72 78 56 34 12 43 04 01 07 2A 00 00 00 0C 13 45 23 01 00 4C 13 00 10 01 00 42 6C 01 31 04 6D 1E 0A 0F 35 02 FD 17 00 00 D3 16".ToByteArray();

            Assert.IsType<MBusInterpreter>(new ProtocolInterpreterFactory().GetInterpreter(frame.Concat(frame).Concat(frame).ToArray()));
        }

        [Fact]
        public void LogbookFramesGiveEntriesWithTheirTexts()
        {
            var command = new BaseCommandObject(ServiceValueObject.NoteBook, 0);
            // Two logbook reply frames received back to back, the first dated 03.07.21 and the
            // second 04.07.21.
            byte[] received = Frame("A740(031,03.07.21|10:23:00|20|13|0|0|0|0)").Concat(Frame("A740(030,04.07.21|00:00:05|50|1|1|2|0|0)")).ToArray();
            var logbook = new Icg2LogbookInterpreter();

            // ParseLogBook yields one row per entry, and each row's fields are cast to strings for
            // GetEntriesFromDevice.
            var rows = logbook.ParseLogBook(received, command).Select(x => x.Cast<string>().ToArray()).ToList();
            var entries = logbook.GetEntriesFromDevice(rows);

            // The entries come out newest first: the 04.07.21 frame is entry 0 although it was
            // received second.
            Assert.Equal(new[] { new DateTime(2021, 7, 4, 0, 0, 5), new DateTime(2021, 7, 3, 10, 23, 0) }, entries.Select(x => x.LogDateTime));
            Assert.Equal(new[] { "Batterie/Akku", "Modem" }, entries.Select(x => x.ErrorCodeText));
            Assert.Equal(new[] { "Ladevorgang gestartet", "Keine GSM-Verbindung" }, entries.Select(x => x.DetailCodeText));
            // Entry 0 is the later frame, so this extra information comes from its fields.
            Assert.Equal("Ladevorgang: 12", entries[0].AdvancedInformation);
        }
    }
}
