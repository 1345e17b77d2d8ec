namespace TELBEZO.Account.Data.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains minimum information about a user
    /// </summary>
    /// <remarks>
    /// This is the aggregate root for the user business context
    /// </remarks>
    public class UserAccountInfo
    {
        #region Public Properties (3)
        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        /// <value>
        /// User id
        /// </value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the unique global identifier of this user
        /// </summary>
        /// <value>
        /// Unique global identifier of this user
        /// </value>
        public Guid GUID { get; set; }

        /// <summary>
        /// Gets or sets the user's email address
        /// </summary>
        /// <value>
        /// User email address
        /// </value>
        [EmailAddress(ErrorMessage = "Invalid email address")]
        [StringLength(255, ErrorMessage = "The email address must be less than 255 characters long")]
        public string Email { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserAccountInfo"/> class
        /// </summary>
        /// <remarks>
        /// This constructor is only for serialization
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("This constructor is only for serialization")]
        public UserAccountInfo()
        {
        }

        /// <summary>
        /// Id is not validated, so 0 or a negative id is accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAccountInfo(int id, string email)
        {
            // Empty or whitespace-only emails are rejected too, yet reported as
            // ArgumentNullException rather than ArgumentException.
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new ArgumentNullException("email");
            }

            this.Id = id;
            this.Email = email.ToLowerInvariant().Trim();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This returns the normalised email, or null when the parameterless constructor was used
        /// and Email was never set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return this.Email;
        }
        #endregion
    }
}
