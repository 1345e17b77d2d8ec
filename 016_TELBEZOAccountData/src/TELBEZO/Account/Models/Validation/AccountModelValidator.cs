/*
 * Validates any object against its DataAnnotations attributes and turns every failure into one
 * ValidationException. Its message lists each error on its own line.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace TELBEZO.Account.Models.Validation
{
    public static class AccountModelValidator
    {
        private static string ConvertErrorsFromListToString(IEnumerable<ValidationResult> errors)
        {
            var errorMsg = new StringBuilder();
            if (errors != null)
            {
                foreach (var error in errors)
                {
                    errorMsg.AppendLine(error.ErrorMessage);
                }
            }
            return errorMsg.ToString();
        }

        public static void Validate(object model)
        {
            ValidationContext context = new ValidationContext(model);
            List<ValidationResult> errors = new List<ValidationResult>();

            // Passing true runs every property attribute, such as StringLength and EmailAddress,
            // rather than only Required. Nested objects like ClientInfo are not validated
            // recursively.
            if (!Validator.TryValidateObject(model, context, errors, true))
            {
                throw new ValidationException(ConvertErrorsFromListToString(errors));
            }
        }
    }
}
