// A user of the company, as the TELBEZO Accounts service lists it (its id comes as "Id").
using System;
using Newtonsoft.Json;

namespace TELBEZO.Accounts.Shared.Models
{
    public class User
    {
        [JsonProperty("Id")]
        public Guid UserUuid { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
