/*
 * Builds and reads the STX/ETX frames of a radio module. Read turns a hex string into bytes and
 * asserts that ProtocolInterpreterFactory picks WzStxEtxInterpreter for them. It then returns the
 * telegram object, whose InterpretedData holds the decoded fields by name. The tests cover the
 * command builder, two replies with fields, one reply whose fields stay raw bytes, and replies
 * that give no output.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.StxEtx;
using System;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// STX/ETX frames of the radio module: the command frame and the replies as the factory hands them on.
    /// </summary>
    public class StxEtxTests
    {
        private static WzStxEtxTelegramObject Read(string hex)
        {
            byte[] data = hex.ToByteArray();
            IInterpreter interpreter = new ProtocolInterpreterFactory().GetInterpreter(data);
            Assert.IsType<WzStxEtxInterpreter>(interpreter);
            return Assert.IsType<WzStxEtxTelegramObject>(interpreter.InterpreteData(data, false, false));
        }

        [Fact]
        public void ModuleInfoAndDateAreAskedAndDecoded()
        {
            Assert.Equal("02 00 20 22 03", new StxEtxCommandBuilder().BuildCommand(new byte[] { 0x00, 0x20 }, true).ToHexString(false, true));

            var info = Read("02 80 20 01 12 34 12 34 56 78 FD 03");
            Assert.Equal(1, info.InterpretedData["AllModulesModulType"]);
            Assert.Equal(12, info.InterpretedData["AllModulesXX – XXXX"]);
            Assert.Equal(34, info.InterpretedData["AllModulesBuiltNumber"]);
            Assert.Equal("12345678", info.GetSerialNumber());
            // RawData keeps the whole frame, start and end bytes included.
            Assert.Equal("02 80 20 01 12 34 12 34 56 78 FD 03", info.RawData.ToHexString(false, true));

            var date = Read("02 80 21 03 07 15 0A 17 00 00 E3 03");
            Assert.Equal(new DateTime(2021, 7, 3, 10, 23, 0), date.InterpretedData["Datum"]);
            Assert.Contains("Datum: ", date.OutputFormated());
        }

        [Fact]
        public void HfFrequencyReplyGivesBothFrequencies()
        {
            var hf = Read("02 80 42 00 68 03 6C 03 9E 03");
            // The frequency fields stay raw two-byte arrays, and the export text prints them as
            // hex pairs, as the next test checks.
            Assert.Equal(new byte[] { 0x68, 0x03 }, hf.InterpretedData["Frequency T"]);
            Assert.Equal(new byte[] { 0x6C, 0x03 }, hf.InterpretedData["Frequency S"]);
        }

        [Fact]
        public void ExportTextShowsByteValuesAsHex()
        {
            Assert.Contains("Frequency T: 03 6A", Read("02 80 42 00 03 6A 03 68 9C 03").OutputFormated());
        }

        [Fact]
        public void UnknownReplyAndDateOfWrongLengthPrintWithoutValues()
        {
            // An unknown reply code, and the date reply above with one byte fewer, both give empty
            // text and an empty serial number.
            foreach (var reply in new[] { Read("02 80 55 01 02 03 DD 03"), Read("02 80 21 03 07 15 0A 17 00 E3 03") })
            {
                Assert.Equal(string.Empty, reply.OutputFormated());
                Assert.Equal(string.Empty, reply.GetSerialNumber());
            }
        }
    }
}
