namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Image index values for the org, ou and actual user representations in the org/ou/user tree
    /// </summary>
    internal enum AdImages
    {
        /// <summary>
        /// Values are implicit from zero in declaration order, so inserting or reordering members
        /// shifts every image index after it.
        /// </summary>
        AdRoot,
        OrganizationalUnit,
        Container,
        OpenContainer,
        Computer,
        User,
        Group,
        Unknown,
        Unavailable,
        Contact
    };
}
