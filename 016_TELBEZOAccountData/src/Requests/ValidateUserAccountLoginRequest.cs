/*
 * A plain carrier for an email, a password and a company-admin flag, with no validation.
 */
namespace TELBEZO.Account.Data.Requests
{
    public class ValidateUserAccountLoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public bool MustBeCompanyAdmin { get; set; }
    }
}
