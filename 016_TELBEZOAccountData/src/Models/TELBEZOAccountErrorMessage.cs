/*
 * Carries an error as plain strings, a readable message plus the exception's message, stack trace
 * and type name, in a form that the parameterless constructor lets serializers fill.
 */
using System;

namespace TELBEZO.Account.Data.Models
{

    public class TELBEZOAccountErrorMessage
    {
        public string Message { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionStackTrace { get; set; }
        public string ExceptionType { get; set; }

        [Obsolete("This constructor is only for serialization")]
        public TELBEZOAccountErrorMessage()
        {
        }

        public TELBEZOAccountErrorMessage(
            string message, 
            string exceptionMessage, 
            string stackTrace, 
            string type)
        {
            // Stores the four strings as given, nulls included.
            Message = message;
            ExceptionMessage = exceptionMessage;
            ExceptionStackTrace = stackTrace;
            ExceptionType = type;
        }

        public override string ToString()
        {
            // Only the readable message appears here; the exception details stay in their own
            // properties.
            return Message;
        }
    }
}
