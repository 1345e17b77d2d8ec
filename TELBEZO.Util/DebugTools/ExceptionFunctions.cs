using System;
using System.Text;

namespace TELBEZO.Util.DebugTools
{
    public static class ExceptionFunctions
    {
        /// <summary>
        /// The text to show a user for an error: its message, and with <paramref name="includeInnerExceptions"/>
        /// the messages of the errors inside it, each on a line of its own.
        /// </summary>
        public static string TELBEZOGetDisplayMessage(Exception exception, bool includeInnerExceptions)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var text = new StringBuilder(exception.Message);
            for (Exception inner = exception.InnerException; includeInnerExceptions && inner != null; inner = inner.InnerException)
            {
                text.AppendLine().Append(inner.Message);
            }

            return text.ToString();
        }
    }
}
