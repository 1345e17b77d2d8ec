/*
 * Logs exceptions and shows message dialogs owned by the application's main window.
 * Handle(Exception) logs first, then picks the text by exception type: a FormatException gets a
 * file-format message and anything else a generic one. Handle(string) only shows the given
 * message, and Log only logs.
 */
using System;
using System.Windows;
using TELBEZO.Hive.Cms.Shared.Interfaces;

namespace TELBEZO.Hive.Cms
{
    public class ExceptionHandler : IExceptionHandler
    {
        private readonly ILogger _logger;
        private readonly IDialogPresenter _dialogPresenter;

		public ExceptionHandler(ILogger logger, IDialogPresenter dialogPresenter)
		{
			_logger = logger;
			_dialogPresenter = dialogPresenter;
        }


        #region IExceptionHandler members

		public void Handle(Exception ex, string when = null, string title = "HIVE CMS")
		{
			_logger.LogException(ex, when);

			// Type patterns are tried in order, so any exception deriving from FormatException
			// also takes the file-format message.
			switch (ex)
			{
				case FormatException fe:
					_dialogPresenter.ShowDialog(Application.Current.MainWindow, "Unexpected file format. Please make sure to export the correct file type", title);
					break;
            
				default:
					_dialogPresenter.ShowDialog(Application.Current.MainWindow, "An unexpected error occured. Please contact your system administrator or TELBEZO Support.", title);
					break;
			}
		}

		public void Handle(string message, string title = "HIVE CMS") => _dialogPresenter.ShowDialog(Application.Current.MainWindow, message, title);

		/// <summary>
		/// Only logs; no dialog is shown.
		/// </summary>
		public void Log(Exception ex, string when = null) => _logger.LogException(ex, when);

        #endregion
    }
}
