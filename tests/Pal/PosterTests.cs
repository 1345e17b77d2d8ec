/*
 * Runs the poster's Main inside the test process with the console captured, then checks its exit
 * code, its printed output and the requests PalSetup's server received. Since it swaps the
 * process-wide Console writers and uses the shared setup, the class sits in the process
 * environment collection.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests.Pal
{
    [Collection("Process environment")]
    public class PosterTests
    {
        /// <summary>
        /// Console.Out and Console.Error belong to the whole process, so the old writers are put
        /// back in finally even when Main throws. The out values are assigned there too, and since
        /// finally runs before the method returns, both are always set.
        /// </summary>
        private static int RunPoster(string[] args, out string output, out string error)
        {
            var oldOut = Console.Out;
            var oldError = Console.Error;
            var outWriter = new StringWriter();
            var errorWriter = new StringWriter();
            Console.SetOut(outWriter);
            Console.SetError(errorWriter);
            try
            {
                return TELBEZO.PAL.Poster.Program.Main(args);
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
                output = outWriter.ToString();
                error = errorWriter.ToString();
            }
        }

        [Fact]
        public void The_poster_fetches_the_organisation_settings_and_project_paths()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings();

                int exit = RunPoster(new[] { "TELBEZO.PAL.Poster.exe", "--org", pal.OrganizationId.ToString(), pal.Folder, "--startNow" }, out string output, out _);

                Assert.Equal(0, exit);
                Assert.Contains("\"DaysToKeepFiles\":21", output);
                Assert.Contains("School = /projects/school", output);
                // Exactly two requests are made, settings first and then projects, both keyed by
                // the organisation id given in the arguments.
                Assert.Equal(new[] { "GET /hivecloud.example/GetOrgSettingsByOrgIdAsync?orgGuid=" + pal.OrganizationId, "GET /hivecloud.example/GetOrgProjectsByOrgIdAsync?orgGuid=" + pal.OrganizationId }, pal.Server.Requests);
            }
        }

        [Fact]
        public void The_poster_stops_on_a_wrong_key_or_an_unknown_organisation_and_has_nothing_to_fetch_locally()
        {
            using (var pal = new PalSetup())
            {
                pal.SaveSettings(s => s.ServerFunctionKey = "wrong");
                // A wrong server key makes reading the list fail, so the run exits with 1 and
                // writes the message to standard error.
                Assert.Equal(1, RunPoster(new[] { "--org", pal.OrganizationId.ToString(), "--compile" }, out _, out string error));
                Assert.Contains("JSON GET Reader for List Failed.", error);

                pal.SaveSettings();
                Assert.Equal(1, RunPoster(new[] { "--org", Guid.NewGuid().ToString(), "--compile" }, out _, out _));

                // Local mode, with its port and keys, reports local posting and leaves the
                // server's request count at 2.
                Assert.Equal(0, RunPoster(new[] { "--lz78", "--port", "http://localhost:7080/", "--keys", "OnePosterKey", "--compile" }, out string output, out _));
                Assert.Contains("Local posting", output);
                Assert.Equal(2, pal.Server.Requests.Count);
            }
        }
    }
}
