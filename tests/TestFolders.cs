using System;
using System.IO;
using Xunit.Abstractions;
using Xunit.Sdk;

#if HIVE_CMS_TESTS
[assembly: Xunit.TestFramework("Program.Tests.TestFolders", "HiveCms.Tests")]
#else
[assembly: Xunit.TestFramework("Program.Tests.TestFolders", "Program.Tests")]
#endif

namespace Program.Tests
{
    /// <summary>
    /// Before any test runs, the test process's user folders (under Mono the application data folder is
    /// XDG_CONFIG_HOME, the local application data folder XDG_DATA_HOME) are set to a temporary folder of the run,
    /// so the settings, logs and sign-ins that the programs and add-ins keep there (the add-in hosts inherit them)
    /// stay out of the user's own folders.
    /// </summary>
    public sealed class TestFolders : XunitTestFramework
    {
        public TestFolders(IMessageSink messageSink)
            : base(messageSink)
        {
            string folder = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
        }
    }
}
