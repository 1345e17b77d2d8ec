// The session's event log as the event log window (EventLogViewModel) shows it: an EventLoggingDS whose EventLog
// table and list of EventLogItem follow the events of an event logger (the program logger's LogWriter).
using System;
using System.Data;
using System.Linq;
using System.Threading;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms.Models
{
  public class SessionEventLog : EventLoggingDS
  {
    private readonly ObservableRangeCollection<EventLogItem> _items;
    private EventLoggingDSFunctions _logger;
    private readonly SynchronizationContext _context = SynchronizationContext.Current;

    /// <summary>
    /// The events as the window lists and exports them, one row an event: MsgType (INFO, WARNING, ERROR or SUCCESS),
    /// Time, Source (the event's description), Details, Keywords (the severity's own name), User, Computer, and
    /// Exported (1 once copied or exported), last.
    /// </summary>
    public DataTable EventLog { get; }

    /// <param name="items">Receives an item for each event, and is emptied with the EventLog table.</param>
    public SessionEventLog(ObservableRangeCollection<EventLogItem> items)
    {
      _items = items;
      EventLog = Tables.Add("EventLog");
      EventLog.Columns.Add("MsgType");
      EventLog.Columns.Add("Time", typeof(DateTime));
      EventLog.Columns.Add("Source");
      EventLog.Columns.Add("Details");
      EventLog.Columns.Add("Keywords");
      EventLog.Columns.Add("User");
      EventLog.Columns.Add("Computer");
      EventLog.Columns.Add("Exported", typeof(int)).DefaultValue = 0;
      // Clearing the log clears the logger's own events too, so the session's log starts over.
      EventLog.TableCleared += (sender, e) =>
      {
        _items.Clear();
        _logger?.EventLoggingDS.Event.Clear();
      };
    }

    /// <summary>
    /// The logger whose events the log shows: the events it holds are taken in when it is set, and those it adds
    /// later follow as they come.
    /// </summary>
    public EventLoggingDSFunctions Logger
    {
      get { return _logger; }
      set
      {
        if (_logger != null)
          _logger.EventLoggingDS.Event.RowChanged -= OnEventRowChanged;
        _logger = value;
        if (_logger == null)
          return;
        foreach (var row in _logger.EventLoggingDS.Event.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList())
          AddEvent(row);
        _logger.EventLoggingDS.Event.RowChanged += OnEventRowChanged;
      }
    }

    /// <summary>
    /// An event logged on another thread is added on the thread that made this log (the window's), through its
    /// synchronization context, as the list the window shows may only change there.
    /// </summary>
    private void OnEventRowChanged(object sender, DataRowChangeEventArgs e)
    {
      if (e.Action != DataRowAction.Add)
        return;
      var row = e.Row;
      if (_context == null || SynchronizationContext.Current == _context)
        AddEvent(row);
      else
        _context.Post(state => AddEvent(row), null);
    }

    private void AddEvent(DataRow row)
    {
      var severityName = row["Severity"] as string ?? string.Empty;
      SeverityLevel severity;
      var severityLevel = Enum.TryParse(severityName, true, out severity) ? severity : (SeverityLevel?)null;
      var msgType = severityLevel == SeverityLevel.Error || severityLevel == SeverityLevel.Exception ? "ERROR"
        : severityLevel == SeverityLevel.Warning ? "WARNING"
        : severityLevel == SeverityLevel.Success || severityLevel == SeverityLevel.SuccessDetail ? "SUCCESS"
        : "INFO";
      var time = row["DateTime"] is DateTime ? (DateTime)row["DateTime"] : DateTime.Now;
      var source = row["Description"] as string ?? string.Empty;
      var details = row["Details"] as string ?? string.Empty;
      EventLog.Rows.Add(msgType, time, source, details, severityName, Environment.UserName, Environment.MachineName);
      _items.Add(new EventLogItem(severityLevel, msgType, time, source, source, details, Environment.UserName, Environment.MachineName, severityName));
    }
  }
}
