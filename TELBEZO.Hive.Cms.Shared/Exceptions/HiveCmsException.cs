using System;

namespace TELBEZO.Hive.Cms.Shared.Exceptions
{
    /// <summary>
    /// A failure of HIVE CMS or of its design application add-ins that the user is told of.
    /// </summary>
    public class HiveCmsException : Exception
    {
        public HiveCmsException(string message)
            : base(message)
        {
        }

        public HiveCmsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
