using System;
using System.IO;
using Newtonsoft.Json.Linq;
using TELBEZO.PAL.CommonSettings;

namespace Program.Tests.Pal
{
    /// <summary>
    /// A PAL setup for one test: the user's settings folder in a temp folder, and the settings service stand-in
    /// serving one organisation on 127.0.0.1. Dispose puts the settings folder back.
    /// </summary>
    internal sealed class PalSetup : IDisposable
    {
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pal-" + Guid.NewGuid().ToString("N"));
        public readonly Guid OrganizationId = Guid.NewGuid();
        public const string Key = "function-key-1";
        public readonly PalService.Server Server;
        public readonly string Url;

        public PalSetup()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Url = "http://127.0.0.1:" + Account.TestServer.FreePort() + "/";
            string data = Path.Combine(Folder, "organizations.json");
            File.WriteAllText(data, new JObject(new JProperty("organizations", new JArray(new JObject(
                new JProperty("id", OrganizationId), new JProperty("name", "Test Org"), new JProperty("functionKey", Key),
                new JProperty("settings", new JArray(new JObject(new JProperty("OrganizationId", OrganizationId), new JProperty("DaysToKeepFiles", 21)))),
                new JProperty("projects", new JArray(new JObject(new JProperty("ProjectName", "School"), new JProperty("ProjectPath", "/projects/school"))))))))
                .ToString());
            Server = new PalService.Server(data, Url);
            Server.Start();
        }

        /// <summary>
        /// Saves the settings of a cloud organisation whose server is the stand-in (under a path that names the cloud domain).
        /// </summary>
        public ServiceSettings SaveSettings(Action<ServiceSettings> change = null)
        {
            var settings = new ServiceSettings
            {
                DatabaseServer = Url + "hivecloud.example",
                Id = OrganizationId,
                ServerFunctionKey = Key,
                LogDirectory = Path.Combine(Folder, "logs"),
                QueueDirectory = Path.Combine(Folder, "queue"),
            };
            Directory.CreateDirectory(settings.QueueDirectory);
            Directory.CreateDirectory(settings.LogDirectory);
            change?.Invoke(settings);
            settings.Save();
            return settings;
        }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
        }
    }
}
