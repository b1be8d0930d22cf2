/*
 * An exception type with empty bodies whose four constructors forward to Exception, so catch
 * blocks can match it by type.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{

    [Serializable]
    public class MBusChecksumException : Exception
    {
        public MBusChecksumException()
        {
        }

        public MBusChecksumException(string message) : base(message)
        {
        }

        public MBusChecksumException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The runtime calls this when rebuilding a serialized instance.
        /// </summary>
        protected MBusChecksumException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
