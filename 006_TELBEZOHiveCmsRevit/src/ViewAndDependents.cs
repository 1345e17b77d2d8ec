/*
 * Holds a parent view together with one dependent view, a set of dependent element ids and a list
 * of viewports.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Revit
{
    internal class ViewAndDependents
    {
        internal View ParentView;
        internal HashSet<ElementId> DependentElementIds;
        internal View DependentView;
        internal List<Viewport> Viewports;
    }
}
