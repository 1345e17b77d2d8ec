/*
 * Holds the title and message of an error shown to the user, and logs the message as soon as the
 * view model is created. The report command builds a text block from the executing assembly's
 * version, the active user's display name and email, and the error message.
 */
namespace TELBEZO.Hive.Cms.ViewModels
{
    using System;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using Accounts.Shared.Models;
    using Util.LoggingTools;

    public class ErrorViewModel : NotifyPropertyChanged
    {
        #region Member Variables
        private string _title;
        private string _errorMessage;
        private Action _closeAction;
        private readonly IApplicationState _app;
        private readonly ICommand _reportErrorCommand;
        #endregion

        #region Properties
        public Action CloseAction { get { return this._closeAction;  } set { this._closeAction = value; } }
        public IApplicationState App { get { return this._app;    } }
        /// <summary>
        /// The Title and ErrorMessage setters raise no change notification, so values set after the
        /// view binds are not shown.
        /// </summary>
        public string Title        { get { return this._title;         } set { this._title = value; } }
        public string ErrorMessage { get { return this._errorMessage;  } set { this._errorMessage = value; } }
        public ICommand ReportErrorCommand { get { return this._reportErrorCommand; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Title is "HIVE CMS" when the caller omits it.
        /// </summary>
        public ErrorViewModel(IApplicationState app, string errorMessage, string title = "HIVE CMS")
        {
            this._app = app;

            this.Title = title;
            this.ErrorMessage = errorMessage;
            this._reportErrorCommand = new RelayCommand(() => this.ReportError());

            Log.Information("Error Message {0}", errorMessage);
        }
        #endregion

        #region Helper Methods
        private void ReportError()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Application Version: ");
            sb.AppendLine(Assembly.GetExecutingAssembly().GetName().Version.ToString());

            sb.Append("User: ");
            // ActiveUser is read without a null check, so an active user must exist when the
            // command runs.
            sb.AppendLine(this.App.ActiveUser.DisplayName);
            sb.Append("Email: ");
            sb.AppendLine(this.App.ActiveUser.Email);

            sb.AppendLine("Error Message: ");
            // The message is appended without a trailing line break, so it ends the text.
            sb.Append(this.ErrorMessage);

            try
            {
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Security exception when trying to report an error.");
            }
        }
        #endregion
    }
}
