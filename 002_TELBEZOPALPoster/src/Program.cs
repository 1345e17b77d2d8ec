namespace TELBEZO.PAL.Poster
{
    using System;
    using System.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// TELBEZO.PAL.Poster --org &lt;organisation id&gt; "&lt;log folder&gt;" (--startNow | --compile): checks that no poster of
    /// this user runs yet, then fetches the organisation's log settings and project paths from the settings service.
    /// Local posting (--lz78 --port &lt;url&gt; --keys &lt;name&gt;) has no organisation settings to fetch.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int org = Array.IndexOf(args, "--org");
            Guid orgId = org >= 0 && org + 1 < args.Length && Guid.TryParse(args[org + 1], out Guid id) ? id : Guid.Empty;

            try
            {
                if (Common.IsPosterAlreadyRunningByMe())
                {
                    Console.WriteLine("The poster is already running for this user.");
                    return 0;
                }
            }
            catch (Exception e)
            {
                // The owner of a poster process could not be read (Mono has no WMI); the poster goes on.
                Console.Error.WriteLine(e.Message);
            }

            if (orgId == Guid.Empty)
            {
                Console.WriteLine("Local posting: there are no organisation settings to fetch.");
                return 0;
            }

            try
            {
                string key = Common.GetAccountsAuthorizationKey();
                var settings = FetchData.FetchOrgSettingsAsync(orgId, key).Result;
                var projects = FetchData.FetchProjectPathsAsync(orgId, key).Result;
                Console.WriteLine("Log settings: " + JsonConvert.SerializeObject(settings));
                Console.WriteLine("Project paths: " + string.Join("; ", (projects ?? Enumerable.Empty<Shared.Projects.QryProjectPathObj>()).Select(p => p.ProjectName + " = " + p.ProjectPath)));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.GetBaseException().Message);
                return 1;
            }
        }
    }
}
