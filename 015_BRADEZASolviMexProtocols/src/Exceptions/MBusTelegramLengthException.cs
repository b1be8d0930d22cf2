/*
 * A serializable exception type whose constructors pass the message and inner exception through to
 * Exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class MBusTelegramLengthException : Exception
    {
        public MBusTelegramLengthException()
        {
        }

        public MBusTelegramLengthException(string message) : base(message)
        {
        }

        public MBusTelegramLengthException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds a serialized instance; without it the [Serializable] exception could not be
        /// read back.
        /// </summary>
        protected MBusTelegramLengthException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
