using System;
using System.Data;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// The event log as a DataSet with one table, Event. The accounts service returns it as XML
    /// (CompanyAccountProxy.ApplyADSyncUpdate), which is read into it.
    /// </summary>
    public partial class EventLoggingDS : DataSet
    {
        public DataTable Event { get; }

        public EventLoggingDS()
        {
            DataSetName = "EventLoggingDS";
            Event = Tables.Add("Event");
            Event.Columns.Add("DateTime", typeof(DateTime));
            Event.Columns.Add("Severity");
            Event.Columns.Add("Description");
            Event.Columns.Add("Details");
        }
    }
}
