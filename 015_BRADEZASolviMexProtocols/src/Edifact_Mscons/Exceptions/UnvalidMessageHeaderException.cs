/*
 * An exception type that adds no state to Exception, so catch blocks can single out this failure
 * by its type.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Exceptions
{
    public class UnvalidMessageHeaderException : Exception
    {
        public UnvalidMessageHeaderException() { }
        public UnvalidMessageHeaderException(string message) : base(message) { }
        public UnvalidMessageHeaderException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Deserialization constructor; base Exception restores the message and inner exception
        /// from info.
        /// </summary>
        protected UnvalidMessageHeaderException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
