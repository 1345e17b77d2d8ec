/*
 * Exception subclass adding no members; its three constructors pass message and inner exception
 * unchanged to the base Exception.
 */
using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Exceptions
{
    public class HiveCmsInfoException : Exception
    {
        public HiveCmsInfoException()
        {
        }

        public HiveCmsInfoException(string message) : base(message)
        {
        }

        public HiveCmsInfoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
