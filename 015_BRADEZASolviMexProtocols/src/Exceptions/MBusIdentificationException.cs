/*
 * A serializable exception type with no fields of its own; the Exception base class keeps the
 * message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class MBusIdentificationException : Exception
    {
        public MBusIdentificationException()
        {
        }

        public MBusIdentificationException(string message) : base(message)
        {
        }

        public MBusIdentificationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Required by [Serializable]; constructors are not inherited, so this one must be declared
        /// here.
        /// </summary>
        protected MBusIdentificationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
