using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    /// The kind of annotation view an element is (none for model elements).
    /// </summary>
    public enum AnnotationType
    {
        None = 0,
        DraftingView = 1,
        Legend = 2,
        Schedule = 3,
        Sheet = 4
    }

    /// <summary>
    /// The ids of Revit views (e.g. the views to close).
    /// </summary>
    public class RevitProjectViewIds
    {
        public IEnumerable<int> ViewIds { get; set; } = Enumerable.Empty<int>();

        /// <summary>
        /// As a form: one "viewIds" field per id, the way Web API binds a list from a form.
        /// </summary>
        public FormUrlEncodedContent ToFormUrlEncodedContent()
        {
            return new FormUrlEncodedContent((ViewIds ?? Enumerable.Empty<int>())
                .Select(id => new KeyValuePair<string, string>("viewIds", id.ToString(CultureInfo.InvariantCulture))));
        }
    }
}
