using System;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Possible update statuses stored for each individual user in the drCurrentADWithLocalChanges rows (see also: ConstDS.ccStatus)
    /// </summary>
    /// <remarks>Not all may be used depending on update optoins</remarks>
    [Flags]
    public enum ChangeStates
    {
        /// <summary>
        /// Each value is a distinct bit so states can be combined with bitwise OR. Unchanged is
        /// 0x01 rather than zero, so a stored status of zero matches no state.
        /// </summary>
        Unchanged = 0x01,
        /// <summary>
        /// Adding a member needs the next unused power of two, 0x80, to keep combined values
        /// unambiguous.
        /// </summary>
        Added = 0x02,                 // Not previously in local copy of AD
        Modified = 0x04,              // Has at least one changed field value (added, updated, or deleted value in a multi-valued field)
        DeletedFromAD = 0x08,  
        DisabledInAD = 0x10,
        DetectedAsDisabledInAD = DisabledInAD,
        DeletedManually = 0x20,
        DemoDeletedUser = 0x40
    };
}
