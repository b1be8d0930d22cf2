/*
 * An Exception subclass that only forwards to Exception's constructors, giving callers a separate
 * type to catch.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class MBusInterpretationException : Exception
    {
        public MBusInterpretationException()
        {
        }

        public MBusInterpretationException(string message) : base(message)
        {
        }

        public MBusInterpretationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the base fields from SerializationInfo when a serialized instance is read back.
        /// </summary>
        protected MBusInterpretationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
