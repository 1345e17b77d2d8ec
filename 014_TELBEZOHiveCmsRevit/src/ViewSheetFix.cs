/*
 * Makes every viewport type that a sheet's viewports can use show a title, records what it
 * changed, and later writes the recorded values back. SaveInProjectViewportTypes uses
 * GetDefaultType to pick a fallback title before changing anything. It then switches titles on and
 * fills in missing titles inside its own transaction, returning one ViewportFix per type. The
 * three RestoreInProjectViewportTypes variants take that list back, restore each show value and
 * clear filled-in titles. They differ in whether they open their own transaction and in whether
 * they find types by saved id or by name and title text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using TELBEZO.Hive.Cms.Revit.Extensions;

namespace TELBEZO.Hive.Cms.Revit
{
    static class ViewSheetFix
    {
        /// <summary>
        /// Returns an empty list, with no transaction started, when element is not a ViewSheet or
        /// the sheet has no viewports. Otherwise every valid type of the first viewport is changed
        /// in one transaction that is committed once. Any failure rolls all of it back and
        /// rethrows, so the caller gets either every type saved and changed or none.
        /// </summary>
        internal static List<ViewportFix> SaveInProjectViewportTypes(Document doc, Element element)
        {
            Transaction tran = null;
            List<ViewportFix> vpRetains = new List<ViewportFix>();

            // Starts empty rather than null, so a non-sheet element falls through to returning the
            // empty list.
            List<ElementId> viewports = new List<ElementId>();
            #region Get Viewports On Sheet
            //view is a ViewSheet
            if (element is ViewSheet)
            {
                ViewSheet s = element as ViewSheet;
                if (s != null)
                {
                    //get viewports
                    viewports = s.GetAllViewports().ToList();
                }
            }
            #endregion Get Viewports On Sheet

            if (viewports != null && viewports.Count > 0)
            {
                tran = new Transaction(doc);
                tran.Start(element.Name + " Load Transaction");
                try
                {
                    #region Get Default Viewport Type

                    // Only the first viewport is used: its valid types stand for the set of types
                    // to save. The fallback title is taken before the loop changes any type.
                    Element viewport = doc.GetElement(viewports.First());
                    ElementId defaultVPT = GetDefaultType(doc, viewport);

                    #endregion Get Default Viewport Type

                    #region Save Viewport's VeiwType IDs

                    //get the viewport types
                    ICollection<ElementId> vpTypeIds = viewport.GetValidTypes();

                    foreach (var id in vpTypeIds)
                    {
                        Element vpType = doc.GetElement(id);
                        Parameter titleParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL);
                        ViewportFix v = new ViewportFix();
                        v.EstablishPropertiesStandardVersion(vpType.Name);
                        v.EstablishPropertiesId(id);
                        if (titleParam != null)
                        {
                            // The show value is stored before it is forced to 1, so restore writes
                            // back the original; a type saved with 0 is shown until restore hides
                            // it again.
                            v.TypeParameter_Show(titleParam.AsInteger());
                            if (titleParam.AsInteger() == 0)  //title is hidden
                            {
                                titleParam.Set(1);  //always show
                            }
                        }
                        Parameter vtypeIdParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                        string titleParamValue = vtypeIdParam.AsValueString();
                        // The title text is stored as it was before any change, because the
                        // name-and-title lookup in restore matches against it; a title filled in
                        // below is stored instead, as restore then finds that text on the type.
                        v.EstablishPropertiesLOVALT(titleParamValue);
                        // AsElementId is read only when the label tag stores an ElementId. If no
                        // type had a title, defaultVPT is itself an id of -1, so the type is set
                        // to -1 again yet still flagged as altered.
                        if (vtypeIdParam.StorageType == StorageType.ElementId && vtypeIdParam.AsElementId().ConvertedValue() == -1)  //no title
                        {
                            vtypeIdParam.Set(defaultVPT);  //use the default title
                            v.VTYPE_ALTERED(true);
                            v.EstablishPropertiesLOVALT(vtypeIdParam.AsValueString());
                        }

                        vpRetains.Add(v);
                    }
                    // Commit happens only after every type is processed; the catch undoes all
                    // changes made so far if any one type fails.
                    tran.Commit();
                    #endregion Save Viewport's VeiwType IDs
                }
                catch (Exception)
                {
                    if (tran != null && tran.HasStarted())
                    {
                        tran.RollBack();
                    }
                    throw;
                }
            }
            return vpRetains;

        }
        /// <summary>
        /// Scans the valid types in order and returns the label tag id of the first one whose
        /// ConvertedValue() is not -1, skipping tags that do not store an ElementId. When none
        /// qualifies, it returns an id of -1.
        /// </summary>
        private static ElementId GetDefaultType(Document doc, Element viewport)
        {
            ICollection<ElementId> typeIds = viewport.GetValidTypes();
            ElementId id = new ElementId(-1);  //default of the defaults

            foreach (var typeId in typeIds)
            {
                //get a type
                Element defaultType = doc.GetElement(typeId);

                //what title does it have?
                Parameter titleParam = defaultType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                string title = titleParam.AsValueString();
                if (titleParam.StorageType == StorageType.ElementId)
                {
                    ElementId viewID = titleParam.AsElementId();
                    if (viewID.ConvertedValue() != -1)
                    {
                        return viewID;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Restores with no transaction of its own, so the caller must already have one open. Types
        /// are matched by name and their current title text, which for types whose title was filled
        /// in is the filled title that was saved.
        /// </summary>
        internal static void RestoreInProjectViewportTypes(List<ViewportFix> vpRetains, Document doc, ElementId id)
        {
            try
            {
                Element element = doc.GetElement(id);
                // Does nothing when id resolves to no element or to something other than a sheet.
                if (element != null && element is ViewSheet)
                {
                    ViewSheet s = element as ViewSheet;
                    if (s != null)
                    {
                        //get viewports
                        ICollection<ElementId> viewports = s.GetAllViewports();
                        // The sheet must have at least one viewport, since First() throws on an
                        // empty collection. Types come from that viewport's valid types, not from
                        // the saved ids.
                        Element viewport = doc.GetElement(viewports.First());
                        ICollection<ElementId> vpTypeIds = viewport.GetValidTypes();

                        foreach (var vpTypeId in vpTypeIds)
                        {
                            Element vpType = doc.GetElement(vpTypeId);
                            Parameter titleParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                            string title = titleParam.AsValueString();
                            // Matches on name and current title text. A type renamed or retitled
                            // since saving finds no entry and is left as it is, and with duplicate
                            // entries the first one wins.
                            ViewportFix v = vpRetains.Where(dm => dm.EstablishPropertiesStandardTypeName() == vpType.Name && dm.EstablishPropertiesLOVALT() == title).FirstOrDefault();
                            if (v != null)
                            {
                                Parameter showTitle = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL);
                                // A type without a show parameter is skipped entirely, including
                                // the clearing of a filled-in title.
                                if (showTitle != null)
                                {
                                    showTitle.Set(v.TypeParameter_Show());
                                    // Only types flagged during save get their title cleared back
                                    // to an id of -1; the rest keep their title and only get their
                                    // show value back.
                                    if (v.VTYPE_ALTERED())  //revert the type
                                    {
                                        Parameter vptypeParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                                        // Set is attempted only when the label tag stores an
                                        // ElementId and is writable.
                                        if (vptypeParam.StorageType == StorageType.ElementId && !vptypeParam.IsReadOnly)
                                        {
                                            vptypeParam.Set(new ElementId(-1));  //back to default
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // The exception reaches the caller unchanged, and rolling back is left to whoever
                // owns the open transaction.
                throw;
            }
        }
        /// <summary>
        /// Finds each type by its saved id instead of by name and title, so a type renamed since
        /// saving is still restored; element only supplies the transaction name. Every saved id
        /// must still resolve to an element. A failure on any type rolls back all of them and
        /// rethrows.
        /// </summary>
        internal static void RestoreInProjectViewportTypes(List<ViewportFix> vpRetains, Document doc, Element element)
        {
            Transaction tran = null;
            tran = new Transaction(doc);
            tran.Start(element.Name + " Load Transaction");
            try
            {
                foreach (var retain in vpRetains)
                {
                    Element vpType = doc.GetElement(retain.EstablishPropertiesId());
                    Parameter showTitle = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL);
                    // A type without a show parameter is skipped, so a title filled in for it
                    // stays in place.
                    if (showTitle != null)
                    {
                        showTitle.Set(retain.TypeParameter_Show());
                        if (retain.VTYPE_ALTERED())  //revert the type
                        {
                            Parameter vptypeParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                            if (vptypeParam.StorageType == StorageType.ElementId && !vptypeParam.IsReadOnly)
                            {
                                vptypeParam.Set(new ElementId(-1));  //back to default
                            }
                        }
                    }
                }
                tran.Commit();
            }
            catch
            {
                if (tran != null && tran.HasStarted())
                {
                    tran.RollBack();
                }
                throw;
            }
        }
        /// <summary>
        /// Uses the same name-and-title matching as the overload that takes an open transaction,
        /// but starts and commits its own. It therefore needs no transaction to be open already,
        /// which fits a surrounding transaction group.
        /// </summary>
        internal static void RestoreInProjectViewportTypes_WithinATransactionGroup(List<ViewportFix> vpRetains, Document doc, ElementId id)
        {
            Element element = doc.GetElement(id);
            // Returns before any transaction is started when id resolves to nothing.
            if (element == null) return;
            Transaction tran = null;
            tran = new Transaction(doc);
            tran.Start(element.Name + " Load Transaction");
            try
            {
                if (element is ViewSheet)
                {
                    ViewSheet s = element as ViewSheet;
                    if (s != null)
                    {
                        //get viewports
                        ICollection<ElementId> viewports = s.GetAllViewports();
                        // As in the other sheet-based overload, the sheet must have at least one
                        // viewport or First() throws.
                        Element viewport = doc.GetElement(viewports.First());
                        ICollection<ElementId> vpTypeIds = viewport.GetValidTypes();

                        foreach (var vpTypeId in vpTypeIds)
                        {
                            Element vpType = doc.GetElement(vpTypeId);
                            Parameter titleParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                            string title = titleParam.AsValueString();
                            ViewportFix v = vpRetains.Where(dm => dm.EstablishPropertiesStandardTypeName() == vpType.Name && dm.EstablishPropertiesLOVALT() == title).FirstOrDefault();
                            if (v != null)
                            {
                                Parameter showTitle = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL);
                                if (showTitle != null)
                                {
                                    showTitle.Set(v.TypeParameter_Show());
                                    if (v.VTYPE_ALTERED())  //revert the type
                                    {
                                        Parameter vptypeParam = vpType.get_Parameter(BuiltInParameter.VIEWPORT_ATTR_LABEL_TAG);
                                        if (vptypeParam.StorageType == StorageType.ElementId && !vptypeParam.IsReadOnly)
                                        {
                                            vptypeParam.Set(new ElementId(-1));  //back to default
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A non-sheet element still reaches this commit, with nothing changed.
                tran.Commit();
            }
            catch
            {
                if (tran != null && tran.HasStarted())
                {
                    tran.RollBack();
                }
                throw;
            }
        }
    }
    /// <summary>
    /// Snapshot of one viewport type: its name, id, original show value, title text (the filled one
    /// where the title was filled in), and whether it was.
    /// </summary>
    class ViewportFix
    {
        private string STANDARDTYPENAME;
        private ElementId ID;
        /// <summary>
        /// True only for types whose missing title was filled with the default during save.
        /// </summary>
        private bool VTYPEALTERED;
        /// <summary>
        /// The show-label value as read before save forced it to 1.
        /// </summary>
        private int TYPE_PARAMETER_SHOW;
        /// <summary>
        /// Name-matching restores compare this with the type's title text at restore time, so it
        /// must hold the text the type will then carry.
        /// </summary>
        private string LOVALT;
        public string EstablishPropertiesStandardTypeName() { return STANDARDTYPENAME; }
        public void EstablishPropertiesStandardVersion(string standardTypeName) { STANDARDTYPENAME = standardTypeName; }
        public ElementId EstablishPropertiesId() { return ID; }
        public void EstablishPropertiesId(ElementId id) { ID = id; }
        public bool VTYPE_ALTERED() { return VTYPEALTERED; }
        public void VTYPE_ALTERED(bool alt) { VTYPEALTERED = alt; }
        public int TypeParameter_Show() { return TYPE_PARAMETER_SHOW; }
        public void TypeParameter_Show(int show) { TYPE_PARAMETER_SHOW = show; }
        public string EstablishPropertiesLOVALT() { return LOVALT; }
        public void EstablishPropertiesLOVALT(string title)
        {
            LOVALT = title;
        }
        /// <summary>
        /// Leaves the title text unset; it has to be set through EstablishPropertiesLOVALT before a
        /// name-and-title restore can match this entry.
        /// </summary>
        public ViewportFix(string name, ElementId id, int show, bool altered)
        {
            EstablishPropertiesStandardVersion(name);
            EstablishPropertiesId(id);
            VTYPE_ALTERED(altered);
            TypeParameter_Show(show);
        }
        /// <summary>
        /// SaveInProjectViewportTypes builds entries this way and fills each value through the
        /// setters.
        /// </summary>
        public ViewportFix()
        {

        }
    }
}
