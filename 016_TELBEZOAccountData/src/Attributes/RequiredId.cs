/*
 * Replaces the required check with a non-negative integer test: any int of zero or more passes, a
 * negative int fails, and null or any other non-int value fails with the integer message.
 */
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Attributes
{
    public class RequiredId : RequiredAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value is int)
            {
                if ((int)value < 0)
                {
                    return new ValidationResult("The value must be greater or equal to zero");
                }
                return ValidationResult.Success;
            }
            else
            {
                return new ValidationResult("The value must be an integer");
            }
        }
    }
}
