using System.Data;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// The event log as a DataSet: the accounts service returns it as XML (CompanyAccountProxy.ApplyADSyncUpdate),
    /// which is read into it with its tables and rows.
    /// </summary>
    public partial class EventLoggingDS : DataSet
    {
        public EventLoggingDS()
        {
            DataSetName = "EventLoggingDS";
        }
    }
}
