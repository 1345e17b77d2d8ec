using System;

namespace TELBEZO.Hive.Cms.UIShared
{
    /// <summary>
    /// An account listed in the save-search dialog's permission list, by its id.
    /// </summary>
    public class Account
    {
        public Guid Id { get; set; }
    }
}
