/*
 * Carries login credentials and client details. Attributes cover only the email and password,
 * while the constructor also demands ClientInfo.
 */
using TELBEZO.Account.Data.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Requests
{
    public class LoginRequest
    {
        /// <summary>
        /// EmailAddressAttribute treats null as valid, so Required is what makes a missing email
        /// fail validation.
        /// </summary>
        [Display(Name = "Email address")]
        [EmailAddress(ErrorMessage = "Invalid email address")]
        [Required(ErrorMessage = "The email address is required")]
        public string Email { get; set; }

        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        [Required(ErrorMessage = "The password is required")]
        public string Password { get; set; }

        /// <summary>
        /// With no Required attribute, a null ClientInfo passes attribute validation and is caught
        /// only by the constructor.
        /// </summary>
        [Display(Name = "Client Information")]
        public ClientInfo ClientInfo { get; set; }

        /// <summary>
        /// This constructor is only for serialization
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public LoginRequest() { }

        /// <summary>
        /// The constructor checks presence but not email format, so a badly formed email is caught
        /// only by attribute validation.
        /// </summary>
        public LoginRequest(string email, string password, ClientInfo clientInfo)
        {
            if (string.IsNullOrWhiteSpace(email)) { throw new ArgumentNullException(nameof(email)); }
            if (string.IsNullOrWhiteSpace(password)) { throw new ArgumentNullException(nameof(password)); }
            if (clientInfo == null) { throw new ArgumentNullException(nameof(clientInfo)); }

            this.Email = email;
            this.Password = password;
            this.ClientInfo = clientInfo;
        }
    }
}
