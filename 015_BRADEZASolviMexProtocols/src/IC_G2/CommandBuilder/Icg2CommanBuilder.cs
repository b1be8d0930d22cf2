using System;
using System.Text;
using BRADEZA.SolviMex.Core.Checksum;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;

namespace BRADEZA.SolviMex.Protocols.IC_G2.CommandBuilder
{
    /// <summary>
    /// Command builder for IC.GUIDE-G2 or SC.GUIDE-G2 devices
    /// </summary>
    public class Icg2CommanBuilder
    {
        /// <summary>
        /// Generates the specified bytes out of the submitted commands
        /// </summary>
        /// <param name="baseCommand"><see cref="BaseCommandObject"/> Command</param>
        /// <param name="write">If we have to write something</param>
        /// <param name="values">withe w = true the values to be written in form of a string</param>
        public byte[] GenerateCommandBytes(BaseCommandObject baseCommand, bool write, string values)
        {
            // Create command string
            string commandString = null;
            // Telegram text is R or W, then group, value and channel digits, then "(nnn,data)"
            // where nnn is the zero-padded data length, e.g. "W271(003,abc)".
            if (write)
            {
                commandString += "W";
                commandString += baseCommand.Group.ToString() +
                                 baseCommand.Value.ToString() +
                                 baseCommand.Channel.ToString()
                                 + "(" + string.Format("{0:000}", values.Length) + "," + values + ")";
            }
            else
            {
                commandString += "R";
                commandString += baseCommand.Group.ToString() +
                                 baseCommand.Value.ToString() +
                                 baseCommand.Channel.ToString()
                                 + "()";
            }
            // Length is based on the UTF-8 byte count of the command text, so multibyte
            // characters in values fit the buffer.
            var strBytes = new UTF8Encoding().GetBytes(commandString);
            // total length
            var commandBytes = new byte[strBytes.Length + 7];

            // create command byte array (inkl start/stop byte & invalid crc bytes)
            commandBytes[0] = 0x02; // STX byte
            Buffer.BlockCopy(strBytes, 0, commandBytes, 1, strBytes.Length);

            // calculate crc
            var crc16 = new Crc16(Crc16Mode.Ibm);
            // The CRC covers STX plus the command text, not the CRC or ETX positions.
            var crcValue = crc16.ComputeChecksum(commandBytes, strBytes.Length + 1);

            //write crc bytes
            string crcString = String.Format("{0:00000}", crcValue);
            var crcBytes = new UTF8Encoding().GetBytes(crcString);
            Buffer.BlockCopy(crcBytes, 0, commandBytes, strBytes.Length + 1, crcBytes.Length);

            // ETX byte
            commandBytes[commandBytes.Length - 1] = 0x03;

            return commandBytes;
        }

        /// <summary>
        /// Unlike GenerateCommandBytes, reads always carry "(000,)" too, and null values become
        /// empty. The returned text has no STX/ETX but ends with the five CRC digits.
        /// </summary>
        public string GenerateCommandString(BaseCommandObject baseCommand, bool write, string values)
        {
            // Create command string
            string commandString = null;
            if (write)
            {
                commandString += "W";
            }
            else
            {
                commandString += "R";
            }

            if(values == null) { values = ""; }

            
                commandString += baseCommand.Group.ToString() +
                             baseCommand.Value.ToString() +
                             baseCommand.Channel.ToString()
                             + "(" + string.Format("{0:000}", values.Length) + "," + values + ")";

            var strBytes = new UTF8Encoding().GetBytes(commandString);
            // total length
            var commandBytes = new byte[strBytes.Length + 7];

            // create command byte array (inkl start/stop byte & invalid crc bytes)
            commandBytes[0] = 0x02; // STX byte
            Buffer.BlockCopy(strBytes, 0, commandBytes, 1, strBytes.Length);

            // calculate crc
            var crc16 = new Crc16(Crc16Mode.Ibm);
            // Same CRC range as GenerateCommandBytes, computed over the STX byte and the text, so
            // the string and byte forms agree only if their command text matches.
            var crcValue = crc16.ComputeChecksum(commandBytes, strBytes.Length + 1);

            string crcString = String.Format("{0:00000}", crcValue);

            commandString += crcString;
            return commandString;
        }
    }
}
