namespace TELBEZO.Account.Data.Models
{
    using TELBEZO.Account.Data.Attributes;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A filter container for user account searches
    /// </summary>
    public class UserAccountFilters
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the company id; must be greater than 0
        /// This value is required for the filters to process
        /// </summary>
        /// <value>
        /// Company Id
        /// </value>
        [RequiredId]
        public int CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the user email address to filter with; trim at least three (3) starting characters for like operator
        /// </summary>
        /// <value>
        /// User account email
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets user account Company Admin status to filter with
        /// </summary>
        /// <value>
        /// User account Company Admin status; null includes all types
        /// </value>
        public bool? IsCompanyAdmin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include soft deleted users
        /// </summary>
        /// <value>
        /// Include soft deleted status
        /// </value>
        public bool IncludeDeleted { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserAccountFilters"/> class
        /// </summary>
        /// <remarks>
        /// This constructor is only for serialization
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("This constructor is only for serialization")]
        public UserAccountFilters()
        {
        }

        /// <summary>
        /// No check is made on companyId here. A value of 0 or less is accepted and only rejected
        /// where the RequiredId rule on CompanyId is validated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAccountFilters(int companyId)
        {
            // Email, IsCompanyAdmin and IncludeDeleted keep their defaults: null, null and false.
            // So by default the search matches any email and any admin status, and excludes soft
            // deleted users.
            this.CompanyId = companyId;
        }
        #endregion
    }
}
