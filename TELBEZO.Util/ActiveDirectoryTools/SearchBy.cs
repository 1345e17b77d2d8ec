namespace TELBEZO.Util.ActiveDirectoryTools
{
    /// <summary>
    /// What the text of a group search is (ActiveDirectoryFunctions.SearchForGroups). The values are in the order of
    /// the group search dialog's list, which casts the selected position to this type.
    /// </summary>
    public enum SearchBy
    {
        Name = 0,
        DistinguishedName = 1,
        SID = 2,
        ObjectGUID = 3
    }
}
