using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Exceptions;
using BRADEZA.SolviMex.Protocols.Objects;
using BRADEZA.SolviMex.Protocols.Properties.MBus;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    /// The BRADEZA M_Log-X interpreter.
    /// </summary>
    public class BradezaMLogXInterpreter : MBusInterpreter
    {
        private byte[] mlogXData;

        /// <summary>
        /// Gets the MLog-X date and time
        /// </summary>
        /// <param name="array">
        /// the array
        /// </param>
        /// <returns>
        /// The <see cref="DateTime"/> object
        /// </returns>
        public DateTime GetMLogXDateTime(byte[] array)
        {
            _ = Array.Empty<byte>();
            try
            {
                return GetMLogXData(array, 0).ConvertByteToDateTime();
            }
            catch(ArgumentOutOfRangeException)
            {
                // A timestamp that cannot be converted falls back to the local current time
                // instead of failing the whole decode.
                return DateTime.Now;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Interpretes the data
        /// </summary>
        /// <param name="data">
        /// the data
        /// </param>
        /// <param name="syncronize">
        /// optional: synchronize
        /// </param>
        /// <param name="normalized">
        /// option: normalized 
        /// </param>
        /// <returns>
        /// The <see cref="ITelegram"/> object
        /// </returns>
        public override ITelegram InterpreteData(byte[] data, bool syncronize = false, bool normalized = false)
        {
            // The timestamp is read from the raw input before the prefix is stripped, so the date
            // still comes from the first four bytes.
            var date = GetMLogXDateTime(data);
            var frame = GetMBusProtocol(data);
            var telegram = base.InterpreteData(frame, syncronize, normalized) as MBusTelegramObject;
            mlogXData = null;
            if(telegram != null && frame != data)
            {
                // Only a decoded M-Bus telegram object gets the logger date, and only where a
                // timestamp was stripped: a plain frame (passed on unchanged) and any other
                // result are returned without it.
                telegram.UserData.Add(new Tuple<string, DateTime>(MbusResources.MLogDate, date));
            }
            return telegram;
        }

        /// <summary>
        /// Validates the data
        /// </summary>
        /// <param name="data">
        /// the data
        /// </param>
        /// <returns>
        /// True of valid, otherwise false
        /// </returns>
        public override bool Validate(byte[] data)
        {
            var valid = false;
            // Each telegram is checked after removing its timestamp, and the data counts as valid
            // as soon as one telegram passes. A frame without a timestamp is plain M-Bus, unless
            // it is the frame of a record being decoded (its timestamp is then held).
            foreach (byte[] item in GetTelegramData(data))
            {
                byte[] frame = GetMBusProtocol(item);
                valid = (frame != item || mlogXData != null) && base.Validate(frame);
                if (valid)
                    break;
            }
            return valid;
        }

        /// <summary>
        /// Gets the single telegram
        /// </summary>
        /// <param name="receivedTelegram">
        /// th received
        /// </param>
        /// <param name="start">
        /// the start
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/> object
        /// </returns>
        protected override byte[] GetSingleTelegram(ref byte[] receivedTelegram, int start)
        {
            var singleTelegram = base.GetSingleTelegram(ref receivedTelegram, start);
            var result = new List<byte>();
            result.AddRange(singleTelegram);
            return result.ToArray();
        }

        /// <summary>
        /// Gets the M-Bus protocol
        /// </summary>
        /// <param name="data">
        /// the input
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/> array
        /// </returns>
        private byte[] GetMBusProtocol(byte[] data)
        {
            byte[] response;

            // A long frame that already starts with 0x68 L L 0x68 has no timestamp, so it is
            // passed on unchanged.
            if(data.Length > 4 && data[0] == data[3] && data[0] == 0x68 && data[1] == data[2])
            {
                response = data;
            }
            else
            {
                mlogXData = GetMLogXData(data);
                // Input shorter than four bytes gives an empty timestamp, and an empty frame is
                // returned instead of cutting a sub-array.
                if (mlogXData.Length == 0)
                    return new byte[0];
                // Skips the four timestamp bytes; for a 20-byte input this keeps bytes 4 to 19, a
                // length of 16.
                response = data.GetSubArray<byte>(mlogXData.Length, data.Length - mlogXData.Length);
            }
            return response;
        }

        /// <summary>
        /// Gets the MLog-X data
        /// </summary>
        /// <param name="data">
        /// the data
        /// </param>
        /// <param name="start">
        /// optional: the start value
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/> array
        /// </returns>
        private byte[] GetMLogXData(byte[] data, int start = 0)
        {
            // The four bytes from start must exist, so start = 2 needs at least 6 bytes, otherwise
            // an empty array is returned.
            if (data.Length < 4+start)
                return new byte[0];
            var result = new byte[4];
            if (data.Length >= result.Length)
            {
                for (int i = 0; i < result.Length; i++)
                {
                    if(start == 0)
                        result[i] = data[i];
                    else
                        result[i] = data[i + start];
                }
            }
            return result;
        }

        private bool disposed;
        /// <summary>
        /// implements the IDisposable interface
        /// </summary>
        /// <param name="disposing">
        /// the states if its for diposing
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so the base class is disposed only once.
            if (disposed)
                return;

            mlogXData = null;
            disposed = true;

            // Call base class implementation.
            base.Dispose(disposing);
        }
    }
}
