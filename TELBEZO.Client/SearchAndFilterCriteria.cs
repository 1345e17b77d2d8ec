// What a paged search of the TELBEZO Accounts service asks for: the text to look for, the page (from 1) and its size.
namespace TELBEZO.Accounts.Shared.Models
{
    public class SearchAndFilterCriteria
    {
        public string Query { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }
    }
}
