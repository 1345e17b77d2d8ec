namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// A class representing a user group member
        /// </summary>
        public class UserGroupMember
        {
                /// <summary>
                /// Gets or sets the user-group identifier.
                /// </summary>
                /// <value>The user-group identifier.</value>
                public int UserGroupID { get; set; }

                /// <summary>
                /// Gets or sets the identifier.
                /// </summary>
                /// <value>The identifier.</value>
                public int UserID { get; set; }

        }
}
