using System;
using System.Data;
using System.IO;
using System.Linq;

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

        /// <summary>
        /// The number of events of one severity.
        /// </summary>
        public int GetEventCount(SeverityLevel severity)
        {
            string name = severity.ToString();
            return Event.Rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted && string.Equals(r["Severity"] as string, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Saves the events as an Excel workbook (.xlsx) with one sheet: a heading row, then one row an
        /// event. The file's folder is created when it is missing; an existing file is replaced only
        /// when <paramref name="overwriteExistingFile"/> is set.
        /// </summary>
        public void SaveToExcelFile(string fileName, bool overwriteExistingFile, string sheetName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (File.Exists(fileName) && !overwriteExistingFile)
            {
                throw new IOException("The file already exists: " + fileName);
            }

            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(folder);
            ExcelFileWriter.Write(fileName, string.IsNullOrWhiteSpace(sheetName) ? "Events" : sheetName, Event);
        }
    }
}
