/*
 * Groups a source view and the ids of its dependents with a new view and that view's viewports.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace TELBEZO.Hive.Cms.Revit
{
    class ViewAndDependents
    {
        internal View SourceView;
        internal HashSet<ElementId> SourceDependentIds;

        internal View NewView;
        internal List<Viewport> Viewports;
    }
}
