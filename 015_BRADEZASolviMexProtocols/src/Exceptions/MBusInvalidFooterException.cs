/*
 * An exception with no added state, marked Serializable, whose constructors each delegate to the
 * matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class MBusInvalidFooterException : Exception
    {
        public MBusInvalidFooterException()
        {
        }

        public MBusInvalidFooterException(string message) : base(message)
        {
        }

        public MBusInvalidFooterException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Entry point for deserialization; the base constructor reads the message and inner
        /// exception back.
        /// </summary>
        protected MBusInvalidFooterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
