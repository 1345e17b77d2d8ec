/*
 * Read-only record of one event log entry; every field except the internal SeverityLevel is set
 * once in the constructor.
 */
using TELBEZO.Util.LoggingTools;
using System;

namespace TELBEZO.Hive.Cms.Models
{
  public class EventLogItem
  {
    /// <summary>
    /// A plain internal field, so code in this assembly can change an entry's severity after
    /// construction.
    /// </summary>
    internal SeverityLevel SeverityLevel;
    private readonly string _type;
    public string Type
    {
      get { return _type; }
    }

    private readonly DateTime _time;
    public DateTime Time
    {
      get { return _time; }
    }

    private readonly string _message;
    public string Message
    {
      get { return _message; }
    }

    private readonly string _source;
    public string Source
    {
      get { return _source; }
    }

    private readonly string _details;
    public string Details
    {
      get { return _details; }
    }

    private readonly string _user;
    public string User
    {
      get { return _user; }
    }

    private readonly string _computer;
    public string Computer
    {
      get { return _computer; }
    }

    private readonly string _keywords;
    public string Keywords
    {
      get { return _keywords; }
    }

    public EventLogItem(SeverityLevel? severityLevel, string type, DateTime time, string message, string source, string details, string user, string computer, string keywords)
    {
      // A null severity is skipped rather than stored, since the field is not nullable; the entry
      // then carries SeverityLevel's zero value.
      if( severityLevel.HasValue )
        SeverityLevel = severityLevel.Value;
      _type = type;
      _time = time;
      _message = message;
      _source = source;
      _details = details;
      _user = user;
      _computer = computer;
      _keywords = keywords;
    }

  }
}
