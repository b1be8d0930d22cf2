/*
 * A distinct Exception subclass that carries only a message and an inner exception, and is marked
 * Serializable so it can cross serialization boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.Exceptions
{
    [Serializable]
    public class FileNotParseableException : Exception
    {
        public FileNotParseableException()
        {
        }

        public FileNotParseableException(string message) : base(message)
        {
        }

        public FileNotParseableException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected, so only deserialization and subclasses reach it; the base constructor
        /// restores the stored fields.
        /// </summary>
        protected FileNotParseableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
