/*
 * Validates a content name entered in a dialog. The check command clears the error and rejects a
 * null or empty name. It then asks the CMS client whether the active user's organization already
 * has that name under the path held in Title. A free name sets Result to true, and a taken name
 * sets ErrorMessage and records the path and name as the existing item. A failure is reported
 * through AddMessage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Clients;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class EnterContentNameViewModel : ViewModelBase, IEnterContentNameViewModel
    {
        private readonly IHiveCmsClient _hiveCmsClient;
        private readonly IApplicationState _app;
        private string _title;
        private readonly ICommand _checkNameCommand;
        /// <summary>
        /// True only after a check finds the name free, and reset to false at the start of every
        /// check.
        /// </summary>
        private bool _result;
        private List<string> _fileItems;
        private string _contentName;
        private string _errorMessage;
        /// <summary>
        /// Filled only when a check finds the name already taken.
        /// </summary>
        private string _existingContentDetailsPath;
        private string _existingContentDetailsName;

        public EnterContentNameViewModel(IHiveCmsClient hiveCmsClient, IApplicationState app)
        {
            _hiveCmsClient = hiveCmsClient;
            _app = app;
            _checkNameCommand = new RelayCommand(CheckName);
        }

        public ICommand CheckNameCommand => _checkNameCommand;

        /// <summary>
        /// Besides naming the dialog, this is the content path sent with the lookup.
        /// </summary>
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public bool Result
        {
            get => _result;
            set => _result = value;
        }

        public List<string> FileItems
        {
            get => _fileItems;
            set => _fileItems = value;
        }

        public string ContentName
        {
            get => _contentName;
            set => _contentName = value;
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => _errorMessage = value;
        }

        public string ExistingItemPath
        {
            get => _existingContentDetailsPath;
            set => _existingContentDetailsPath = value;
        }

        public string ExistingItemName
        {
            get => _existingContentDetailsName;
            set => _existingContentDetailsName = value;
        }

        private async Task<bool> NameExists()
        {
            // Task.Run puts the client call on the thread pool and unwraps the returned task, so
            // awaiting it yields the server's boolean.
            var t = Task.Run(() => _hiveCmsClient.Contents.NameExistsAsync(_app.ActiveUser.Organization.Id, Title, ContentName));

            // The server looks the name up among the contents under the path Title of the
            // organization.
            var exists = await t;

            if (exists)
            {
                // The existing item is the one under that path with that name.
                ExistingItemPath = Title;
                ExistingItemName = ContentName;
            }

            return exists;
        }

        /// <summary>
        /// Being async void, the method returns to the command at its first await, so Result and
        /// ErrorMessage are final only once the lookup completes.
        /// </summary>
        private async void CheckName()
        {
            try
            {
                ErrorMessage = string.Empty;
                Result = false;
                if (ContentName == null)
                {
                    ErrorMessage = "CONTENT NAME required!";
                    return;
                }

                // A name made only of spaces passes both checks and is sent to the server.
                if (ContentName.Equals(string.Empty))
                {
                    ErrorMessage = "CONTENT NAME required!";
                    return;
                }

                // Any exception thrown by the lookup, including one from a missing active user or
                // organization, surfaces at this await and goes to the catch below.
                var p = NameExists();
                var exists = await p;

                // check if name already exists
                if (exists)
                {
                    ErrorMessage = "CONTENT NAME already exists";
                }
                else
                {
                    Result = true;
                }
            }
            catch (Exception e)
            {
                // Every exception is logged with its message and shown as the
                // alphanumeric-characters error, whatever its cause; Result stays false.
                AddMessage(e.Message);
                ErrorMessage = "CONTENT NAME can only contain alpha-numeric characters";
            }
        }
    }
}
