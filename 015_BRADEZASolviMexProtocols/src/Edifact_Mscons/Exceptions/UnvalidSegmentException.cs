/*
 * An exception type adding nothing to Exception but its type, so handlers can catch it on its own.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Exceptions
{
    public class UnvalidSegmentException : Exception
    {
        public UnvalidSegmentException() { }
        public UnvalidSegmentException(string message) : base(message) { }
        public UnvalidSegmentException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Serialization hook; base Exception rebuilds its fields from info.
        /// </summary>
        protected UnvalidSegmentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
