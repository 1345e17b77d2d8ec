/*
 * Holds the data to activate a user account, with data annotations that a DataAnnotations
 * validator checks on the name and password fields.
 */
using TELBEZO.Account.Data.Attributes;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Requests
{
    public class ActivateUserAccountRequest
    {
        /// <summary>
        /// No validation attribute applies here, so any value, including 0, passes validation.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// StringLength(50) accepts up to and including 50 characters, and an empty string passes
        /// it, so Required is what rejects a missing or empty value.
        /// </summary>
        [StringLength(50, ErrorMessage = "The first name must be less than 50 characters long")]
        [Required(ErrorMessage = "First name is required")]
        [Display(Name = "First Name")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Last name is required")]
        [StringLength(50, ErrorMessage = "The last name must be less than 50 characters long")]
        [Display(Name = "Last Name")]
        public string LastName { get; set; }

        /// <summary>
        /// StringLength allows 6 to 100 characters, though its message mentions only the minimum;
        /// TelbezoAccountPassword adds its own rule.
        /// </summary>
        [DataType(DataType.Password)]
        [TelbezoAccountPassword]
        [Required(ErrorMessage = "The password is required")]
        [StringLength(100, ErrorMessage = "The password must be at least 6 characters long.", MinimumLength = 6)]
        [Display(Name = "Password")]
        public string Password { get; set; }
    }
}
