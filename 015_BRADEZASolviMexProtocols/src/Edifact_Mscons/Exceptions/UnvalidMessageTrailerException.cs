/*
 * An exception type with no state beyond Exception; its own type lets callers catch this failure
 * separately.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Exceptions
{
    public class UnvalidMessageTrailerException : Exception
    {
        public UnvalidMessageTrailerException() { }
        public UnvalidMessageTrailerException(string message) : base(message) { }
        public UnvalidMessageTrailerException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Used when deserializing; base Exception reads the message and inner exception back from
        /// info.
        /// </summary>
        protected UnvalidMessageTrailerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
