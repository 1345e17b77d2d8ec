// A user group of the company, as the TELBEZO Accounts service lists it (its id comes as "Id").
using System;
using Newtonsoft.Json;

namespace TELBEZO.Accounts.Shared.Models
{
    public class Group
    {
        [JsonProperty("Id")]
        public Guid GroupId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The group's preferences for saved searches, as comma-separated booleans (can share, can overwrite, can
        /// create new); none when the service keeps none.
        /// </summary>
        public string UserPreferences { get; set; }
    }
}
