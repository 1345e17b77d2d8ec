using System.Data;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// The snapshot of the AD groups and users that are synchronized with the accounts service; it travels
    /// as DataSet XML (ADGroupsAndUsersDSDALFile, CompanyAccountProxy.ApplyADSyncUpdate).
    /// </summary>
    public partial class ADGroupsAndUsersDS : DataSet
    {
        public ADGroupsAndUsersDS()
        {
            DataSetName = "ADGroupsAndUsersDS";
        }
    }
}
