/*
 * Decodes WZ frames laid out as STX, type/direction, command, payload, checksum and end byte.
 * InterpreteData finds STX, verifies the checksum and splits out the header and payload.
 * InterpreteValue then picks a payload decoder by the command byte, and that decoder returns named
 * values in a dictionary. Validate repeats the framing and checksum checks without building a
 * telegram.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Properties.WZ;
using Guid = System.Runtime.InteropServices.GuidAttribute;

namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    [Guid("93AE446A-EA16-4C34-9BDF-5759E7161455")]
    public class WzStxEtxInterpreter : StxEtxInterpreter
    {
        public override ITelegram InterpreteData(byte[] data)
        {
            var telegramObject = new WzStxEtxTelegramObject();

            // Raw is set first, so every returned telegram keeps the received bytes, even one too
            // short to decode.
            telegramObject.Raw = data;

            // Six bytes is the minimum, five framing bytes plus one payload byte, and shorter
            // input yields a telegram with only Raw set.
            if (data.Length > 5)
            {
                var stx = 0;

                if (data[0] != StxEtxConstants.Stx)
                {
                    stx = data.FindIndex(y => y == StxEtxConstants.Stx);
                }
                
                if (stx > -1)
                {
                    // Check if checksum is right
                    var checksum = LibraryFunctions.CalculateChecksum(data.GetSubArray(stx, data.Length - 2 - stx));

                    // The checksum covers STX through the last payload byte, so with STX at 0 and
                    // 8 bytes that is indices 0 to 5, the checksum at 6 and the end byte at 7.
                    telegramObject.Command = data[stx + 2];
                    telegramObject.TypeDirection = data[stx + 1];
                    telegramObject.Checksum = data[data.Length - 2];

                    if (checksum != telegramObject.Checksum)
                    {
                        // A checksum mismatch returns null instead of a partial telegram, so
                        // callers must handle null.
                        return null;
                    }
                    
                    // The payload starts after STX, type and command and stops before the checksum
                    // and end byte, so 8 bytes with STX at 0 give indices 3 to 5.
                    telegramObject.Data = data.GetSubArray((3 + stx), data.Length - 5 - stx);

                    telegramObject.InterpretedData = InterpreteValue(telegramObject.Command, telegramObject.Data);

                    telegramObject.Footer = data[data.Length - 1];
                }
            }

            return telegramObject;
        }

        /// <summary>
        /// Reads three single BCD bytes, then a four-byte BCD number from bytes 3 to 6, and with
        /// fewer than three bytes the indexing throws.
        /// </summary>
        private Dictionary<string, object> GetModulInfo(byte[] data)
        {
            return new Dictionary<string, object>
            {
                { Commands.AllModules + Commands.AllModules_ModulType, data[0].BcdToInt() },
                { Commands.AllModules + Commands.AllModules_Firmware, data[1].BcdToInt() },
                { Commands.AllModules + Commands.AllModules_BuiltNumber, data[2].BcdToInt() },
                { Commands.AllModules + Commands.AllModules_ManufacturerNumber, data.GetSubArray(3, 4).BcdToInt(false) }
            };

        }

        /// <summary>
        /// Only a 32-byte payload is decoded, with multi-byte fields stored as raw sub-arrays, and
        /// any other length yields an empty dictionary.
        /// </summary>
        private Dictionary<string, object> GetWMbusData(byte[] data)
        {
            var mod = new Dictionary<string, object>();

            if (data.Length == 32)
            {
                mod.Add(Commands.WMbus_OperatinMode, data[0]);

                mod.Add(Commands.WMbus_HfTransmissionPower, data[1]);

                mod.Add(Commands.WMbus_ProtocolFormat, data[2]);

                mod.Add(Commands.WMbus_FrequenceT, data.GetSubArray(3, 2));

                mod.Add(Commands.WMbus_FrequenceS, data.GetSubArray(5, 2));

                mod.Add(Commands.WMbus_LogOn, data[7]);

                mod.Add(Commands.WMbus_LogOff, data[8]);

                mod.Add(Commands.WMbus_ActiveDays, data[9]);

                mod.Add(Commands.WMbus_TransmissionIntervall, data.GetSubArray(10, 2));

                mod.Add(Commands.WMbus_ActiveMonth, data.GetSubArray(12, 4));

                mod.Add(Commands.WMbus_Aes, data.GetSubArray(16, 16));

            }

            return mod;
        }

        public override bool Validate(byte[] data)
        {
           if (data.Length == 1)
            {
                return data[0] == StxEtxConstants.Acknowledge;
            }

            if (data.Length >= 2)
            {
                   // The base check requires the last byte to be ETX and is combined below with
                   // the checksum test.
                   var overrideResult = base.Validate(data);
            
                var stx = data.FindIndex(y => y == StxEtxConstants.Stx);

                if (stx > -1)
                {
                    // Check the checksum:
                    // Calculate checksum of data between STX and CHECKSUM ByteArray
                    var checksum = LibraryFunctions.CalculateChecksum(data.GetSubArray(stx, data.Length - 2 - stx));

                    // The non-short-circuit & still compares the checksum when the ETX check
                    // failed, and both must hold.
                    return data[data.Length - 2] == (byte)checksum & overrideResult;
                }

            }

            return false;
        }
        

        private Dictionary<string, object> GetHfFrequencies(byte[] data)
        {
            var mod = new Dictionary<string, object>();

            // Byte 0 is skipped, and the frequencies are kept as raw two-byte arrays from bytes
            // 1-2 and 3-4 under the same keys as the full WMbus record.
            if (data.Length == 5)
            {
                mod.Add(Commands.WMbus_FrequenceT, data.GetSubArray(1, 2));
                mod.Add(Commands.WMbus_FrequenceS, data.GetSubArray(3, 2));
            }

            return mod;
        }

        private Dictionary<string, object> InterpreteValue(byte command, byte[] data)
        {
            switch (command)
            {
                // Command 0x20 goes to the module-info decoder without a length check.
                case 0x20:
                    {
                        return GetModulInfo(data);
                    }
                case 0x21:
                    {
                        if (data.Length == 7)
                        {
                            var mod = new Dictionary<string, object>();

                            // The first six bytes are formatted as two-digit decimals, not BCD,
                            // and parsed strictly, so a value above 99 or an impossible date
                            // leaves the dictionary empty.
                            if (DateTime.TryParseExact($"{Convert.ToUInt16(data[0]):D2}/{Convert.ToUInt16(data[1]):D2}/{Convert.ToUInt16(data[2]):D2} {Convert.ToUInt16(data[3]):D2}:{Convert.ToUInt16(data[4]):D2}:{Convert.ToUInt16(data[5]):D2}", "dd/MM/yy HH:mm:ss", new CultureInfo("de-de"), DateTimeStyles.None, out var dateout))
                            {
                                mod.Add("Datum", dateout);
                            }
                            return mod;
                        }
                        else
                        {
                            return new Dictionary<string, object>();
                        }

                    }
                case 0x40:
                    {
                        return new Dictionary<string, object>();
                    }
                case 0x41:
                    {
                        return GetWMbusData(data);
                    }
                case 0x42:
                    {
                        return GetHfFrequencies(data);
                    }
                default:
                    return new Dictionary<string, object>();
            }
        }
    }
}
