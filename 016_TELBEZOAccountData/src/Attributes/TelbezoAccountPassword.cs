/*
 * Checks a password value: it must be a string that is not empty or whitespace-only, with a length
 * from 6 to 100 characters inclusive, and each failure gives its own message.
 */
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Attributes
{
    public class TelbezoAccountPassword : ValidationAttribute
    {

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A non-string value becomes null here, so it is reported as a missing password rather
            // than as a wrong type.
            var password = value as string;
            if (string.IsNullOrWhiteSpace(password))
            {
                return new ValidationResult("You must enter a user password");
            }
            if (password.Length < 6)
            {
                return new ValidationResult("The user password must contain at least 6 characters");
            }
            if (password.Length > 100)
            {
                return new ValidationResult("The user password cannot be more than 100 characters long");
            }
            return ValidationResult.Success; ;
        }
    }
}
