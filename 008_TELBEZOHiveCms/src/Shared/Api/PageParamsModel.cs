namespace TELBEZO.CMS.Shared.Api
{
    /// <summary>
    /// Paging and sorting of a list request: the page (from 1), its size, and the sort string the
    /// server reads ("field;value", e.g. "organizationId;{id}").
    /// </summary>
    public class PageParamsModel
    {
        public int Page { get; set; } = 1;

        public int PageSize { get; set; } = 20;

        public string Sort { get; set; }
    }
}
