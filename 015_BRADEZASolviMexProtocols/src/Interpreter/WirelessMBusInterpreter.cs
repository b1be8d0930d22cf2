using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.M_Bus;
using BRADEZA.SolviMex.Protocols.Objects;
using BRADEZA.SolviMex.Protocols.Properties.MBus;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    /// Interpreter of wireless M-Bus frames (L C M M ID ID ID ID V T CI ..., without the block
    /// CRCs): link, extended link, authentication and transport layers through
    /// <see cref="WirelessMBusDataHeaderInterpreter"/>, the encryption modes 5 and 7 (AES-128-CBC)
    /// and the ELL encryption (mode 6, AES counter mode), then the records as on the wired bus.
    /// </summary>
    public class WirelessMBusInterpreter : MBusInterpreter
    {
        private const int BlockSize = 16;

        /// <summary>
        /// Frame bytes that the decoded plain text begins with.
        /// </summary>
        private static readonly byte[] IdleFiller = { 0x2F, 0x2F };

        /// <summary>
        /// Set when the frame is the content of a container record of a wired telegram: a frame
        /// that cannot be decrypted then gives null.
        /// </summary>
        public bool IsMBusContainer { get; set; }

        /// <summary>
        /// Number of the first record (records of a container continue the wired numbering).
        /// </summary>
        public int FirstNumber { get; set; }

        /// <summary>
        /// Splits the data at the L-fields: each frame is L + 1 bytes long.
        /// </summary>
        public override byte[][] GetTelegramData(byte[] receivedTelegram)
        {
            List<byte[]> frames = new List<byte[]>();
            for (int index = 0; index < receivedTelegram.Length; index += frames.Last().Length)
            {
                frames.Add(receivedTelegram.GetSubArray(index, receivedTelegram[index] + 1));
            }

            return frames.ToArray();
        }

        /// <summary>
        /// True when a frame is as long as its L-field tells and carries a layer after the link layer.
        /// Data holding a wired frame start (68 L L 68) are wired: their 68 is no L-field.
        /// </summary>
        public override bool Validate(byte[] received)
        {
            bool wired = GetTelegramFormat(received) is MBusFrame.Long or MBusFrame.Control;
            telegramOffset = 0;
            return !wired && GetTelegramData(received).Any(x => ReadHeader(x, out _) != null);
        }

        /// <summary>
        /// Decodes the first frame of the data; null when it is no wireless frame, or when it is a
        /// container that no key decrypts.
        /// </summary>
        protected override ITelegram InterpreteData(byte[] data)
        {
            byte[] frame = GetTelegramData(data).FirstOrDefault() ?? Array.Empty<byte>();
            WirelessMBusHeaderObject header = ReadHeader(frame, out int headerLength);
            if (header == null)
            {
                return null;
            }

            // The wireless header shows its layers under its own names; the records and the
            // callers read the base header.
            MBusDataHeaderObject baseHeader = header;
            baseHeader.Length = header.DataLinkLayer.Length;
            baseHeader.CField = header.DataLinkLayer.CField;
            baseHeader.ManufacturerBytes = header.DataLinkLayer.ManufacturerBytes;
            baseHeader.IdentificationNumberBytes = header.DataLinkLayer.IdentificationNumberBytes;
            baseHeader.MediumByte = header.DataLinkLayer.MediumByte;
            baseHeader.AccessNumber = header.AccessNumber;
            baseHeader.CIField = header.TransportLayer?.CIField ?? header.ExtendedLinkLayer?.CIField ?? 0;
            baseHeader.Status = header.TransportLayer?.Status ?? 0;

            WirelessMBusTelegramObject telegram = new WirelessMBusTelegramObject
            {
                RawData = frame,
                Header = header,
                CIField = baseHeader.CIField,
                TelegramLength = frame.Length,
                Received = DateTime.Now
            };

            TelegramTyp mode = TelegramTyp.WirelessMBusMode0;
            byte[] payload = frame.GetSubArray(headerLength, frame.Length - headerLength);
            if (header.Mode == 5 || header.Mode == 6 || header.Mode == 7)
            {
                mode = header.Mode == 5 ? TelegramTyp.WirelessMBusMode5 : header.Mode == 6 ? TelegramTyp.WirelessMBusMode6 : TelegramTyp.WirelessMBusMode7;
                payload = null;
                foreach (byte[] key in GetKeys())
                {
                    payload = header.Mode == 5 ? DecryptMode5(frame, header, headerLength, key) : header.Mode == 6 ? DecryptMode6(frame, header, key) : DecryptMode7(frame, header, headerLength, key);
                    if (payload != null)
                    {
                        telegram.UserData.Add(new Tuple<string, byte[]>(MbusResources.ContainerKey, key));
                        break;
                    }
                }

                if (payload == null)
                {
                    header.DecryptionInfoObject = null;
                    if (IsMBusContainer)
                    {
                        return null;
                    }

                    telegram.State = TelegramState.EncryptionError;
                    return telegram;
                }
            }

            // Two bytes behind the records stand where a wired frame has its checksum and stop
            // byte, so manufacturer data are cut as there.
            byte[] records = payload.Concat(new byte[] { 0x00, (byte)FixedBytes.Stop }).ToArray();
            int index = 0;
            try
            {
                while (index < records.Length - 2)
                {
                    MBusDataObject item = InterpreteDib(records, FirstNumber + telegram.DifCount, ref index, header);
                    if (item.RelatedDif.SpecialFunction != SpecialFunctions.IdleFilter)
                    {
                        item.ObjectType = TelegramTyp.WirelessMBus | mode;
                        telegram.DataObjects.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                // As for a wired frame: records that cannot be read give no telegram.
                return null;
            }

            // As on the wired path: the structural hash finds the meter description.
            telegram.TelegramHash = telegram.ComputeHash();
            telegram.State = TelegramState.Valid;
            return telegram;
        }

        /// <summary>
        /// The layers of a frame whose L-field fits its length and that holds a layer after the link
        /// layer; null otherwise. <paramref name="headerLength"/> is the index of the first byte behind.
        /// </summary>
        private static WirelessMBusHeaderObject ReadHeader(byte[] frame, out int headerLength)
        {
            headerLength = 0;
            if (frame.Length < 12 || frame[0] != frame.Length - 1)
            {
                return null;
            }

            try
            {
                using (WirelessMBusDataHeaderInterpreter interpreter = new WirelessMBusDataHeaderInterpreter())
                {
                    WirelessMBusHeaderObject header = interpreter.InterpretDataHeader(frame, 0, 0);
                    headerLength = interpreter.HeaderLength;
                    return header != null && (header.TransportLayer != null || header.ExtendedLinkLayer != null || header.AuthFramentationLayer != null) ? header : null;
                }
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>
        /// The 16-byte keys handed in by SetInformation, and with TryDefaultKeys the default keys.
        /// </summary>
        private IEnumerable<byte[]> GetKeys()
        {
            IEnumerable<byte[]> keys = information;
            if (WirelessSettings.HasFlag(WirelessSettings.TryDefaultKeys))
            {
                keys = keys.Concat(WirelessKeyManager.GetDefaultKeys().Select(x => x.HexToBytes()));
            }

            return keys.Where(x => x != null && x.Length == BlockSize);
        }

        /// <summary>
        /// Mode 5: AES-128-CBC over Blocks × 16 bytes; IV = M, ID, version and type (of the long
        /// transport header when there is one) and 8 × the access number.
        /// </summary>
        private static byte[] DecryptMode5(byte[] frame, WirelessMBusHeaderObject header, int start, byte[] key)
        {
            DataLinkLayerObject dll = header.DataLinkLayer;
            IEnumerable<byte> iv = header.TransportLayer is TransportLayerLongObject tpl
                ? Address(tpl.ManufacturerBytes, tpl.IdentificationNumberBytes, tpl.GenerationByte, tpl.MediumByte)
                : Address(dll.ManufacturerBytes, dll.IdentificationNumberBytes, dll.GenerationByte, dll.MediumByte);
            DecryptionInfoObject info = new DecryptionInfoObject { UsedKey = key, InitializationVector = iv.Concat(Enumerable.Repeat(header.AccessNumber, 8)).ToArray() };
            header.DecryptionInfoObject = info;
            return DecryptCbc(frame, start, header.Blocks, key, info);
        }

        /// <summary>
        /// Mode 7: AES-128-CBC with a zero IV; the session keys come from the master key by AES-CMAC
        /// over 00 (encryption) or 01 (MAC), the message counter, the meter ID and 07 padding.
        /// </summary>
        private static byte[] DecryptMode7(byte[] frame, WirelessMBusHeaderObject header, int start, byte[] key)
        {
            AuthFramentationLayerObject afl = header.AuthFramentationLayer;
            byte[] id = (header.TransportLayer as TransportLayerLongObject)?.IdentificationNumberBytes ?? header.DataLinkLayer.IdentificationNumberBytes;
            byte[] counter = afl?.MesssageCounterBytes ?? new byte[4];
            Mode7DecryptionInfo info = new Mode7DecryptionInfo
            {
                MasterKey = key,
                SessionKey = Cmac(key, new byte[] { 0x00 }.Concat(counter).Concat(id).Concat(Enumerable.Repeat((byte)0x07, 7)).ToArray()),
                MACSessionKey = Cmac(key, new byte[] { 0x01 }.Concat(counter).Concat(id).Concat(Enumerable.Repeat((byte)0x07, 7)).ToArray()),
                InitializationVector = new byte[BlockSize],
                MAC = afl?.MAC ?? Array.Empty<byte>()
            };
            info.UsedKey = info.SessionKey;
            if (afl != null && header.TransportLayer != null)
            {
                // The MAC covers message control and counter of the AFL and the frame from the CI of
                // the transport layer on.
                byte[] macData = new[] { afl.MessageControl }.Concat(counter).Concat(frame.Skip((int)header.TransportLayer.StartIndex)).ToArray();
                info.ValuesMAC = Cmac(info.MACSessionKey, macData).GetSubArray(0, info.MAC.Length);
            }

            header.DecryptionInfoObject = info;
            return DecryptCbc(frame, start, header.Blocks, info.SessionKey, info);
        }

        /// <summary>
        /// Mode 6 (ELL with session number, CI 8D/8F): AES counter mode from the payload CRC on. The
        /// counter block is M, ID, version, type, CC, SN, frame number 0 and the block counter; the
        /// key fits when the payload CRC (EN 13757) matches the decrypted data.
        /// </summary>
        private static byte[] DecryptMode6(byte[] frame, WirelessMBusHeaderObject header, byte[] key)
        {
            ExtendedLinkLayerObject ell = header.ExtendedLinkLayer;
            DataLinkLayerObject dll = header.DataLinkLayer;
            bool ownAddress = ell.ManufacturerBytes != null;
            int start = ell.StartIndex + (ownAddress ? 15 : 7);
            List<byte> address = new List<byte>(ownAddress
                ? Address(ell.ManufacturerBytes, ell.IdentificationNumberBytes, ell.GenerationByte, ell.MediumByte)
                : Address(dll.ManufacturerBytes, dll.IdentificationNumberBytes, dll.GenerationByte, dll.MediumByte));
            address.Add(ell.CommunicationControlField);
            address.AddRange(ell.SessionNumberBytes);
            address.AddRange(new byte[] { 0x00, 0x00 });

            Mode6DecryptionInfo info = new Mode6DecryptionInfo { UsedKey = key, EncryptedData = frame.GetSubArray(start, frame.Length - start) };
            List<byte> plain = new List<byte>();
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                for (int round = 0; round * BlockSize < info.EncryptedData.Length; round++)
                {
                    byte[] counterBlock = address.Concat(new[] { (byte)round }).ToArray();
                    byte[] stream = aes.EncryptEcb(counterBlock, PaddingMode.None);
                    byte[] raw = info.EncryptedData.GetSubArray(round * BlockSize, BlockSize);
                    byte[] xor = raw.Select((x, i) => (byte)(x ^ stream[i])).ToArray();
                    info.RoundInfo.Add(new AesEcbInfo(stream, counterBlock, raw, xor) { Round = round });
                    plain.AddRange(xor);
                }
            }

            info.InitializationVector = info.RoundInfo.FirstOrDefault()?.InitVector;
            info.DecryptedData = plain.ToArray();
            info.Data = plain.Skip(2).ToArray();
            info.MBusCRC = (ushort)~LibraryFunctions.CalculateChecksum13757(info.Data, 0, 0x3D65);
            header.DecryptionInfoObject = info;
            if (plain.Count < 3 || info.MBusCRC != (plain[0] << 8 | plain[1]))
            {
                return null;
            }

            // The transport layer behind the ELL is plain text now; the records follow it.
            using (WirelessMBusDataHeaderInterpreter interpreter = new WirelessMBusDataHeaderInterpreter())
            {
                byte[] inner = frame.GetSubArray(0, 10).Concat(info.Data).ToArray();
                header.TransportLayer = interpreter.InterpretDataHeader(inner, 0, 0)?.TransportLayer;
                // Without a transport layer the data are the compact telegram shown in the trace.
                return header.TransportLayer == null ? Array.Empty<byte>() : inner.GetSubArray(interpreter.HeaderLength, inner.Length - interpreter.HeaderLength);
            }
        }

        /// <summary>
        /// Decrypts Blocks × 16 bytes from <paramref name="start"/>; null unless the plain text
        /// begins with 2F 2F. Bytes behind the encrypted blocks are taken as they are.
        /// </summary>
        private static byte[] DecryptCbc(byte[] frame, int start, int blocks, byte[] key, DecryptionInfoObject info)
        {
            int length = Math.Min(blocks * BlockSize, (frame.Length - start) / BlockSize * BlockSize);
            info.EncryptedData = frame.GetSubArray(start, length);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                info.DecryptedData = aes.DecryptCbc(info.EncryptedData, info.InitializationVector, PaddingMode.None);
            }

            if (!info.DecryptedData.GetSubArray(0, 2).ByteArrayCompare(IdleFiller))
            {
                return null;
            }

            return info.DecryptedData.Concat(frame.Skip(start + length)).ToArray();
        }

        /// <summary>
        /// Manufacturer, identification number, version and type: the address that the IV of mode 5
        /// and the counter block of mode 6 begin with.
        /// </summary>
        private static IEnumerable<byte> Address(byte[] manufacturer, byte[] id, byte version, byte medium)
        {
            return manufacturer.Concat(id).Concat(new[] { version, medium });
        }

        private static byte[] Cmac(byte[] key, byte[] message)
        {
            CMac mac = new CMac(AesUtilities.CreateEngine());
            mac.Init(new KeyParameter(key));
            mac.BlockUpdate(message, 0, message.Length);
            byte[] result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return result;
        }
    }
}
