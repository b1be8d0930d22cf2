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
            Assert.Equal("02 80 20 01 12 34 12 34 56 78 FD 03", info.RawData.ToHexString(false, true));

            var date = Read("02 80 21 03 07 15 0A 17 00 00 E3 03");
            Assert.Equal(new DateTime(2021, 7, 3, 10, 23, 0), date.InterpretedData["Datum"]);
            Assert.Contains("Datum: ", date.OutputFormated());
        }
    }
}
