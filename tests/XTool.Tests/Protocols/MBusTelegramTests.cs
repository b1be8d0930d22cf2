/*
 * Tests M-Bus decoding along the protocol view's path. ProtocolInterpreterFactory picks an
 * interpreter from the raw bytes, GetTelegramData splits them into frames, and InterpreteData
 * decodes each frame into a telegram with header, records, OBIS codes, units and a printout. The
 * hex constants are wired, wireless, encrypted and container frames. Read turns one of them into
 * telegrams, with optional normalisation, wireless settings and key, and AssertW1Records checks
 * the records those frames share. Frames built inside a test get their L-field and checksum
 * rewritten by hand. Tests that use meter descriptions load MBusIdentifier's static lookup tables
 * from a temporary folder and reload them from the emptied folder at the end.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.CommandBuilder;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Protocols.Objects;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// The telegrams go the way of the protocol view: the factory picks the interpreter, which
    /// splits the data and decodes each frame.
    /// </summary>
    public class MBusTelegramTests
    {
        /// <summary>
        /// Wired long frame of a water meter, 48 bytes long; AssertW1Records checks its decoded
        /// records, and several other frames reuse its header or its records.
        /// </summary>
        private const string W1 = "68 2A 2A 68 08 01 72 78 56 34 12 43 04 01 07 2A 00 00 00 0C 13 45 23 01 00 4C 13 00 10 01 00 42 6C 01 31 04 6D 1E 0A 0F 35 02 FD 17 00 00 D3 16";
        /// <summary>
        /// Wired heat meter frame; its last record is manufacturer data 01 02 03.
        /// </summary>
        private const string W2 = "68 38 38 68 08 05 72 21 43 65 87 43 04 01 04 10 00 00 00 04 06 39 30 00 00 04 03 E8 03 00 00 84 10 06 10 27 00 00 02 5B 41 00 02 5F 2D 00 02 61 14 00 04 3B 7B 00 00 00 0F 01 02 03 D3 16";
        /// <summary>
        /// Unencrypted wireless frame with W1's manufacturer and meter ID, carrying W1's volume and
        /// date records.
        /// </summary>
        private const string WM0 = "1A 44 43 04 78 56 34 12 01 07 7A 2A 00 00 00 0C 13 45 23 01 00 04 6D 1E 0A 0F 35";
        /// <summary>
        /// The wireless frame encrypted in mode 5 with Key; once decrypted it gives the same
        /// records as WM0.
        /// </summary>
        private const string WM5 = "1E 44 43 04 78 56 34 12 01 07 7A 2A 00 10 05 AC B3 85 2B 88 D7 8E 51 48 8F 49 05 C9 5F 55 77";
        /// <summary>
        /// Wired frame whose single record is a container holding WM0 byte for byte.
        /// </summary>
        private const string C1 = "68 2D 2D 68 08 02 72 11 22 33 44 43 04 01 31 05 00 00 00 0D FD 3B 1A 44 43 04 78 56 34 12 01 07 7A 2A 00 00 00 0C 13 45 23 01 00 04 6D 1E 0A 0F 35 B3 16";
        /// <summary>
        /// AES-128 key of 16 bytes, for WM5 and for the frames the tests encrypt themselves.
        /// </summary>
        private const string Key = "000102030405060708090A0B0C0D0E0F";
        // Water meter: 123456 x 10^-2 m³ (VIF 14), 300 x 10^-3 m³/min (VIF 44), 10000 x 10^-3 m³ with VIFE 74 (x 10^-2).
        private const string W3 = "68 20 20 68 08 01 72 78 56 34 12 43 04 01 07 2B 00 00 00 0C 14 56 34 12 00 02 44 2C 01 0C 93 74 00 00 01 00 4C 16";

        /// <summary>
        /// The factory decides from the bytes alone which interpreter applies.
        /// </summary>
        private static IInterpreter Pick(byte[] data)
        {
            return new ProtocolInterpreterFactory().GetInterpreter(data);
        }

        /// <summary>
        /// Turns hex text into bytes, picks the interpreter and splits the stream into frames, then
        /// interprets each frame with the normalize flag. The cast to MBusInterpreter throws for
        /// any other interpreter, so only data that picks an M-Bus interpreter may be passed.
        /// Settings and key are set before any frame is read.
        /// </summary>
        private static MBusTelegramObject[] Read(string hex, bool normalize = false, WirelessSettings settings = WirelessSettings.None, string key = null)
        {
            byte[] data = hex.ToByteArray();
            using (IInterpreter interpreter = Pick(data))
            {
                ((MBusInterpreter)interpreter).WirelessSettings = settings;
                // Without a key none is set, and the failing container case relies on that.
                if (key != null)
                {
                    ((MBusInterpreter)interpreter).SetInformation(key);
                }
                // ToArray runs inside the using block; a lazy Select returned as it is would
                // decode after the interpreter is disposed.
                return interpreter.GetTelegramData(data).Select(x => (MBusTelegramObject)interpreter.InterpreteData(x, false, normalize)).ToArray();
            }
        }

        /// <summary>
        /// Checks the records that W1, WM0 and the decrypted frames share, starting at index first
        /// for telegrams that carry other records before them.
        /// </summary>
        private static void AssertW1Records(MBusTelegramObject telegram, int first = 0)
        {
            var records = telegram.DataObjects.Skip(first).ToList();
            // The volume stays the raw 12345 as a long, in litres, until NormalizeValue is called.
            Assert.Equal(12345L, records[0].MbusValue);
            Assert.Equal("l", records[0].Unit);
            Assert.Equal("8-1:80.8.1#/1000", records[0].ObisCode);
            // The date record is found by its VIF 0x6D and not by position, since the record
            // counts differ between frames.
            Assert.Equal(new DateTime(2024, 5, 15, 10, 30, 0), records.Single(x => x.RelatedVif.Value == 0x6D).MbusValue);
        }

        [Fact]
        public void WiredWaterMeterDecodesHeaderRecordsAndPrintout()
        {
            Assert.IsType<MBusInterpreter>(Pick(W1.ToByteArray()));
            var telegram = Read(W1).Single();

            Assert.Equal(TelegramState.Valid, telegram.State);
            Assert.Equal(12345678, telegram.Header.IdentificationNumber);
            Assert.Equal("ABC", telegram.Header.Manufacturer);
            Assert.Equal("7 - Wasser", telegram.Header.Medium);
            Assert.Equal(42, telegram.Header.AccessNumber);
            Assert.Equal("12345678", telegram.GetSerialNumber());
            Assert.NotEmpty(telegram.TelegramHash);

            var records = telegram.DataObjects;
            Assert.Equal(5, records.Count);
            AssertW1Records(telegram);
            Assert.Equal("Volumen", records[0].Description);
            Assert.Equal("m³", records[0].ObisInformation.Unit);
            // Record 1 is the volume with storage number 1, read as 11000.
            Assert.Equal(1, records[1].RelatedDif.StorageNumber);
            Assert.Equal(11000L, records[1].MbusValue);
            Assert.Equal(new DateTime(2024, 1, 1), records[2].MbusValue);
            Assert.Equal("8-1:0.9.2", records[2].ObisCode);
            Assert.Equal("Zeitpunkt (Datum)", records[2].Description);
            Assert.Equal(0.0, records[4].MbusValue);
            Assert.Equal("Fehlerflags", records[4].Description);
            Assert.Equal("8-1:97.128.0", records[4].ObisCode);

            string text = telegram.OutputFormated();
            Assert.Contains("68 2A 2A 68", text);
            Assert.Contains("12345678", text);
            Assert.Contains("8-1:80.8.1#/1000", text);
            Assert.Contains("Fehlerflags", text);

            // The same frame given as hex text.
            Assert.Equal(5, ((MBusTelegramObject)((IInterpreter)new MBusInterpreter()).InterpreteData(W1)).DataObjects.Count);

            // A copy holds the same records in lists of its own and is equal, with the same hash code.
            var copy = new MBusTelegramObject(telegram);
            // Equality and hash code must agree for the copy, as collections that use both expect.
            Assert.True(copy.Equals(telegram));
            Assert.Equal(telegram.GetHashCode(), copy.GetHashCode());

            // Normalising changes the record objects in place, so the list taken earlier shows it:
            // 12345 l becomes 12.345 m³ and 11000 l becomes 11.0.
            telegram.NormalizeValue();
            Assert.Equal(12.345, records[0].MbusValue);
            Assert.Equal("m³", records[0].Unit);
            Assert.Equal(11.0, records[1].MbusValue);
            // UnNormalizeValue gives back the raw long value.
            telegram.UnNormalizeValue();
            Assert.Equal(12345L, records[0].MbusValue);
        }

        [Fact]
        public void HeatMeterRecordsAreNormalisedToKilowattHoursKelvinAndCubicMetres()
        {
            // Read with normalize true, so the values arrive already in kWh, K and m³/h.
            var records = Read(W2, normalize: true).Single().DataObjects;

            Assert.Equal(12345.0, records[0].MbusValue);
            Assert.Equal("kWh", records[0].Unit);
            Assert.Equal(1.0, records[1].MbusValue);
            Assert.Equal("kWh", records[1].Unit);
            Assert.Equal(10000.0, records[2].MbusValue);
            Assert.Equal("6-1:1.8.2", records[2].ObisCode);
            Assert.Equal(65.0, records[3].MbusValue);
            Assert.Equal(45.0, records[4].MbusValue);
            // A temperature difference stays in kelvin, here 0.2 K.
            Assert.Equal(0.2, records[5].MbusValue);
            Assert.Equal("K", records[5].Unit);
            Assert.Equal(0.123, records[6].MbusValue);
            Assert.Equal("m³/h", records[6].Unit);
            // Manufacturer data: the bytes after the DIF up to the checksum.
            Assert.Equal(new byte[] { 1, 2, 3 }, records[7].RelatedRawData);
        }

        [Fact]
        public void LitreVolumesAndFlowsShowTheirScaleAndNormaliseToCubicMetres()
        {
            // Raw units keep their scale as a prefix, so 123456 is shown with the unit 10 l.
            var telegram = Read(W3).Single();
            var records = telegram.DataObjects;
            Assert.Equal("10 l", records[0].Unit);
            Assert.Equal("l/min", records[1].Unit);
            // The scale 0.01 is formatted with the current culture, so a comma is turned into a
            // dot before comparing.
            Assert.Equal("0.01 l", records[2].Unit.Replace(',', '.'));

            // Worked: 123456 x 10 l = 1234560 l = 1234.56 m³; 300 l/min x 60 / 1000 = 18 m³/h;
            // 10000 x 0.01 l = 100 l = 0.1 m³.
            telegram.NormalizeValue();
            Assert.Equal(1234.56, records[0].MbusValue);
            Assert.Equal("m³", records[0].Unit);
            Assert.Equal(18.0, records[1].MbusValue);
            Assert.Equal("m³/h", records[1].Unit);
            Assert.Equal(0.1, records[2].MbusValue);
            Assert.Equal("m³", records[2].Unit);
        }

        [Fact]
        public void VifFollowedByAnExtensionGetsTheObisCodeOfItsQuantity()
        {
            // Record 2 of W3 is the volume with the VIFE scale; it must still get the volume's
            // OBIS code, and the OBIS object must print the same text.
            var record = Read(W3).Single().DataObjects[2];
            Assert.Equal("8-1:80.8.1#/1000", record.ObisCode);
            Assert.Equal(record.ObisCode, record.ObisInformation.ToString());
        }

        [Fact]
        public void JouleRecordsAreNormalisedToKilowattHoursAndKilowatts()
        {
            // 36 x 10^7 J and 36 x 10^7 J/h of a heat meter.
            byte[] frame = "68 1B 1B 68 08 01 72 78 56 34 12 43 04 01 04 2A 00 00 00 04 0F 24 00 00 00 04 37 24 00 00 00 00 16".ToByteArray();
            // The checksum, second to last, is written from CalculateChecksum over the bytes from
            // offset 4, so the frame isn't marked as a bad checksum.
            frame[frame.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(frame, 4);

            // Read takes hex text, so the patched bytes are turned back into hex.
            var records = Read(frame.ToHexString(false, true), normalize: true).Single().DataObjects;

            // Worked: 36 x 10^7 J is 360 MJ, and 1 kWh is 3.6 MJ, so the energy is 100 kWh; the
            // same value per hour becomes 100 kW.
            Assert.Equal(100.0, records[0].MbusValue);
            Assert.Equal("kWh", records[0].Unit);
            Assert.Equal(100.0, records[1].MbusValue);
            Assert.Equal("kW", records[1].Unit);
        }

        [Fact]
        public void MLogXRecordGivesLoggerDateAndTheFrameRecords()
        {
            // W1 with four bytes in front of it, which make the factory pick
            // BradezaMLogXInterpreter.
            string m1 = "A8 8E 44 66 " + W1;
            Assert.IsType<BradezaMLogXInterpreter>(Pick(m1.ToByteArray()));
            var telegram = Read(m1).Single();

            // The logger date equals W1's date record, 2024-05-15 10:30.
            Assert.Equal(new DateTime(2024, 5, 15, 10, 30, 0), telegram.TelegramDate);
            Assert.Equal(5, telegram.DataObjects.Count);
            AssertW1Records(telegram);
            // A plain frame behind the record has no timestamp, so no logger date.
            Assert.Null(Read(m1 + " " + W1)[1].TelegramDate);
        }

        [Fact]
        public void StreamsSplitIntoWholeFramesAndABadChecksumIsMarked()
        {
            // Two W1 frames in a row split into two whole frames of 48 bytes each.
            Assert.Equal(new[] { 48, 48 }, Read(W1 + " " + W1).Select(x => x.RawData.Length));

            var withAck = Read(W1 + " E5");
            // The single byte E5 after a frame becomes a telegram of its own, one byte long,
            // flagged as an acknowledgement.
            Assert.Equal(new[] { 48, 1 }, withAck.Select(x => x.RawData.Length));
            Assert.Equal(5, withAck[0].DataObjects.Count);
            Assert.Equal(TelegramState.Valid | TelegramState.Acknowledge, withAck[1].State);

            // In the second copy only the checksum changes, from D3 to D4. The first frame stays
            // valid, and the second is marked invalid and holds nothing but one error record.
            var withBad = Read(W1 + " " + W1.Replace("D3 16", "D4 16"));
            Assert.Equal(TelegramState.Valid, withBad[0].State);
            Assert.False(withBad[1].IsValid);
            Assert.Equal("Fehlerhaftes Telegram", withBad[1].DataObjects.Single().Description);
        }

        [Fact]
        public void WirelessFramesDecodePlainAndWithTheirKey()
        {
            // WM0 starts with its L-field, and the factory picks the wireless interpreter for it.
            Assert.IsType<WirelessMBusInterpreter>(Pick(WM0.ToByteArray()));
            var plain = (WirelessMBusTelegramObject)Read(WM0).Single();
            Assert.Equal(TelegramState.Valid, plain.State);
            Assert.Equal(12345678, plain.Header.IdentificationNumber);
            Assert.Equal("ABC", plain.Header.Manufacturer);
            Assert.Equal("7 - Wasser", plain.Header.Medium);
            // The wireless frame carries only W1's volume and date records, hence two.
            Assert.Equal(2, plain.DataObjects.Count);
            AssertW1Records(plain);

            // WM5 decrypts with Key, and UsedKey reports the key that worked.
            var encrypted = (WirelessMBusTelegramObject)Read(WM5, key: Key).Single();
            Assert.Equal(TelegramState.Valid, encrypted.State);
            Assert.Equal(2, encrypted.DataObjects.Count);
            AssertW1Records(encrypted);
            Assert.Equal(Key.ToByteArray(), encrypted.UsedKey);
            var header = (WirelessMBusHeaderObject)encrypted.Header;
            // The mode 5 initialisation vector is the eight header bytes from manufacturer through
            // medium, then the access number 2A eight times.
            Assert.Equal("43 04 78 56 34 12 01 07 2A 2A 2A 2A 2A 2A 2A 2A", header.DecryptionInfoObject.InitializationVector.ToHexString(false, true));
            string text = encrypted.OutputFormated();
            Assert.Contains("Data Link Layer", text);
            // The printout shows the key that was used, in hex.
            Assert.Contains("00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F", text);

            // A key wrong only in its first byte gives EncryptionError and no records at all.
            var locked = Read(WM5, key: "FF" + Key.Substring(2)).Single();
            Assert.Equal(TelegramState.EncryptionError, locked.State);
            Assert.Empty(locked.DataObjects);
        }

        [Fact]
        public void Mode7FrameDecryptsWithTheSessionKeyOfTheMasterKey()
        {
            // Kenc = AES-CMAC(master key, 00 | message counter | meter ID | 07 x 7), IV zero.
            byte[] master = Key.ToByteArray();
            // BouncyCastle's AES-CMAC keyed with the master key derives the session key from the
            // block laid out in the comment above: counter 5 little-endian and the meter ID as in
            // the header.
            var cmac = new CMac(new AesEngine());
            cmac.Init(new KeyParameter(master));
            byte[] derivation = "00 05 00 00 00 78 56 34 12 07 07 07 07 07 07 07".ToByteArray();
            cmac.BlockUpdate(derivation, 0, derivation.Length);
            byte[] sessionKey = new byte[16];
            cmac.DoFinal(sessionKey, 0);
            using var aes = Aes.Create();
            aes.Key = sessionKey;
            // A single 16-byte block, CBC with a zero IV and no padding, so the plaintext must
            // fill exactly one block: W1's volume and date records between 2F fill bytes.
            byte[] encrypted = aes.EncryptCbc("2F 2F 0C 13 45 23 01 00 04 6D 1E 0A 0F 35 2F 2F".ToByteArray(), new byte[16], PaddingMode.None);
            // Link layer, AFL (control bits 2C: message control 25 = 8-byte MAC, counter 5, MAC),
            // short transport layer with mode 7, one block and its configuration field extension.
            string frame = "30 44 43 04 78 56 34 12 01 07 90 0F 00 2C 25 05 00 00 00 00 00 00 00 00 00 00 00 7A 2A 00 10 07 10 " + encrypted.ToHexString(false, true);

            // The interpreter has to derive the same session key itself from Key and the AFL's
            // message counter.
            var telegram = (WirelessMBusTelegramObject)Read(frame, key: Key).Single();

            Assert.Equal(TelegramState.Valid, telegram.State);
            AssertW1Records(telegram);
            var info = (Mode7DecryptionInfo)((WirelessMBusHeaderObject)telegram.Header).DecryptionInfoObject;
            // The header's decryption info keeps the derived session key, while UsedKey stays the
            // master key.
            Assert.Equal(sessionKey, info.SessionKey);
            Assert.Equal(master, telegram.UsedKey);

            // With the message length (control bits 3C) two length bytes end the AFL.
            var withLength = (WirelessMBusTelegramObject)Read("32" + frame.Substring(2).Replace("90 0F 00 2C 25 05 00 00 00 00 00 00 00 00 00 00 00", "90 11 00 3C 25 05 00 00 00 00 00 00 00 00 00 00 00 16 00"), key: Key).Single();
            // The L-field goes from 30 to 32 and the AFL length from 0F to 11 for the two added
            // bytes, and the added 16 00 is the message length 22.
            Assert.Equal(TelegramState.Valid, withLength.State);
            AssertW1Records(withLength);
            Assert.Equal(22u, ((WirelessMBusHeaderObject)withLength.Header).AuthFramentationLayer.MessageLength);
        }

        [Fact]
        public void EllEncryptedFrameDecryptsInCounterModeWhenThePayloadCrcFits()
        {
            // The ELL payload before encryption: CI 7A with its short header and W1's volume and
            // date records.
            byte[] plain = "7A 2A 00 00 00 0C 13 45 23 01 00 04 6D 1E 0A 0F 35".ToByteArray();
            // CRC of EN 13757: polynomial 3D65, start 0, complemented, high byte first.
            int crc = 0;
            foreach (byte b in plain)
            {
                // Each byte enters the high byte of the 16-bit register and is shifted out bit by
                // bit, XORing in the polynomial whenever bit 15 was set.
                crc ^= b << 8;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (crc << 1) ^ 0x3D65 : crc << 1;
                }
            }
            // The mask keeps the complemented CRC to 16 bits.
            crc = ~crc & 0xFFFF;
            // The CRC goes in front of the plaintext, high byte first, and is encrypted with it.
            byte[] payload = new[] { (byte)(crc >> 8), (byte)crc }.Concat(plain).ToArray();
            using var aes = Aes.Create();
            aes.Key = Key.ToByteArray();
            // Counter block: M, ID, version, type, CC, session number, frame number 0, block counter.
            byte[] encrypted = payload.Select((x, i) => (byte)(x ^ aes.EncryptEcb(("43 04 78 56 34 12 01 07 20 01 00 00 00 00 00 0" + i / 16).ToByteArray(), PaddingMode.None)[i % 16])).ToArray();
            // CI 8D introduces the ELL, followed by CC 20, access number 2A and session number 01
            // 00 00 00, then the encrypted CRC and payload.
            string frame = "23 44 43 04 78 56 34 12 01 07 8D 20 2A 01 00 00 00 " + encrypted.ToHexString(false, true);

            var telegram = (WirelessMBusTelegramObject)Read(frame, key: Key).Single();

            Assert.Equal(TelegramState.Valid, telegram.State);
            AssertW1Records(telegram);
            // With a wrong key the decrypted CRC doesn't match the payload, which is reported as
            // EncryptionError.
            Assert.Equal(TelegramState.EncryptionError, Read(frame, key: "FF" + Key.Substring(2)).Single().State);
        }

        [Fact]
        public void WiredFramesThatAlsoReadAsWirelessFramesStayWired()
        {
            // Read as wireless, the start byte 68 is an L-field of 105 bytes and the first ID's high
            // byte (52, 72) a CI.
            string file = W1.Replace("78 56 34 12", "44 33 22 52").Replace("D3 16", "AA 16") + " " + W1 + " " + W1.Replace("78 56 34 12", "21 43 65 87").Replace("D3 16", "0F 16");
            Assert.IsType<MBusInterpreter>(Pick(file.ToByteArray()));
            // All three frames are read as wired and in order, each with its own ID.
            Assert.Equal(new[] { 52223344, 12345678, 87654321 }, Read(file).Select(x => x.Header.IdentificationNumber));

            // One frame of L 99 (manufacturer data fill it) is 105 bytes long.
            byte[] single = W1.Replace("2A 2A", "63 63").Replace("78 56 34 12", "78 56 34 72").Replace("D3 16", "0F " + string.Join(" ", Enumerable.Repeat("00", 56)) + " 00 16").ToByteArray();
            // The checksum is recomputed from offset 4 over the patched frame.
            single[single.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(single, 4);
            Assert.IsType<MBusInterpreter>(Pick(single));
            // The patched ID 72345678 shows that the frame was decoded as a wired frame.
            Assert.Equal(72345678, Read(single.ToHexString(false, true)).Single().Header.IdentificationNumber);
        }

        [Fact]
        public void WirelessFrameWithStxAndEtxBytesIsDecodedAsWireless()
        {
            // Firmware version 3 makes the last byte 03; the frame holds an 02 too.
            const string frame = "1D 44 2D 2C 88 77 66 55 1B 16 7A 5C 00 00 00 04 13 CD 81 01 00 02 FD 17 00 00 01 FD 0E 03";
            // Although the frame holds an 02 and ends in 03, the factory still picks the wireless
            // interpreter for it.
            Assert.IsType<WirelessMBusInterpreter>(Pick(frame.ToByteArray()));
            var records = Read(frame).Single().DataObjects;
            // Three records, the last of them the firmware version whose value is the final byte
            // 03.
            Assert.Equal(3, records.Count);
            Assert.Equal(98765.0, Convert.ToDouble(records[0].MbusValue));
            Assert.Equal("Firmwareversion", records[2].Description);
        }

        [Fact]
        public void Ci78FrameHasNoTransportHeaderAlsoBehindTheEll()
        {
            // CI 78 (EN 13757-4/-7): the records follow the CI directly.
            byte[] plain = "78 04 13 CD 81 01 00 44 13 90 5F 01 00 42 6C 3C 32 02 FD 17 00 00".ToByteArray();
            // The library CRC with polynomial 3D65 from start 0, then complemented, matches the
            // loop in the ELL test.
            ushort crc = (ushort)~LibraryFunctions.CalculateChecksum13757(plain, 0, 0x3D65);
            byte[] payload = new[] { (byte)(crc >> 8), (byte)crc }.Concat(plain).ToArray();
            using var aes = Aes.Create();
            aes.Key = Key.ToByteArray();
            // The same counter mode as the ELL test, with this meter's header bytes in the counter
            // block.
            byte[] encrypted = payload.Select((x, i) => (byte)(x ^ aes.EncryptEcb(("2D 2C 88 77 66 55 1B 16 20 01 00 00 00 00 00 0" + i / 16).ToByteArray(), PaddingMode.None)[i % 16])).ToArray();
            string ell = "28 44 2D 2C 88 77 66 55 1B 16 8D 20 2A 01 00 00 00 " + encrypted.ToHexString(false, true);

            // The plain wireless frame and the ELL frame have to decode to the same records.
            foreach (var telegram in new[] { Read("1F 44 2D 2C 88 77 66 55 1B 16 " + plain.ToHexString(false, true)).Single(), Read(ell, key: Key).Single() })
            {
                Assert.Equal(TelegramState.Valid, telegram.State);
                var records = telegram.DataObjects;
                Assert.Equal(new[] { 98765.0, 90000.0 }, records.Take(2).Select(x => Convert.ToDouble(x.MbusValue)));
                Assert.Equal("l", records[0].Unit);
                Assert.Equal(1, records[1].RelatedDif.StorageNumber);
                Assert.Equal(new DateTime(2025, 2, 28), records[2].MbusValue);
                Assert.Equal(0.0, Convert.ToDouble(records[3].MbusValue));
                Assert.Contains("Data Link Layer", telegram.OutputFormated());
            }
        }

        [Fact]
        public void DescriptionOfAWirelessMeterApplies()
        {
            byte[] frame = WM0.ToByteArray();
            var meter = Read(WM0).Single();
            // Made as the description editor makes it: header bytes, records, texts, hash version 1.
            var description = new MBusTelegramObject { TelegramHashVersion = 1 };
            description.Header.ManufacturerBytes = meter.Header.ManufacturerBytes;
            description.Header.MediumByte = meter.Header.MediumByte;
            ((MBusVariableDataHeaderObject)description.Header).GenerationByte = ((WirelessMBusHeaderObject)meter.Header).GenerationByte;
            description.DataObjects.AddRange(meter.DataObjects);
            description.DataObjects[0].Description = "Zählerstand";
            description.MeterTypes.Add("Funkwasserzähler");
            description.TelegramHash = description.ComputeHash();
            var descriptor = new MBusMeterDescriptor();
            descriptor.Telegrams.Add(description);
            string folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                using (var file = File.Create(Path.Combine(folder, "ABC_Funkwasserzähler.xcml")))
                {
                    new XmlSerializer(typeof(MBusMeterDescriptor)).Serialize(file, descriptor);
                }
                // Loads the descriptions in the folder into MBusIdentifier's static tables.
                MBusIdentifier.InitiatializeHashLookupTables(folder, false);

                // With the second argument true the frame's records take the texts of the matching
                // description.
                var telegram = (MBusTelegramObject)Pick(frame).InterpreteData(frame, true, false);
                Assert.Equal("Zählerstand", telegram.DataObjects[0].Description);
                Assert.Equal("Funkwasserzähler", telegram.MeterTypes.Single());
            }
            finally
            {
                // The files are deleted and the tables reloaded from the emptied folder before the
                // folder goes, so the static tables are loaded from an empty folder again.
                Array.ForEach(Directory.GetFiles(folder), File.Delete);
                MBusIdentifier.InitiatializeHashLookupTables(folder, false);
                Directory.Delete(folder);
            }
        }

        [Fact]
        public void ContainerHoldsTheWirelessFrameAndIsDecodedOnRequest()
        {
            var shown = Read(C1).Single();
            // Without InterpreteWMBus the container stays one record whose raw data is WM0 itself.
            Assert.Equal(WM0.ToByteArray(), shown.DataObjects.Single().RelatedRawData);
            // AddWirelessContainer adds the contained frame's records behind the container, so the
            // records are numbered 0 to 2.
            shown.AddWirelessContainer();
            Assert.Equal(new[] { 0, 1, 2 }, shown.DataObjects.Select(x => x.Number));

            // With InterpreteWMBus the wireless frame inside is decoded and returned as a wireless
            // telegram.
            var decoded = Read(C1, settings: WirelessSettings.InterpreteWMBus).Single();
            Assert.IsType<WirelessMBusTelegramObject>(decoded);
            Assert.Equal(TelegramState.Valid, decoded.State);
            Assert.Equal(2, decoded.DataObjects.Count);
            AssertW1Records(decoded);

            // The inner frame is switched to mode 5 and the checksum corrected from B3 to C8; with
            // no key the container can't be decrypted.
            var failed = Read(C1.Replace("7A 2A 00 00 00", "7A 2A 00 10 05").Replace("B3 16", "C8 16"), settings: WirelessSettings.InterpreteWMBus).Single();
            Assert.Equal(TelegramState.EncryptionError, failed.State);
            Assert.Contains("Container konnte nicht entschlüsselt werden", failed.DataObjects.Single().Description);

            // The record after a container is read from its DIF on, and a container that fails stays
            // the telegram's state when a later one decrypts.
            string container = "0D FD 3B " + WM0;
            // Two containers behind the wired header, the first switched to mode 5 and the second
            // left plain, with 00 for the checksum before the stop byte.
            byte[] both = ("68 00 00 68 08 02 72 11 22 33 44 43 04 01 31 05 00 00 00 " + container.Replace("7A 2A 00 00 00", "7A 2A 00 10 05") + " " + container + " 00 16").ToByteArray();
            // The L-field, written twice, counts every byte except the four start bytes and the
            // trailing checksum and stop byte.
            both[1] = both[2] = (byte)(both.Length - 6);
            // The checksum is written only after the L-field has been set.
            both[both.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(both, 4);
            var twice = Read(both.ToHexString(false, true), settings: WirelessSettings.InterpreteWMBus).Single();
            Assert.Equal(TelegramState.EncryptionError, twice.State);
            // The checked records start at index 1, after the first container's record.
            AssertW1Records(twice, 1);
        }

        [Fact]
        public void CommandFramesForInitialisationAndSlaveSelection()
        {
            // Worked short frame: start 10, C 40, address 254 (FE), then the checksum 3E, the low
            // byte of 40 + FE = 13E, then stop 16.
            Assert.Equal("10 40 FE 3E 16", MBusCommandBuilder.CreateSnd_Nke(254).ToHexString(false, true));
            using (var builder = new MBusCommandBuilder())
            {
                // The ID is written as BCD, low byte first. With an empty manufacturer,
                // manufacturer, version and medium are all FF; with ABC, the manufacturer becomes
                // 43 04, as in W1's header.
                Assert.Equal("68 0B 0B 68 53 FD 52 78 56 34 12 FF FF FF FF B2 16", builder.CreateSlaveSelect(12345678, string.Empty).ToHexString(false, true));
                Assert.Equal("68 0B 0B 68 53 FD 52 78 56 34 12 43 04 FF FF FB 16", builder.CreateSlaveSelect(12345678, "ABC").ToHexString(false, true));
            }
        }

        [Fact]
        public void SynchronisingTakesTheDescriptionsOfTheStoredMeterType()
        {
            string folder = Path.Combine(Path.GetTempPath(), "xtool-xcml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var stored = Read(W1).Single();
                stored.DataObjects[0].Description = "Zählerstand";
                stored.MeterTypes.Add("Wasserzähler");
                var descriptor = new MBusMeterDescriptor();
                descriptor.Telegrams.Add(stored);
                // The stored telegram's hash is listed in Hashes too.
                descriptor.Hashes.Add(stored.TelegramHash);
                using (var file = File.Create(Path.Combine(folder, "ABC_Wasserzähler.xcml")))
                {
                    new XmlSerializer(typeof(MBusMeterDescriptor)).Serialize(file, descriptor);
                }
                // A file that isn't a descriptor; loading must list it in FailedFiles and not
                // fail.
                File.WriteAllText(Path.Combine(folder, "broken.xcml"), "<kein/>");

                // Loaded here with true as the second argument.
                MBusIdentifier.InitiatializeHashLookupTables(folder, true);
                Assert.Single(MBusIdentifier.FailedFiles);

                using (var interpreter = new MBusInterpreter())
                {
                    // W1 matches the stored telegram, so the result is flagged Syncronized and
                    // takes the stored texts and meter type.
                    var telegram = (MBusTelegramObject)interpreter.InterpreteData(W1.ToByteArray(), true);
                    Assert.True(telegram.State.HasFlag(TelegramState.Syncronized));
                    Assert.Equal("Zählerstand", telegram.DataObjects[0].Description);
                    Assert.Equal("Wasserzähler", telegram.MeterTypes.Single());
                    // Another meter type keeps its own texts.
                    Assert.Equal("Energie", ((MBusTelegramObject)interpreter.InterpreteData(W2.ToByteArray(), true)).DataObjects[0].Description);
                }
            }
            finally
            {
                // Same cleanup as in the wireless description test: empty the folder, reload the
                // tables from it, then delete it.
                Array.ForEach(Directory.GetFiles(folder), File.Delete);
                MBusIdentifier.InitiatializeHashLookupTables(folder, false);
                Directory.Delete(folder);
            }
        }

        [Fact]
        public void RecordsShowSignSummerTimeDurationUnitCorrectionPressureAndFbScalesRawAndNormalised()
        {
            // One record each in a heat meter's frame: the record, then value and unit raw and normalised (EN 13757-3).
            string[][] cases =
            {
                new[] { "02 65 38 FF", "-200 0.01 °c", "-2 °c" },
                new[] { "02 5B FF FF", "-1 °c", "-1 °c" },
                new[] { "04 2B 18 FC FF FF", "-1000 W", "-1 kW" },
                new[] { "06 13 FE FF FF FF FF FF", "-2 l", "-0.002 m³" },
                new[] { "0A 65 50 F1", "-150 0.01 °c", "-1.5 °c" },
                new[] { "04 6D 1E 8D 2E 33", "03/14/2025 13:30:00 ", "03/14/2025 13:30:00 " },
                new[] { "04 6D 1E 97 2E 33", "03/14/2025 23:30:00 ", "03/14/2025 23:30:00 " },
                new[] { "02 22 E8 03", "1000 Stunde(-n)", "1000 Stunde(-n)" },
                new[] { "02 93 7A 05 00", "5 0.1 l", "0.0005 m³" },
                new[] { "02 86 79 05 00", "5 10 Wh", "0.05 kWh" },
                new[] { "02 69 2C 01", "300 10 mbar", "3 bar" },
                new[] { "02 FB 02 E8 03", "1000 kVARh", "1000 kVARh" },
                new[] { "02 FB 16 E8 03", "1000 100 mkVAR", "100 kVAR" },
                new[] { "02 FB 17 E8 03", "1000 kVAR", "1000 kVAR" },
                new[] { "02 FB 21 E8 03", "1000 Ft3", "2.83165793572136 m³" },
                new[] { "02 FB 2C E8 03", "1000 mHz", "1 Hz" },
                new[] { "02 FB 74 E8 03", "1000 m°c", "1 °c" },
                new[] { "02 FB 76 E8 03", "1000 100 m°c", "100 °c" },
                new[] { "02 FB 78 E8 03", "1000 mW", "0.001 kW" },
                new[] { "02 FB 0D E8 03", "1000 MCal", "1163 kWh" },
                new[] { "02 FB 31 E8 03", "1000 GJ/h", "277777.777777778 kW" },
            };
            foreach (string[] c in cases)
            {
                // A heat meter's header, then the case's record, then 00 for the checksum and the
                // stop byte 16.
                byte[] frame = ("68 00 00 68 08 05 72 21 43 65 87 2D 2C 19 04 33 00 00 00 " + c[0] + " 00 16").ToByteArray();
                // Worked: the L-field is the frame length minus 6, for the four start bytes and
                // the checksum and stop byte.
                frame[1] = frame[2] = (byte)(frame.Length - 6);
                frame[frame.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(frame, 4);
                // n = 0 reads the record raw and n = 1 normalised, checked against c[1] and c[2]
                // in turn.
                for (int n = 0; n < 2; n++)
                {
                    var record = Read(frame.ToHexString(false, true), normalize: n == 1).Single().DataObjects.Single();
                    // Invariant formatting with the comma turned into a dot keeps the check
                    // independent of culture, and prefixing c[0] makes a failure name its record.
                    // Worked: in 02 65 38 FF the value FF38 is -200, shown as -200 0.01 °c and
                    // normalised as -2 °c.
                    Assert.Equal(c[0] + ": " + c[n + 1], c[0] + ": " + FormattableString.Invariant($"{record.MbusValue} {record.Unit}").Replace(',', '.'));
                }
            }
        }

        [Fact]
        public void DateTimeOfTypeIWithItsWeekdayIsRead()
        {
            // Friday 2025-03-14 13:30:00, the weekday (5) in bits 5-7 of the hour byte.
            byte[] frame = "68 00 00 68 08 05 72 21 43 65 87 2D 2C 19 04 33 00 00 00 06 6D 00 1E AD 2E 33 00 00 16".ToByteArray();
            frame[1] = frame[2] = (byte)(frame.Length - 6);
            frame[frame.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(frame, 4);
            // The weekday bits must be masked out of the hour byte, which reads as 13.
            Assert.Equal(new DateTime(2025, 3, 14, 13, 30, 0), Read(frame.ToHexString(false, true)).Single().DataObjects.Single().MbusValue);
        }

        [Fact]
        public void VariableLengthRecordTakesTheLengthItsLvarCodesAndTheNextRecordFollows()
        {
            // DIF 0D with LVAR C3: a positive BCD number of 6 digits, 3 bytes; then 65 °C.
            byte[] frame = "68 00 00 68 08 05 72 21 43 65 87 2D 2C 19 04 33 00 00 00 0D 13 C3 45 23 01 02 5B 41 00 00 16".ToByteArray();
            frame[1] = frame[2] = (byte)(frame.Length - 6);
            frame[frame.Length - 2] = (byte)LibraryFunctions.CalculateChecksum(frame, 4);
            // Only the three bytes the LVAR gives belong to record 0, so record 1 begins right
            // after them.
            var records = Read(frame.ToHexString(false, true)).Single().DataObjects;
            Assert.Equal(2, records.Count);
            Assert.Equal(new byte[] { 0x45, 0x23, 0x01 }, records[0].RelatedRawData);
            Assert.Equal(65.0, records[1].MbusValue);
        }
    }
}
