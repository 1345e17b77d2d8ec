namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>A content search, also used for suggestions.</summary>
    public class SearchContentRequest
    {
        /// <summary>The text the content names are searched for.</summary>
        public string Name { get; set; }

        /// <summary>The libraries searched; none searches all the user's libraries.</summary>
        public System.Collections.Generic.List<System.Guid> LibraryIds { get; set; }

        // The filters of the search (the filter pane of HIVE CMS builds them); a filter left null, empty or
        // false does not narrow the search.

        /// <summary>The tags the contents carry.</summary>
        public System.Collections.Generic.List<System.Guid> TagIds { get; set; }

        /// <summary>Only contents without tags.</summary>
        public bool NotTagged { get; set; }

        /// <summary>The Revit categories and family hosts of the contents.</summary>
        public System.Collections.Generic.List<int> RevitCategoryIds { get; set; }

        public System.Collections.Generic.List<int> RevitFamilyHostIds { get; set; }

        /// <summary>The file extensions (their ids) of the contents' files.</summary>
        public System.Collections.Generic.List<int> FileExtensionIds { get; set; }

        /// <summary>The unit systems of the contents.</summary>
        public System.Collections.Generic.List<TELBEZO.Hive.Cms.Shared.Models.DisplayUnit> DisplayUnits { get; set; }

        /// <summary>The AutoCAD categories of the contents.</summary>
        public System.Collections.Generic.List<int> AcadCategoryIds { get; set; }

        /// <summary>Only Revit contents; only AutoCAD contents.</summary>
        public bool OnlyRevitContent { get; set; }

        public bool OnlyAcadContent { get; set; }

        /// <summary>The lowest average rating.</summary>
        public int? MinAvgRating { get; set; }

        /// <summary>When the contents were added and last updated (either end may be open).</summary>
        public System.DateTime? AddedStartDate { get; set; }

        public System.DateTime? AddedEndDate { get; set; }

        public System.DateTime? UpdatedStartDate { get; set; }

        public System.DateTime? UpdatedEndDate { get; set; }

        /// <summary>Who added and who last updated the contents.</summary>
        public string AddedBy { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>The order of the results.</summary>
        public TELBEZO.Hive.Cms.Shared.Models.SortContentBy SortBy { get; set; }

        public TELBEZO.Hive.Cms.Shared.Models.SortDirection SortDirection { get; set; }

        /// <summary>The page of the results asked for (from 1) and how many a page holds (the search screen
        /// pages its results); 0 asks for all.</summary>
        public int Page { get; set; }

        public int PageSize { get; set; }

        /// <summary>The version of the contents' files searched (the filter pane's file version picker): 1 the current,
        /// 2 the last checked-in; 0 either.</summary>
        public int FileVersion { get; set; }
    }
}
