using System;

namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// A class representing a record of a user logging into an application
        /// </summary>
        public class SessionInfo
        {
                /// <summary>
                /// Gets or sets the identifier.
                /// </summary>
                public Guid Id { get; set; }

                /// <summary>
                /// Gets or sets the product version
                /// </summary>
                public ProductVersion ProductVersion { get; set; }

                /// <summary>
                /// Gets or sets the name of the company.
                /// </summary>
                public string CompanyName { get; set; }

                /// <summary>
                /// Gets or sets the email of the user.
                /// </summary>
                public string UserEmail { get; set; }

                /// <summary>
                /// Gets or sets the date the record started.
                /// </summary>
                public DateTime StartDate { get; set; }

                /// <summary>
                /// Gets or sets the date the record ended.
                /// </summary>
                /// <value>The end date.</value>
                public DateTime? EndDate { get; set; }

                /// <summary>
                /// Gets or sets the total duration of the session in seconds.
                /// </summary>
                public int? TotalDurationInSec { get; set; }
        }
}
