/*
 * Internal exception that carries a reference number with its message and can wrap an inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace Jpk.Gateway.Internals
{
    [Serializable]
    internal class JPKServiceException : Exception
    {
        /// <summary>
        /// Set only by the constructors, so it cannot change after the exception is created.
        /// </summary>
        public string ReferenceNumber { get; private set; }

        /// <summary>
        /// Leaves both the reference number and the message at their defaults.
        /// </summary>
        public JPKServiceException()
        {
        }

        public JPKServiceException(string referenceNumber, string message) : base(message)
        {
            ReferenceNumber = referenceNumber;
        }

        public JPKServiceException(string referenceNumber, string message, Exception inner) : base(message, inner)
        {
            ReferenceNumber = referenceNumber;
        }

        protected JPKServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
