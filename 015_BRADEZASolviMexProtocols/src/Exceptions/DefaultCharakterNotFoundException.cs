/*
 * A custom exception type with the usual four constructors, each passing its arguments straight to
 * Exception.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class DefaultCharakterNotFoundException : Exception
    {
        public DefaultCharakterNotFoundException()
        {
        }

        public DefaultCharakterNotFoundException(string message) : base(message)
        {
        }

        public DefaultCharakterNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when a serialized instance is read back; constructors are not inherited, so each
        /// subclass declares its own.
        /// </summary>
        protected DefaultCharakterNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
