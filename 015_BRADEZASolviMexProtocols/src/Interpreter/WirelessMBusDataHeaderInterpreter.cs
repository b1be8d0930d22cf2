/*
 * Parses the header of a wireless M-Bus frame from a byte array: first ten fixed data-link-layer
 * bytes, then a chain of optional layers, each chosen by the CI byte at the current position.
 * InterpretDataHeader reads the fixed part and passes one shared index by reference to
 * InterpreteExtendedHeader. That method fills one layer object on the shared header object and
 * moves the index past it. For the authentication/fragmentation case and three of the
 * extended-link cases it then calls itself on the next CI byte. Parsing stops at an unknown CI
 * byte, at a layer that does not recurse, or where too few bytes remain, and the index reached is
 * stored in HeaderLength.
 */
using System;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Objects;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    /// HeaderLength is the only state besides the dispose flag, and each InterpretDataHeader call
    /// overwrites it, so read it right after the call it belongs to.
    /// </summary>
    public class WirelessMBusDataHeaderInterpreter:IDisposable
    {
        public WirelessMBusDataHeaderInterpreter()
        {
            HeaderLength = 0;
        }

        /// <summary>
        /// Position in data just past the last header byte parsed, counted from the start of the
        /// array, not from index; it equals the header size only when index plus offset is zero. It
        /// is left at index plus offset when the frame is too short.
        /// </summary>
        public int HeaderLength { get; set; }

        /// <summary>
        /// Returns null unless at least eleven bytes exist from index plus offset. For example,
        /// index 2 and offset 1 give idx 3, so data needs at least 14 bytes: link-layer fields at 3
        /// to 12 and the first CI byte at 13.
        /// </summary>
        public virtual WirelessMBusHeaderObject InterpretDataHeader(byte[] data, int index, int offset)
        {
            int idx = index + offset;
            try
            {
                // The strict comparison guarantees that byte idx+10, the first CI byte read by
                // InterpreteExtendedHeader, exists.
                if (data.Length > idx + 10) // 10 is the minimum number of bytes needed to get into extended link layer stuff
                {
                    WirelessMBusHeaderObject tpo = new WirelessMBusHeaderObject();
                    DataLinkLayerObject dll = new DataLinkLayerObject();

                    dll.Length = data[idx];
                    idx++;
                    dll.CField = data[idx];
                    idx++;
                    // Manufacturer (2 bytes) comes before identification number (4 bytes) here,
                    // and each helper advances idx by its own size.
                    dll.ManufacturerBytes = GetVariableDataManufacturer(data, ref idx);
                    dll.IdentificationNumberBytes = GetIdeficationNumber(data, ref idx);
                    dll.GenerationByte = data[idx++];
                    dll.MediumByte = data[idx++];
                    tpo.DataLinkLayer = dll;

                    // idx goes by reference so that HeaderLength, set in the finally block,
                    // includes every extended layer parsed after the link layer.
                    InterpreteExtendedHeader(data, ref tpo, ref idx);
                    return tpo;
                }
                else
                    return null;
            }
            catch (IndexOutOfRangeException)
            {
                throw;// index out of range, end of message
            }
            finally
            {
                // Runs on the null return and when the exception is rethrown too, so HeaderLength
                // always reflects how far idx got.
                HeaderLength = idx;
            }
        }

        /// <summary>
        /// Copies the four identification bytes at index and moves index on by four even when the
        /// bytes are not copied. With four or fewer bytes left, the strict check fails and the
        /// caller gets a zero-filled array.
        /// </summary>
        private byte[] GetIdeficationNumber(byte[] data, ref int index)
        {
            byte[] idnNumber = new byte[4];

            try
            {
                if (data.Length > index + idnNumber.Length)
                {
                    for (int i = 0; i < idnNumber.Length; i++)
                    {
                        idnNumber[i] = data[index + i];
                    }
                }
                // The returned reference is evaluated before the finally block runs, so clearing
                // the local there does not affect what the caller gets.
                return idnNumber;
            }
            finally
            {
                index = index + idnNumber.Length;
                idnNumber = null;
            }
        }

        /// <summary>
        /// Same pattern as GetIdeficationNumber, but for the two manufacturer bytes: index always
        /// advances by two, and the array stays zero-filled when two or fewer bytes remain.
        /// </summary>
        private byte[] GetVariableDataManufacturer(byte[] data, ref int index)
        {
            byte[] manufacturerBytes = new byte[2];
            try
            {
                if (data.Length > index + manufacturerBytes.Length)
                {
                    for (int i = 0; i < manufacturerBytes.Length; i++)
                    {
                        manufacturerBytes[i] = data[index + i];
                    }
                }
                return manufacturerBytes;
            }
            finally
            {
                index = index + manufacturerBytes.Length;
                manufacturerBytes = null;
            }
        }

        /// <summary>
        /// Reads the CI byte at index and parses the layer it selects. For a CI value outside the
        /// cases, or too few bytes, nothing is set and index stays on the CI byte.
        /// </summary>
        private void InterpreteExtendedHeader(byte[] data, ref WirelessMBusHeaderObject header, ref int index)
        {
            int startIdx = index;

            if (startIdx < 0 || startIdx >= data.Length)
                return;

            switch (data[startIdx])
            {
                case 0x50:
                case 0x51:
                case 0x52:
                case 0x5a:
                case 0x70:
                case 0x71:
                case 0x7a:
                case 0x8a:
                    // Short transport layer: CI, access number, status and a two-byte
                    // configuration field, low byte first.
                    if (data.Length >= index + 5)
                    {
                        TransportLayerObject tl = new TransportLayerObject();
                        tl.Length = 5;
                        tl.StartIndex = (uint)startIdx;
                        tl.CIField = data[startIdx];
                        tl.AccessNumber = data[startIdx + 1];
                        tl.Status = data[startIdx + 2];

                        //only bytes 4 and 5 in the log structure are defines by the 13757-7
                        int configField = (data[startIdx + 4] * 0x100) + data[startIdx + 3];
                        // Example: config bytes 0x35 then 0x07 give configField 0x0735, Type (0x35
                        // & 0x0C) >> 2 = 1, Blocks 0x30 >> 4 = 3 and Mode 0x07 & 0x0F = 7.
                        header.Type = (byte)((configField & 0x0C) >> 2);
                        header.Blocks = (byte)((configField & 0xF0) >> 4);
                        tl.SignatureBytes = ((int)configField).ToByteArray(2, true);
                        header.Mode = (byte)((byte)(configField >> 8) & 0x0F);
                        index = index + 5;
                        // Only mode 7 has a configuration-field extension byte, and it is taken
                        // only when at least 14 bytes remain past the short header. The layer
                        // length becomes 6.
                        if ((header.Mode == 7) && (data.Length >= index + 14))
                        {
                            tl.ConfigurationFieldExtension = data[startIdx + 5];
                            index = index + 1;
                            tl.Length++;
                        }
                        header.TransportLayer = tl;
                    }
                    break;
                case 0x78:
                    // No transport-layer header (EN 13757-7): the records follow the CI directly.
                    header.TransportLayer = new TransportLayerObject { Length = 1, StartIndex = (uint)startIdx, CIField = data[startIdx], SignatureBytes = Array.Empty<byte>() };
                    index = index + 1;
                    break;
                case 0x5b:
                case 0x6b:
                case 0x72:
                case 0x73:
                case 0x7c:
                case 0x7e:
                case 0x80:
                case 0x8b:
                    // Long transport layer: 13 bytes holding the CI, then the identification
                    // number before the manufacturer, which is the reverse of the link-layer
                    // order. By the status byte, index has reached startIdx+11.
                    if (data.Length >= startIdx + 13)
                    {
                        TransportLayerLongObject tl = new TransportLayerLongObject();
                        tl.StartIndex = (uint)startIdx;
                        index++;
                        tl.CIField = data[startIdx];
                        tl.IdentificationNumberBytes = GetIdeficationNumber(data, ref index);
                        tl.ManufacturerBytes = GetVariableDataManufacturer(data, ref index);
                        tl.GenerationByte = data[index++];
                        tl.MediumByte = data[index++];
                        tl.AccessNumber = data[index++];
                        tl.Status = data[index++];
                        tl.Length = 13;
                        // Config field sits at startIdx+11 and +12, low byte first. Unlike the
                        // short layer, Type is not set here.
                        int iConfigField = data[startIdx + 11] + (data[startIdx + 12] * 0x100);
                        header.Blocks = (iConfigField & 0xF0) >> 4;
                        // Reads the same two config bytes through index, leaving index on the high
                        // byte at startIdx+12.
                        tl.SignatureBytes = ((int)data[index++] + (data[index] * 0x100)).ToByteArray(2, false);
                        header.Mode = (byte)((byte)(iConfigField >> 8) & 0x0F);
                        if ((header.Mode == 7) && (data.Length >= index + 14))
                        {
                            tl.ConfigurationFieldExtension = data[startIdx + 13];
                            index = index + 1;
                            tl.Length = 14;
                        }
                        header.TransportLayer = tl;
                        // Steps past the high config byte, or past the extension byte in mode 7,
                        // to the next byte after the layer.
                        index = index + 1;
                    }
                    break;

                case 0x90:
                    {
                        // Authentication and fragmentation layer: four fixed bytes (CI, length,
                        // two control bytes), then optional fields whose presence the Has*
                        // properties of the object report.
                        int startPos = index;
                        int extendedHeaderLength = 4;
                        int MACLength = 0;
                        if (data.Length < startPos + extendedHeaderLength)
                            return;
                        AuthFramentationLayerObject af = new AuthFramentationLayerObject();
                        af.CIField = data[startIdx];
                        af.StartIndex = (byte)startPos;
                        af.Length = data[startPos + 1];
                        af.ID = data[startPos + 2];
                        af.ControlBits = data[startPos + 3];
                        // Byte 2 is the high byte and byte 3 the low byte of the combined
                        // fragmentation control value.
                        af.FragmentationControl = (data[startPos + 2] * 0x100u) + data[startPos + 3];
                        int total = (startPos + extendedHeaderLength);
                        // check enough bytes left
                        total += af.HasMessageControl ? 1 : 0;
                        total += af.HasKeyInfo ? 2 : 0;
                        total += af.HasMessageCounter ? 4 : 0;
                        // Example: message control, key info, counter and MAC present give
                        // startPos + 4 + 1 + 2 + 4 + 8 = startPos + 19 bytes needed.
                        total += af.HasMAC ? 8 : 0; // Check for length later so leave it at 8 for now
                        total += af.HasMessageLength ? 2 : 0;
                        if (data.Length < total) // insufficient bytes for all the fields
                            return;

                        if (af.HasMessageControl)
                        {
                            af.MessageControlIndex = startPos + extendedHeaderLength;
                            af.MessageControl = data[startPos + extendedHeaderLength];
                            extendedHeaderLength = extendedHeaderLength + 1;

                            // The low nibble of message control selects the MAC length: 4, 5, 6
                            // and 7 give 4, 8, 12 and 16 bytes. Any other value leaves MACLength
                            // 0, so the MAC is not read even if HasMAC is set.
                            byte alg = (byte)(af.MessageControl & 0x0f);
                            switch (alg)
                            {
                                case 4: MACLength = 4; break;
                                case 5: MACLength = 8; break;
                                case 6: MACLength = 12; break;
                                case 7: MACLength = 16; break;
                            }
                        }
                        if (af.HasKeyInfo)
                        {
                            // startIdx equals startPos here, so these offsets match the ones used
                            // for message control.
                            byte[] keyInfo = data.GetSubArray(startIdx + extendedHeaderLength, 2);
                            af.KeyInformation = keyInfo;
                            extendedHeaderLength = extendedHeaderLength + 2;
                        }
                        if (af.HasMessageCounter)
                        {
                            byte[] msgCount = data.GetSubArray(startIdx + extendedHeaderLength, 4);
                            af.MesssageCounterBytes = msgCount;
                            // BitConverter uses the machine's byte order.
                            af.MesssageCounter = BitConverter.ToInt32(msgCount, 0);
                            extendedHeaderLength = extendedHeaderLength + 4;
                        }
                        if (af.HasMAC && MACLength>0)
                        {
                            // Checked again because the MAC can be longer than the eight bytes
                            // counted above.
                            if (data.Length < startIdx + extendedHeaderLength + MACLength)
                                return;
                            byte[] macBytes = data.GetSubArray(startIdx + extendedHeaderLength, MACLength);
                            af.MAC = macBytes;
                            extendedHeaderLength = extendedHeaderLength + MACLength;
                        }
                        if (af.HasMessageLength)
                        {
                            if (data.Length < startIdx + extendedHeaderLength + 2)
                                return;
                            byte[] MsgLenBytes = data.GetSubArray(startIdx + extendedHeaderLength, 2);
                            af.MessageLength = BitConverter.ToUInt16(MsgLenBytes, 0);
                            extendedHeaderLength = extendedHeaderLength + 2;
                        }

                        // Reached only when every field fit; an early return leaves index on the
                        // CI byte and AuthFramentationLayer unset.
                        index = index + extendedHeaderLength;
                        header.AuthFramentationLayer = af;

                        // Parses whatever layer follows. A later layer can overwrite Mode and the
                        // other header fields set so far.
                        InterpreteExtendedHeader(data, ref header, ref index);
                        break;
                    } // End 0x90
                case 0x8c:
                    {
                        ExtendedLinkLayerObject x8c = new ExtendedLinkLayerObject();
                        index = startIdx;
                        x8c.StartIndex = (byte)index;
                        // The first check uses the Length that ExtendedLinkLayerObject starts
                        // with; the second guarantees the three bytes read below.
                        if (data.Length < index + x8c.Length || data.Length < index + 3)
                            return;

                        x8c.CIField = data[startIdx];
                        x8c.CommunicationControlField = data[index + 1];
                        x8c.AccessNumber = data[index + 2];
                        // Mode 0 may be replaced by a transport layer parsed in the recursive call
                        // below.
                        header.Mode = 0;
                        index += x8c.Length;

                        header.ExtendedLinkLayer = x8c;
                        InterpreteExtendedHeader(data, ref header, ref index);
                        break;
                    }

                case 0x8d:
                    {
                        ExtendedLinkLayerObject x8f = new ExtendedLinkLayerObject();
                        index = startIdx;
                        x8f.StartIndex = (byte)index;
                        // Nine bytes are needed: CI, communication control, access number, four
                        // session-number bytes and two payload bytes.
                        if (data.Length < index + 9)
                            return;
                        x8f.CIField = data[index];
                        x8f.CommunicationControlField = data[index + 1];
                        x8f.AccessNumber = data[index + 2];

                        byte[] sessionNumber = data.GetSubArray(3 + index, 4);
                        x8f.SessionNumberBytes = sessionNumber;

                        // Checked against the Length that the new object starts with, before it is
                        // set to 9 below.
                        if (data.Length < index + x8f.Length)
                            return;

                        x8f.PayLoadBytes = data.GetSubArray(7 + index, 2);
                        // Payload is read low byte first, from startIdx+7 and +8.
                        x8f.PayLoad = (ushort)((data[8 + index] * 0x100) + data[7 + index]);

                        header.Mode = 6;
                        x8f.Length = 9;
                        header.ExtendedLinkLayer = x8f;
                        // Advances only seven bytes, leaving index on the two payload bytes, and
                        // makes no recursive call.
                        index = index + (x8f.Length - 2);
                        break;
                    }

                case 0x8e:
                    {
                        ExtendedLinkLayerObject x8e = new ExtendedLinkLayerObject();
                        index = startIdx;
                        x8e.StartIndex = (byte)index;
                        // Eleven bytes: CI, communication control, access number, manufacturer,
                        // identification number, generation and medium.
                        if (data.Length < index + x8e.Length || data.Length < index + 11)
                            return;

                        x8e.Length = 11;
                        header.Mode = 0;
                        x8e.CIField = data[index];
                        x8e.CommunicationControlField = data[index + 1];
                        x8e.AccessNumber = data[index + 2];

                        x8e.ManufacturerBytes = data.GetSubArray(index + 3, 2);
                        x8e.IdentificationNumberBytes = data.GetSubArray(index + 5, 4);
                        x8e.GenerationByte = data[index + 9];
                        x8e.MediumByte = data[index + 10];
                        header.ExtendedLinkLayer = x8e;

                        index += x8e.Length;
                        InterpreteExtendedHeader(data, ref header, ref index);
                        break;
                    }

                case 0x8f: // CIF 143
                    {
                        ExtendedLinkLayerObject x8f = new ExtendedLinkLayerObject();
                        index = startIdx;
                        x8f.StartIndex = (byte)index;

                        // Seventeen bytes: the eleven of the 0x8e layer plus four session-number
                        // bytes and two payload CRC bytes.
                        if (data.Length < index + x8f.Length || data.Length < index + 17)
                            return;

                        header.Mode = 6;
                        x8f.Length = 17;
                        x8f.CommunicationControlField = data[index + 1];
                        x8f.AccessNumber = data[index + 2];
                        x8f.ManufacturerBytes = data.GetSubArray(index + 3, 2);
                        x8f.IdentificationNumberBytes = data.GetSubArray(index + 5, 4);
                        x8f.GenerationByte = data[index + 9];
                        x8f.MediumByte = data[index + 10];
                        x8f.SessionNumberBytes = data.GetSubArray(index + 11, 4);
                        x8f.PayLoadCRCBytes = data.GetSubArray(index + 15, 2);

                        // Moves past all seventeen bytes before looking for a following layer.
                        index += x8f.Length;
                        header.ExtendedLinkLayer = x8f;
                        InterpreteExtendedHeader(data, ref header, ref index);

                        break;
                    }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Finalizer path; it only reaches the flag check, since no resources are held.
        /// </summary>
        ~WirelessMBusDataHeaderInterpreter()
        {
            Dispose(disposing: false);

        }
        /// <summary>
        /// Marks the instance disposed and stops the finalizer from running later.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records disposal; the disposing argument does not change what happens.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
        }
        #endregion IDisposable Support

    }



}
