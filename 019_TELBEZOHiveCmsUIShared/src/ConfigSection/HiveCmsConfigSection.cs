using System.Configuration;

namespace TELBEZO.Hive.Cms.UI.Shared.ConfigSection
{
    /// <summary>
    /// The &lt;hiveCms&gt; section of the program's .config file: where the CMS server is and which environment it is.
    /// <code>&lt;section name="hiveCms" type="TELBEZO.Hive.Cms.UI.Shared.ConfigSection.HiveCmsConfigSection, TELBEZO.Hive.Cms.UI.Shared" /&gt;
    /// &lt;hiveCms serverUrl="https://..." environment="Production" /&gt;</code>
    /// </summary>
    public class HiveCmsConfigSection : ConfigurationSection
    {
        public const string SectionName = "hiveCms";

        [ConfigurationProperty("serverUrl", IsRequired = false, DefaultValue = "")]
        public string ServerUrl
        {
            get => (string)this["serverUrl"];
            set => this["serverUrl"] = value;
        }

        [ConfigurationProperty("environment", IsRequired = false, DefaultValue = "Production")]
        public string Environment
        {
            get => (string)this["environment"];
            set => this["environment"] = value;
        }

        /// <summary>
        /// Minutes a search may take before it is given up.
        /// </summary>
        [ConfigurationProperty("searchTimeoutInMinutes", IsRequired = false, DefaultValue = 2)]
        public int SearchTimeoutInMinutes
        {
            get => (int)this["searchTimeoutInMinutes"];
            set => this["searchTimeoutInMinutes"] = value;
        }

        /// <summary>
        /// The section of the running program's .config file, or the defaults when it has none.
        /// </summary>
        public static HiveCmsConfigSection Current
            => System.Configuration.ConfigurationManager.GetSection(SectionName) as HiveCmsConfigSection ?? new HiveCmsConfigSection();
    }
}
