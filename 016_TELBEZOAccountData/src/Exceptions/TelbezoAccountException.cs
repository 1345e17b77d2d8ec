/*
 * Exception type derived directly from Exception, with the usual constructors: none, a message, a
 * message with an inner cause, and the protected serialization constructor that passes its state
 * to the base.
 */
using System;
using System.Runtime.Serialization;

namespace TELBEZO.Account.Data.Exceptions
{
    public class TelbezoAccountException : Exception
    {
        public TelbezoAccountException()
        {
        }

        public TelbezoAccountException(string message) : base(message)
        {
        }

        public TelbezoAccountException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected TelbezoAccountException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
