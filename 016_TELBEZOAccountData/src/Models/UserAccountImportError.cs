namespace TELBEZO.Account.Data.Models
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A user account data error
    /// </summary>
    public class UserAccountImportError
    {
        #region Public Properties (2)
        /// <summary>
        /// Gets or sets an email address
        /// </summary>
        /// <value>
        /// A string of an email address
        /// </value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the exception message
        /// </summary>
        /// <value>
        /// The exception message
        /// </value>
        public string Message { get; set; }
        #endregion

        #region Constructors (2)
        /// <summary>
        /// Initializes a new instance of the <see cref="UserAccountImportError"/> class
        /// </summary>
        /// <remarks>
        /// This constructor is only for serialization
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("This constructor is only for serialization")]
        public UserAccountImportError()
        {
        }

        /// <summary>
        /// Both values are required for a reported import error. Empty strings are still accepted;
        /// only null is rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAccountImportError(string email, string message)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // The email is stored exactly as given, without the lowercasing and trimming
            // UserAccountInfo applies. So it may differ in case or spacing from the stored user
            // email.
            this.Email = email;
            this.Message = message;
        }
        #endregion
    }
}
