/*
 * A serializable Exception subclass with no extra state; its type alone lets callers catch it
 * separately from other errors.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class Bradeza3GException : Exception
    {
        public Bradeza3GException()
        {
        }

        public Bradeza3GException(string message) : base(message)
        {
        }

        public Bradeza3GException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed for the [Serializable] pattern: it restores the message and inner exception from
        /// SerializationInfo.
        /// </summary>
        protected Bradeza3GException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
