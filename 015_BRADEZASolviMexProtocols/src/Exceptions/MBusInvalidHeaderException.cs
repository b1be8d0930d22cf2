/*
 * A plain custom exception: four forwarding constructors, no fields, and the Serializable
 * attribute so instances can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class MBusInvalidHeaderException : Exception
    {
        public MBusInvalidHeaderException()
        {
        }

        public MBusInvalidHeaderException(string message) : base(message)
        {
        }

        public MBusInvalidHeaderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used only by deserialization and by subclasses to rebuild the exception from stored
        /// data.
        /// </summary>
        protected MBusInvalidHeaderException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
