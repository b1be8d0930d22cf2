/*
 * Tests validation errors on a ModelBase subclass, the IBM and ARC modes of Crc16, and a TripleDES
 * round trip through hex text. The nested Values class declares validation attributes; its Dns
 * setter validates on every set, while its PrimaryId setter does not.
 */
using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using BRADEZA.SolviMex.Core.Checksum;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Cryptography;
using System.Linq;
using System.Text;
using Xunit;

namespace XTool.Tests.Core
{
    public class CoreClassesTests
    {
        private class Values : ModelBase
        {
            private string dns;
            private int primaryId;

            /// <summary>
            /// The ',' splits the text, so each address in the list is checked; one bad entry makes
            /// the whole value invalid.
            /// </summary>
            [NetworkAdress(NetworkValidator.NET225, ',')]
            public string Dns
            {
                get { return dns; }
                set { ValidateProperty(value, nameof(Dns)); dns = value; }
            }

            /// <summary>
            /// This range is checked only when Validate runs, because the setter below stores the
            /// value without validating it.
            /// </summary>
            [MinMaxValue(255, 0)]
            public int PrimaryId
            {
                get { return primaryId; }
                set { primaryId = value; }
            }
        }

        [Fact]
        public void PropertyErrorsComeAndGoWithTheValue()
        {
            // 300 is above 255, so the second address is invalid.
            var values = new Values { Dns = "192.168.0.1,300.1.1.1" };
            Assert.True(values.HasErrors);
            Assert.Equal("Die Eingabe ist keine gültige Netzwerkadresse!", values.GetErrors(nameof(Values.Dns)).Cast<string>().Single());

            values.Dns = "192.168.0.1,0.0.0.0";
            Assert.False(values.HasErrors);

            // Validate checks the properties whose setters don't validate, too.
            values.PrimaryId = 256;
            Assert.False(values.HasErrors);
            values.Validate();
            Assert.True(values.HasErrors);
            // Validate reports the PrimaryId error, and Dns stays free of errors.
            Assert.Empty(values.GetErrors(nameof(Values.Dns)));
        }

        [Fact]
        public void Crc16GivesTheChecksumsOfTheIcg2Telegrams()
        {
            byte[] command = Encoding.ASCII.GetBytes("\u0002R260()");
            Assert.Equal(61383, new Crc16(Crc16Mode.Ibm).ComputeChecksum(command, command.Length));

            // A reply: the checksum covers STX and the text up to ')', not its five digits and ETX.
            byte[] reply = Encoding.ASCII.GetBytes("\u0002A260(002,18)12095\u0003");
            Assert.Equal(12095, new Crc16(Crc16Mode.Arc).ComputeChecksum(reply, reply.Length - 6));
        }

        [Fact]
        public void TripleDesHexTextDecodesToTheEncodedText()
        {
            using var crypt = new TripleDESCryptoService();
            string hex = crypt.EncodeAsString("ein langes Passwort 123");
            Assert.Equal("ein langes Passwort 123", crypt.DecodeString(hex));

            // The key has 24 bytes, the length of a three-key TripleDES key.
            crypt.SetDefaultKey(Enumerable.Range(30, 24).Select(i => (byte)i).ToArray());
            Assert.NotEqual(hex, crypt.EncodeAsString("ein langes Passwort 123"));
        }
    }
}
