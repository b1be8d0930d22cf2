/*
 * Builds one short-frame telegram for each primary address and reads the address byte back from
 * received telegrams. ScanPrimary appends its frames to a list kept on the instance, so repeated
 * calls keep adding to it. Dispose empties and drops that list once.
 */
using BRADEZA.SolviMex.Protocols.CommandBuilder;
using BRADEZA.SolviMex.Protocols.Interpreter;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Scanner
{
    public class MBusScanner : IDisposable
    {
        private List<byte[]> foundAdresses;

        private bool disposed = false;

        public bool Disposed
        {
            get { return disposed; }
            set { disposed = value; }
        }

        public MBusScanner()
        {
            foundAdresses = new List<byte[]>();
        }

        /// <summary>
        /// The byte offset depends on the frame type the interpreter reports: index 5 for long and
        /// control frames, index 2 for short frames, and -1 for any other type.
        /// </summary>
        public int ReturnAdress(byte[] data)
        {
            using (MBusInterpreter interpreter = new MBusInterpreter())
            {
                MBusFrame frameType = interpreter.GetTelegramFormat(data);
                if (frameType == MBusFrame.Long || frameType == MBusFrame.Control)
                {
                    return data[5];
                }
                else if (frameType == MBusFrame.Short)
                {
                    return data[2];
                }
                return -1;
            }
        }

        public List<byte[]> ScanPrimary()
        {
            using (MBusCommandBuilder builder = new MBusCommandBuilder())
            {
                // This runs i from 0 to 253, so each call appends 254 frames built with the same
                // first argument, 0x40.
                for (int i = 0; i < 254; i++)
                {
                    foundAdresses.Add(builder.CreateShortFrame(0x40, (byte)i));
                }
            }
            // The caller gets the field itself, so a later Dispose clears the caller's list too.
            return foundAdresses;
        }

        #region IDisposable Support

        ~MBusScanner()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Put cleanup code in Dispose(bool disposing) below.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        private void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here.
            if (Disposed)
            {
                return;
            }

            if (foundAdresses != null)
            {
                foundAdresses.Clear();
                foundAdresses = null;
            }

            // Note disposing has been done.
            Disposed = true;
        }
    }
}
