/*
 * Turns on the label of the viewport types valid for a sheet's first viewport and gives a title
 * tag to each such type that has none, keeping each type's prior state in a ViewportFix. The list
 * FixViewportTypes returns is what the restore methods later need to put the show-label values
 * back and clear the tags the fix set. RestoreViewportTypes finds types by their stored ids; the
 * two sheet-based restores look the types up again from a sheet and match them by name and current
 * title text. RestoreViewportTypesOnSheet starts no transaction of its own, so it must run inside
 * one the caller holds.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using TELBEZO.Hive.Cms.Revit.Extensions;

namespace TELBEZO.Hive.Cms.Revit
{
    internal static class ViewSheetFix
    {
        /// <summary>
        /// Returns an empty list, without opening a transaction, when the element is not a sheet or
        /// the sheet has no viewports. Otherwise it records one ViewportFix per valid type and
        /// makes all changes in one transaction; any exception rolls that transaction back and is
        /// rethrown, so no partial change stays in the document.
        /// </summary>
        internal static List<ViewportFix> FixViewportTypes(
            Document document,
            Element element)
        {
            var viewportFixes = new List<ViewportFix>();
            var viewportIds = new List<ElementId>();

            if (element is ViewSheet viewSheet)
            {
                viewportIds = viewSheet.GetAllViewports().ToList();
            }

            if (viewportIds.Count <= 0)
                return viewportFixes;

            using (var transaction = new Transaction(document))
            {
                transaction.Start(element.Name + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(5542));

                try
                {
                    // Only the first viewport is read; the types valid for it are the set that is
                    // recorded and changed.
                    var viewport = document.GetElement(viewportIds.First());

                    // Looked up before the loop changes anything, so the tag chosen comes from the
                    // types' settings as they were.
                    var titleTagId = FindTitleTagId(document, viewport);

                    var validTypes = viewport.GetValidTypes();

                    foreach (var typeId in validTypes)
                    {
                        var viewportType = document.GetElement(typeId);

                        var showLabelParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrShowLabel);

                        var viewportFix = new ViewportFix();

                        viewportFix.Name = viewportType.Name;
                        viewportFix.TypeId = typeId;

                        if (showLabelParameter != null)
                        {
                            // The value is recorded before it is forced to 1, so a restore can
                            // turn the label off again; for example a type stored as 0 here is
                            // shown during the fix and set back to 0 later.
                            viewportFix.ShowLabel = showLabelParameter.AsInteger();

                            if (showLabelParameter.AsInteger() == 0)
                            {
                                //Set the label for the viewport as this label should be shown always
                                showLabelParameter.Set(1);
                            }
                        }

                        //Get the Viewport Title
                        var titleParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);

                        // The title text is kept as the lookup key for the sheet-based restores,
                        // which match on name and title together; a title tag set below replaces
                        // it with the new tag's text, which those restores then find.
                        var title = titleParameter.AsValueString();

                        viewportFix.Title = title;

                        // Only an ElementId title can hold a tag, and -1 means none. A type at -1
                        // gets the tag found above; if no type had a tag, that tag is -1 as well,
                        // so the title stays -1 but TitleChanged is still set.
                        if (titleParameter.StorageType == StorageType.ElementId)
                        {
                            if (titleParameter.AsElementId().ConvertedValue() == -1)
                            {
                                titleParameter.Set(titleTagId);
                                viewportFix.TitleChanged = true;
                                viewportFix.Title = titleParameter.AsValueString();
                            }
                        }

                        // Every valid type gets an entry, even one without a show-label parameter;
                        // its ShowLabel stays 0, and the restores skip it because they find no
                        // such parameter.
                        viewportFixes.Add(viewportFix);
                    }

                    transaction.Commit();
                }
                catch
                {
                    if (transaction != null && transaction.HasStarted())
                        transaction.RollBack();

                    throw;
                }
            }

            return viewportFixes;
        }

        /// <summary>
        /// Returns the first title tag among the element's valid types, in the order GetValidTypes
        /// gives them, skipping titles not stored as an ElementId and those at -1; returns an id of
        /// -1 when no type has a tag.
        /// </summary>
        private static ElementId FindTitleTagId(
            Document document,
            Element element)
        {
            var validTypes = element.GetValidTypes();

            var defaultId = new ElementId(-1);

            foreach (var typeId in validTypes)
            {
                var titleParameter = document.GetElement(typeId).GetParameter(ParameterTypeId.ViewportAttrLabelTag);

                var title = titleParameter.AsValueString();

                if (titleParameter.StorageType != StorageType.ElementId)
                    continue;

                var titleTagId = titleParameter.AsElementId();

                if (titleTagId.ConvertedValue() == -1)
                    continue;

                return titleTagId;
            }

            return defaultId;
        }

        /// <summary>
        /// Opens no transaction, so the caller must already have one running on the document. Does
        /// nothing when the id finds no element or the element is not a sheet. Types are taken
        /// again from the sheet's first viewport, and each is paired with the first fix whose name
        /// and title match its current ones.
        /// </summary>
        internal static void RestoreViewportTypesOnSheet(
            List<ViewportFix> viewportFixes,
            Document document,
            ElementId sheetId)
        {
            try
            {
                var element = document.GetElement(sheetId);

                if (element != null)
                {
                    if (element is ViewSheet viewSheet)
                    {
                        var viewportIds = viewSheet.GetAllViewports();
                        var validTypes = document.GetElement(viewportIds.First()).GetValidTypes();

                        foreach (var typeId in validTypes)
                        {
                            var viewportType = document.GetElement(typeId);
                            var titleParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);
                            var title = titleParameter.AsValueString();
                            // Types are matched by name and current title text; a type whose
                            // title was changed by the fix was recorded with the new tag's text.
                            var viewportFix = viewportFixes.Where(fix => fix.Name == viewportType.Name && fix.Title == title).FirstOrDefault();

                            if (viewportFix == null)
                                continue;

                            var showLabelParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrShowLabel);

                            if (showLabelParameter == null)
                                continue;

                            // The show-label value is restored whether or not the title was
                            // changed.
                            showLabelParameter.Set(viewportFix.ShowLabel);

                            if (!viewportFix.TitleChanged)
                                continue;

                            var labelTagParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);

                            if (labelTagParameter.StorageType != StorageType.ElementId || labelTagParameter.IsReadOnly)
                                continue;

                            // Clearing the tag back to -1 undoes the tag the fix assigned; types
                            // whose tag parameter is not an ElementId or is read-only keep it.
                            labelTagParameter.Set(new ElementId(-1));
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Finds each type directly by its stored TypeId, so neither a sheet nor title matching is
        /// needed. All resets happen in one transaction, which is rolled back and the exception
        /// rethrown on failure.
        /// </summary>
        internal static void RestoreViewportTypes(
            List<ViewportFix> viewportFixes,
            Document document,
            Element element)
        {
            using (var transaction = new Transaction(document))
            {
                transaction.Start(element.Name + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(5542));

                try
                {
                    foreach (var viewportFix in viewportFixes)
                    {
                        var viewportType = document.GetElement(viewportFix.TypeId);
                        var showLabelParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrShowLabel);

                        if (showLabelParameter == null)
                            continue;

                        showLabelParameter.Set(viewportFix.ShowLabel);

                        if (viewportFix.TitleChanged)
                        {
                            var labelTagParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);

                            if (labelTagParameter.StorageType != StorageType.ElementId || labelTagParameter.IsReadOnly)
                                continue;

                            labelTagParameter.Set(new ElementId(-1));
                        }
                    }

                    transaction.Commit();
                }

                catch
                {
                    if (transaction != null && transaction.HasStarted())
                        transaction.RollBack();

                    throw;
                }
            }
        }

        /// <summary>
        /// Same matching and resets as RestoreViewportTypesOnSheet, but inside its own transaction.
        /// Returns without one when the id finds no element; an element that is not a sheet gets an
        /// empty transaction that is committed with no changes.
        /// </summary>
        internal static void RestoreViewportTypesInTransaction(
            List<ViewportFix> viewportFixes,
            Document document,
            ElementId sheetId)
        {
            var element = document.GetElement(sheetId);

            if (element == null)
                return;

            using (var transaction = new Transaction(document))
            {
                transaction.Start(element.Name + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(5542));

                try
                {
                    if (element is ViewSheet)
                    {

                        var viewSheet = element as ViewSheet;

                        if (viewSheet != null)
                        {
                            var viewportIds = viewSheet.GetAllViewports();
                            // A sheet without viewports has no viewport types to restore.
                            var validTypes = viewportIds.Count == 0 ? new List<ElementId>() : document.GetElement(viewportIds.First()).GetValidTypes();

                            foreach (var typeId in validTypes)
                            {
                                var viewportType = document.GetElement(typeId);
                                var titleParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);
                                var title = titleParameter.AsValueString();
                                // When several fixes share a name and title, the first one
                                // recorded is applied.
                                var viewportFix = viewportFixes.Where(fix => fix.Name == viewportType.Name && fix.Title == title).FirstOrDefault();

                                if (viewportFix == null)
                                    continue;

                                var showLabelParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrShowLabel);

                                if (showLabelParameter == null)
                                    continue;

                                showLabelParameter.Set(viewportFix.ShowLabel);

                                if (!viewportFix.TitleChanged)
                                    continue;

                                var labelTagParameter = viewportType.GetParameter(ParameterTypeId.ViewportAttrLabelTag);

                                if (labelTagParameter.StorageType != StorageType.ElementId || labelTagParameter.IsReadOnly)
                                    continue;

                                labelTagParameter.Set(new ElementId(-1));
                            }
                        }
                    }

                    transaction.Commit();
                }
                catch
                {
                    if (transaction != null && transaction.HasStarted())
                        transaction.RollBack();

                    throw;
                }
            }
        }
    }
}
