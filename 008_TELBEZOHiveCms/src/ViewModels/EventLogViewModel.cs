/*
 * Backs an event-log window. A SessionEventLog is built over an observable collection of
 * EventLogItem objects, which a filtered CollectionView presents. The same SessionEventLog also
 * exposes a DataTable (EventLog), which the counts, reset and export paths read directly. Setting
 * any of the four type toggles or the filter text re-runs the view's filter. The constructor seeds
 * per-column visibility settings from a list of name=value strings and reads them back into the
 * Is...ColumnVisible properties, and ResetLog writes those properties back. Saving to a workbook
 * or copying to the clipboard marks every table row as exported and then commits that change.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Util.LoggingTools;
using SpreadsheetGear;

namespace TELBEZO.Hive.Cms.ViewModels
{
  // ReSharper disable once InconsistentNaming
  public class EventLogViewModel : ViewModelBase
  {
     private bool showInfoMessages;
     /// <summary>
     /// The four type toggles and the filter text all follow the same pattern. Each stores its
     /// field, re-runs FilterLogItem over every item through Refresh, and then raises the change
     /// notification.
     /// </summary>
     public bool ShowInfoMessages
     {
        get
        {
           return showInfoMessages;
        }
        set
        {
           showInfoMessages = value;
           LogItemsView?.Refresh();
           OnPropertyChanged();
        }
     }
     
     private bool showErrorMessages;
     public bool ShowErrorMessages
     {
        get
        {
           return showErrorMessages;
        }
        set
        {
           showErrorMessages = value;
           LogItemsView?.Refresh();
           OnPropertyChanged();
        }
     }

     private bool showWarningMessages;
     public bool ShowWarningMessages
     {
        get
        {
           return showWarningMessages;
        }
        set
        {
           showWarningMessages = value;
           LogItemsView?.Refresh();
           OnPropertyChanged();
        }
     }

     private bool showSuccessMessages;
     public bool ShowSuccessMessages
     {
        get
        {
           return showSuccessMessages;
        }
        set
        {
           showSuccessMessages = value;
           LogItemsView?.Refresh();
           OnPropertyChanged();
        }
     }

     private string logItemFilterText;
     public string LogItemFilterText
     {
        get
        {
           return logItemFilterText;
        }
        set
        {
           logItemFilterText = value;
           LogItemsView?.Refresh();
           OnPropertyChanged();
        }
     }
     
     /// <summary>
     /// This is both the collection that the filtered view wraps and the one handed to
     /// SessionEventLog.
     /// </summary>
     private readonly ObservableRangeCollection<EventLogItem> _logItems;

     private readonly SessionEventLog _eventLoggingDS;

     private readonly ICollectionView _logItemsView;

     private readonly string _title;

     private readonly ICommand _resetLogCommand;

     private readonly ICommand _saveLogToCsvCommand;

     private readonly ICommand _copyLogToClipboardCommand;

     /// <summary>
     /// Property setters run before the view exists; the null-conditional Refresh in each setter is
     /// what lets them be called here.
     /// </summary>
     /// <param name="eventLog">The log shown; the logger's session log (LogWriter) when null.</param>
     public EventLogViewModel(ILogger logger, EventLoggingDSFunctions eventLog = null, string title = null)
     {
        Logger = logger;
        _logItems = new ObservableRangeCollection<EventLogItem>();
        _eventLoggingDS = new SessionEventLog(_logItems)
        {
           Logger = eventLog ?? Logger.LogWriter
        };

        _title = title ?? "Event Log";
        LogItemFilterText = "";
        ShowInfoMessages = true;
        ShowErrorMessages = true;
        ShowWarningMessages = true;
        ShowSuccessMessages = true;

        var dummyEventLogItemType = typeof(EventLogItem);

        // Properties are visited in name order, and each one gets a setting named after it with
        // IsColumnVisible appended.
        var itemProperties = dummyEventLogItemType.GetProperties().OrderBy(o => o.Name);
        
        foreach (var itemProperty in itemProperties)
        {
           bool valueIsTrue;
           // Finds the first generic entry whose text contains the key, splits it on '=' and
           // parses the second part. For example, "SourceIsColumnVisible=false" sets
           // SourceIsColumnVisible to false. A missing entry passes null to TryParse, which fails,
           // so the column defaults to visible; the same happens when the second part is neither
           // true nor false.
           var isGenericVisibilityTypeFound = bool.TryParse(Settings.Default.EventLogViewModelVisibilityColumnGenerics
                                                                       .FirstOrDefault(f => f.Contains($"{itemProperty.Name}IsColumnVisible"))?.Split('=')[1],
                                                            out valueIsTrue);

           Settings.Default[$"{itemProperty.Name}IsColumnVisible"] = isGenericVisibilityTypeFound
              ? valueIsTrue
              : true;
        }
        Settings.Default.Save();

        // DataTable.Select with a MsgType filter expression counts the rows of each type. These
        // counts are snapshots taken here and are recomputed only by ResetLog.
        InfoMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'INFO'").Length;
        ErrorMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'ERROR'").Length;
        WarningMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'WARNING'").Length;
        SuccessMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'SUCCESS'").Length;


        // Reads the per-column settings, which the loop above has just rewritten for every
        // EventLogItem property name.
        IsSourceColumnVisible = Settings.Default.SourceIsColumnVisible;

        IsDetailsColumnVisible = Settings.Default.DetailsIsColumnVisible;

        IsUserColumnVisible = Settings.Default.UserIsColumnVisible;

        IsComputerColumnVisible = Settings.Default.ComputerIsColumnVisible;

        IsKeywordsColumnVisible = Settings.Default.KeywordsIsColumnVisible;

        _resetLogCommand = new RelayCommand(ResetLog);
        _saveLogToCsvCommand = new RelayCommand(SaveLogToCsv);
        _copyLogToClipboardCommand = new RelayCommand(CopyLogToClipboard);

        // The view is created last, and its filter runs on each Refresh called from the setters.
        _logItemsView = new CollectionView(_logItems) { Filter = FilterLogItem };
     }

     private bool FilterLogItem(object logItemObject)
     {
        // Item types other than the four listed fall back to the info toggle.
        var filterFrom = showInfoMessages;
        var logItem = (EventLogItem)logItemObject;
        switch (logItem.Type)
        {
           case "ERROR":
              filterFrom = showErrorMessages;
              break;
           case "WARNING":
              filterFrom = showWarningMessages;
              break;
           case "SUCCESS":
              filterFrom = showSuccessMessages;
              break;
              case "INFO":
                 filterFrom = showInfoMessages;
                 break;
        }

        // The text test looks for a case-insensitive substring of Source, Details and Keywords
        // joined together, and a null part joins as empty. With the filter "disk", an item whose
        // Source is "DiskWatch" passes, while a blank or whitespace filter lets every item
        // through. An item is shown only if it passes both the type test and the text test.
        var filterInput = (string)logItem.Source + (string)logItem.Details + (string)logItem.Keywords;
        var filterText = string.IsNullOrWhiteSpace(logItemFilterText) || filterInput.ToLower().Contains(logItemFilterText.ToLower());
        return filterFrom && filterText;
     }

     public SessionEventLog EventLoggingDS => _eventLoggingDS;


    public ICollectionView LogItemsView => _logItemsView;

    public string Title => _title;

     public bool IsSourceColumnVisible { get; private set; }

     public bool IsDetailsColumnVisible { get; private set; }

     public bool IsUserColumnVisible { get; private set; }

     public bool IsComputerColumnVisible { get; private set; }

     public bool IsKeywordsColumnVisible { get; private set; }

     public int InfoMessageCount { get; private set; }

     public int ErrorMessageCount { get; private set; }

     public int WarningMessageCount { get; private set; }

     public int SuccessMessageCount { get; private set; }

     public ICommand ResetLogCommand => _resetLogCommand;

     public ICommand SaveLogToCsvCommand => _saveLogToCsvCommand;

     public ICommand CopyLogToClipboardCommand => _copyLogToClipboardCommand;

     private void ResetLog()
     {
        // Clear followed by AcceptChanges leaves the table with no rows, so the counts below all
        // come out as zero.
        EventLoggingDS.EventLog.Clear();
        EventLoggingDS.EventLog.AcceptChanges();
        // Points the log back at the logger's LogWriter, even when a different log was passed to
        // the constructor.
        EventLoggingDS.Logger = Logger.LogWriter;
        InfoMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'INFO'").Length;
        ErrorMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'ERROR'").Length;
        WarningMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'WARNING'").Length;
        SuccessMessageCount = _eventLoggingDS.EventLog.Select("MsgType = 'SUCCESS'").Length;

        // Persists the current Is...ColumnVisible values to the settings.
        Settings.Default.SourceIsColumnVisible = IsSourceColumnVisible;
        Settings.Default.DetailsIsColumnVisible = IsDetailsColumnVisible;
        Settings.Default.UserIsColumnVisible = IsUserColumnVisible;
        Settings.Default.ComputerIsColumnVisible = IsComputerColumnVisible;
        Settings.Default.KeywordsIsColumnVisible = IsKeywordsColumnVisible; Settings.Default.Save();
        // The counts have no change notification of their own: an empty name tells the view to read them all again.
        OnPropertyChanged(string.Empty);
     }

     private void SaveLogToCsv()
     {
        var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
        // The suggested name is "Export-" followed by the local time as day, month, year, hour,
        // minute and second, joined by hyphens.
        saveFileDialog.FileName = "Export-" + DateTime.Now.ToString("dd-MM-yyyy-HH-mm-ss");
        var saveFileDialogResult = saveFileDialog.ShowDialog();
        if (saveFileDialogResult == System.Windows.Forms.DialogResult.OK)
        {
           try
           {
              var workbook = GenerateWorkbook();
              // Saved as an xlsx workbook (the format the SpreadsheetGear stand-in writes), whatever extension the chosen name has.
              workbook.SaveAs(saveFileDialog.FileName, FileFormat.OpenXMLWorkbook);
              var fileName = Path.GetFileName(saveFileDialog.FileName);
              // Rows are marked as exported only after SaveAs returns. If building or saving
              // throws, the catch shows the full exception and no row is marked.
              foreach (DataRow dataRow in _eventLoggingDS.EventLog.Rows)
              {
                 dataRow["Exported"] = 1;
              }

              // AcceptChanges commits the Exported edits, so the rows no longer stay in the
              // modified state.
              EventLoggingDS.EventLog.AcceptChanges();
              MessageBox.Show($"Log of session exported successfully.\r\nCheck '{ fileName }'.", App.Name + " - Export", MessageBoxButton.OK, MessageBoxImage.Information);
           }
           catch (Exception ex)
           {
              MessageBox.Show($"Export of session log failed. Check that the directory is writable and is not being used by another process.\r\nDetails: { ex.ToString() }", App.Name + " - Export", MessageBoxButton.OK, MessageBoxImage.Error);
           }
        }
     }

     private void CopyLogToClipboard()
     {
        try
        {
           // Marks rows in the same way as the workbook save. Any failure, including one from the
           // clipboard, shows a generic message without details.
           Clipboard.SetDataObject(GetAsTabDelimitedString());
           foreach (DataRow dataRow in _eventLoggingDS.EventLog.Rows)
           {
              dataRow["Exported"] = 1;
           }

           EventLoggingDS.EventLog.AcceptChanges();
        }
        catch (Exception)
        {
           MessageBox.Show("Copy of session log failed.", App.Name + " - Export", MessageBoxButton.OK, MessageBoxImage.Error);
        }
     }


     private IWorkbook GenerateWorkbook()
     {
        var workbook = Factory.GetWorkbook();
        var worksheet = workbook.Worksheets[0];
        worksheet.Name = "Session Log";

        var columnIndex = 0;
        // Header row 0 lists every column except Exported, in table order.
        foreach (var cellHeader in _eventLoggingDS.EventLog.Columns.Cast<DataColumn>().Where(n => n.ColumnName != "Exported"))
        {
           worksheet.Cells[ 0, columnIndex ].Value = cellHeader?.ColumnName;
           columnIndex++;
        }

        // Data rows start at sheet row 1, one per table row, and each row's values are written in
        // order. Convert.ToString turns null and DBNull into empty text.
        for (var index = 0; index < _eventLoggingDS.EventLog.Rows.Count; index++)
        {
           columnIndex = 0;
           var row = _eventLoggingDS.EventLog.Rows[index];
           foreach (var item in row.ItemArray)
           {
              worksheet.Cells[index + 1, columnIndex].Value = Convert.ToString(item);
              columnIndex++;
           }
        }

        return workbook;
     }

     private string GetAsTabDelimitedString()
     {
        var sb = new StringBuilder();
        // Only the first Count − 3 columns are copied, so with eight columns that is columns 0 to
        // 4. Fields are separated by tabs, and each line, header first, ends with a carriage
        // return alone.
        var columnCount = _eventLoggingDS.EventLog.Columns.Count - 3;
        var columns = _eventLoggingDS.EventLog.Columns.Cast<DataColumn>().ToArray();
        for (var i = 0; i < columnCount; i++)
        {
           sb.Append(i == columnCount - 1 ? $"{columns[i].ColumnName}\r" : $"{columns[i].ColumnName}\t");
        }

        foreach (DataRow row in _eventLoggingDS.EventLog.Rows)
        {
           for (var i = 0; i < columnCount; i++)
           {
              sb.Append(i == columnCount - 1 ? $"{row[i]}\r" : $"{row[i]}\t");
           }
        }

        return sb.ToString();
     }
  }
}
