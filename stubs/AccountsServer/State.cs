// The state of the accounts web API stand-in: the accounts that may sign in to the synchronizer (e-mail, password,
// company administrator or not), the product's release (latest and lowest accepted version, the installer) and the
// users and groups that the bulk imports keep. It is kept in memory and in a JSON file of this shape:
//
// {
//   "Accounts": [ { "Id": "<guid>", "Email": "admin@example.com", "Password": "...", "IsCompanyAdmin": true } ],
//   "Product": { "LatestVersion": "20.0.1", "MinVersionRequired": "20.0.1", "FileName": "setup.exe",
//                "DownloadFile": "<path of the installer, absolute or from the state file's folder>" },
//   "Groups": [ { "Id", "Name", "Description", "ADSystemID", "ADLinked", "UpdatedByUserId", "UpdatedDate" } ],
//   "Users": [ { "Id", "Email", "FirstName", "LastName", "Description", "Title", "Mobile", "Enabled",
//                "Groups": [ "<group name>" ], "ADSystemID", "ADLinked", "UpdatedByUserId", "UpdatedDate" } ],
//   "Imports": [ { "Date", "UserId", "Users", "Groups", "UserErrors": [ { "Email", "Message" } ],
//                  "GroupErrors": [ { "Name", "Message" } ] } ]
// }
//
// The passwords of this stand-in's accounts are kept as written (the file is a test fixture).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TELBEZO.Account.Data.Models;

namespace AccountsServer
{
    public class State
    {
        public List<Account> Accounts { get; set; } = new List<Account>();

        public Release Product { get; set; } = new Release();

        public List<KeptGroup> Groups { get; set; } = new List<KeptGroup>();

        public List<KeptUser> Users { get; set; } = new List<KeptUser>();

        public List<ImportRecord> Imports { get; set; } = new List<ImportRecord>();

        /// <summary>
        /// The state of the file, or an empty state when there is no file yet. Accounts without an id get one.
        /// </summary>
        public static State Load(string file)
        {
            var state = File.Exists(file) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(file)) ?? new State() : new State();
            foreach (var account in state.Accounts)
            {
                if (account.Id == Guid.Empty)
                {
                    account.Id = Guid.NewGuid();
                }
            }

            return state;
        }

        /// <summary>
        /// Writes the state to the file (through a temporary file beside it, so a reader never sees half of it).
        /// </summary>
        public void Save(string file)
        {
            string temporary = file + ".tmp";
            File.WriteAllText(temporary, JsonConvert.SerializeObject(this, Formatting.Indented));
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            File.Move(temporary, file);
        }
    }

    public class Account
    {
        public Guid Id { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public bool IsCompanyAdmin { get; set; }
    }

    public class Release
    {
        public string LatestVersion { get; set; } = "1.0.0";

        public string MinVersionRequired { get; set; }

        public string FileName { get; set; }

        public string DownloadFile { get; set; }
    }

    public class KeptGroup
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ADSystemID { get; set; }

        public bool ADLinked { get; set; }

        public Guid UpdatedByUserId { get; set; }

        public DateTime UpdatedDate { get; set; }
    }

    public class KeptUser
    {
        public Guid Id { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }

        public string Mobile { get; set; }

        public bool Enabled { get; set; }

        public List<string> Groups { get; set; } = new List<string>();

        public string ADSystemID { get; set; }

        public bool ADLinked { get; set; }

        public Guid UpdatedByUserId { get; set; }

        public DateTime UpdatedDate { get; set; }
    }

    public class ImportRecord
    {
        public DateTime Date { get; set; }

        public Guid UserId { get; set; }

        /// <summary>
        /// The number of users and of groups added or updated.
        /// </summary>
        public int Users { get; set; }

        public int Groups { get; set; }

        public List<UserAccountImportError> UserErrors { get; set; } = new List<UserAccountImportError>();

        public List<UserGroupImportError> GroupErrors { get; set; } = new List<UserGroupImportError>();
    }
}
