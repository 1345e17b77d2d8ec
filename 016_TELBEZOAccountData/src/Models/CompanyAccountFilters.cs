namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// A class representing filters to be applied when getting company accounts
        /// </summary>
        public class CompanyAccountFilters
        {
        }
}
