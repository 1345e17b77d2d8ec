namespace TELBEZO.Account.Data.Models
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A filter container for user group searches
    /// </summary>
    public class UserGroupFilters
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the user group name to filter with; trim at least three (3) starting characters for like operator
        /// </summary>
        /// <value>
        /// User group name
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the company id
        /// </summary>
        /// <value>
        /// Company Id
        /// </value>
        public int CompanyId { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupFilters"/> class
        /// </summary>
        /// <remarks>
        /// This constructor is only for serialization
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("This constructor is only for serialization")]
        public UserGroupFilters()
        {
        }

        /// <summary>
        /// Unlike UserAccountFilters, CompanyId here has no RequiredId rule. A companyId of 0 is
        /// stored as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserGroupFilters(int companyId)
        {
            // Name stays null, which applies no name filter.
            this.CompanyId = companyId;
        }
        #endregion
    }
}
