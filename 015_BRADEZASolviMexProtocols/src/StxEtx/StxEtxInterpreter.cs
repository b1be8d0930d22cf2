/*
 * Base interpreter for STX/ETX traffic that checks framing only and returns an empty telegram,
 * leaving field decoding to subclasses that override InterpreteData.
 */
using System;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public partial class StxEtxInterpreter : IInterpreter, IDisposable
    {
        public void Dispose()
        {
           
        }

        public int GetOffset()
        {
            return 0;
        }

        public virtual ITelegram InterpreteData(byte[] data)
        {
            return new StxEtxTelegramObject();
        }

        /// <summary>
        /// The synchronize and normalize flags are ignored, and this overload always defers to the
        /// one-argument form, so overrides of that form also apply here.
        /// </summary>
        public virtual ITelegram InterpreteData(byte[] data, bool syncronize = false, bool normalized = false)
        {
            return InterpreteData(data);
        }

        public virtual bool Validate(byte[] data)
        {
            // A lone byte is valid only as an acknowledgement, and empty input falls through to
            // false.
            if (data.Length == 1)
            {
                return data[0] == StxEtxConstants.Acknowledge;
            }

            if (data.Length >= 2)
            {
                var stx = data.FindIndex(y => y == StxEtxConstants.Stx);

                if (stx > -1)
                {
                    return data[stx] == StxEtxConstants.Stx && data[data.Length - 1] == StxEtxConstants.Etx;
                }
            }

            return false;
        }


 
    }
}
