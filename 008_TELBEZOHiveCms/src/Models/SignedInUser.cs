using System;
using System.IO;
using Newtonsoft.Json;
using TELBEZO.Accounts.Shared.HiveUser;
using TELBEZO.Hive.Cms.Shared.Constants;

namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// The profile of the user the start signed in, as the sign-in returned it.
    /// </summary>
    public class SignedInUser
    {
        public Guid AccountGuid { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string AuthToken { get; set; }
    }

    /// <summary>
    /// This machine's own data of the program: the last sign-in, kept as JSON in the user's data folder.
    /// </summary>
    public class LocalDataProvider
    {
        public static string LastSignInFilePath => Path.Combine(HiveCmsConstants.HiveCmsUserDataFolderPath, "LastSignIn.json");

        public void StoreLastSignInInfo(UserData userData)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LastSignInFilePath));
            File.WriteAllText(LastSignInFilePath, JsonConvert.SerializeObject(userData));
        }
    }
}
