/*
 * An Exception subclass that adds no members; as a separate type it can be caught without also
 * catching unrelated exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{

    [Serializable]
    public class MBusTelegramParseException : Exception
    {
        public MBusTelegramParseException()
        {
        }

        public MBusTelegramParseException(string message) : base(message)
        {
        }

        public MBusTelegramParseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called when a serialized instance is deserialized; the base constructor restores the
        /// stored fields.
        /// </summary>
        protected MBusTelegramParseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
