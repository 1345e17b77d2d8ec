/*
 * Reads Civil 3D style collections from a drawing and either lists their named styles or copies
 * one named style into a drawing. GetStyleCollections is the shared catalogue that all three entry
 * points walk in the same order. For each collection it yields the object ids, a StyleType, an
 * AcadCategoryEnum category and a preview resource string. GetC3DStyleDetails turns every named
 * style into a C3DStyleElementData through a caller-supplied transaction. InsertC3DStyle and
 * LoadC3DStyle read a source DWG into a side database, find the first style whose category and
 * exact name match, and export it with a label style's named children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using TELBEZO.Hive.Cms.Acad.Classes;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.Acad.Helpers;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELBEZO.Hive.Cms.Acad.Classes
{
    /// <summary>
    /// Stateless helper. Every member is static and no field is kept, so each call works only on
    /// the documents, databases and transactions it is given or opens itself, and calls share
    /// nothing between them.
    /// </summary>
    internal class Civil3DStyleBuilder
    {
        #region Public Methods

        /// <summary>
        /// Builds one entry per named style across every collection GetStyleCollections yields, in
        /// that yield order. The caller owns acTrans and its lifetime; it must be a transaction on
        /// the database behind civilDoc, since ProcessC3DStyle opens each id through it. Nothing is
        /// committed or disposed here. A drawing with no named styles in any usable collection
        /// gives an empty list, never null.
        /// </summary>
        public static List<C3DStyleElementData> GetC3DStyleDetails(Transaction acTrans, CivilDocument civilDoc)
        {
            // Shared accumulator: ProcessC3DStyle appends to this list directly instead of
            // returning entries, so the list order follows collection order, then id order within
            // a collection.
            var styleElementDataList = new List<C3DStyleElementData>();
            foreach (var tuple in GetStyleCollections(civilDoc))
            {
                // The as cast yields null when the yielded id collection is not a
                // StyleCollectionBase; the Count probe below then throws and the entry is skipped,
                // the same as for a collection whose Count itself throws.
                var styleCollection = tuple.Item1 as StyleCollectionBase;
                try
                {
                    // Count is read only as a probe and the value is discarded. Any exception here
                    // marks the collection as unusable in this drawing, so that one category is
                    // dropped and the rest of the listing still runs.
                    _ = styleCollection.Count;
                }
                catch
                {
                    continue;
                }

                // The tuple's StyleType, category and preview resource are passed unchanged, so
                // every style from one collection carries the same three values in its entry.
                foreach (var objectId in tuple.Item1)
                    ProcessC3DStyle(styleElementDataList, acTrans, objectId, tuple.Item2, tuple.Item3, tuple.Item4);
            }

            return styleElementDataList;
        }

        /// <summary>
        /// Copies the style named by the request from the requested category of the DWG at
        /// SourceFilePath into a document opened here. It then saves that document to a temporary
        /// file and returns its bytes with the style's metadata. Matching is string.Equals, which
        /// is ordinal and case-sensitive, and the first match in GetStyleCollections order wins.
        /// Failures propagate as exceptions. When nothing matches, the exception thrown after the
        /// finally block names the category and style.
        /// </summary>
        internal static C3DStyleInsertData InsertC3DStyle(ProcessC3DStyleRequest c3dStyleRequest)
        {
            // Stays empty until a temp drawing is saved; the finally block deletes a file only
            // when this was set and the file exists, so early failures leave nothing to clean up.
            var tempFilePath = string.Empty;
            // Set once this method has opened a document of its own. It decides whether the
            // finally block closes the active drawing, and it lets the later open step reuse a
            // document opened at the start instead of opening a second one.
            var isNewLoadAcAp = false;
            try
            {
                var acDoc = AcadApp.DocumentManager.MdiActiveDocument;
                // With no active document, one is opened. OpenDocument(null) reports success as a
                // bool, and only on true is the flag set and the new active document picked up.
                if (acDoc == null && AcadApplicationExtensions.OpenDocument(null))
                {
                    isNewLoadAcAp = true;
                    acDoc = AcadApp.DocumentManager.MdiActiveDocument;
                }

                // Precondition for everything below: an active document whose database passes
                // IsValidCivilDocument. Otherwise the not-loaded message is thrown, and the
                // finally block still closes a document opened just above.
                if (acDoc == null || !acDoc.Database.IsValidCivilDocument())
                    throw new Exception(Common.AcAp_NotLoaded_Text);

                // Default only. It is overwritten from the source drawing's units before it is
                // read, and it is only read on the path that opened a document.
                var newActiveDocUnitType = DrawingUnitType.Meters;

                // Side database built without a default drawing and without a document, so the
                // source file is read without opening it in the editor; the using disposes it on
                // every exit path, including the return from inside the loops.
                using (var sourceDb = new Database(false, true))
                {
                    // OpenForReadAndAllShare lets other processes keep the file open while it is
                    // read; code-page conversion is off and no password is given.
                    sourceDb.ReadDwgFile(c3dStyleRequest.SourceFilePath, FileOpenMode.OpenForReadAndAllShare, false,
                        null);
                    var sourceCivilDoc = CivilDocument.GetCivilDocument(sourceDb);

                    foreach (var tuple in GetStyleCollections(sourceCivilDoc))
                    {
                        var styleCollection = tuple.Item1 as StyleCollectionBase;
                        try
                        {
                            // Same probe as in GetC3DStyleDetails: a null cast or a throwing Count
                            // drops this collection before the category test below.
                            _ = styleCollection.Count;
                        }
                        catch
                        {
                            continue;
                        }

                        // Only collections tagged with the requested category are searched. More
                        // than one collection can carry a category: the vertical geometry point
                        // label styles are also tagged GeometryPointLabelStyles. Each such
                        // collection is searched in catalogue order until a name matches.
                        if (tuple.Item3 != c3dStyleRequest.StyleCategory)
                            continue;
                        // One transaction per collection of the requested category. It is
                        // committed on a match before returning, and also after a full pass
                        // without a match before the next collection is tried.
                        using (var acTrans = sourceDb.TransactionManager.StartTransaction())
                        {
                            foreach (var objectId in tuple.Item1)
                            {
                                // The opened style is disposed by the using declaration when its
                                // loop iteration ends, including the matched style once the return
                                // leaves the loop.
                                using var civilStyle = acTrans.GetObject(objectId, OpenMode.ForRead) as StyleBase;
                                if (civilStyle.Name.Equals(c3dStyleRequest.Name))
                                {
                                    // Metadata is read from the source style before any export.
                                    // Name, StyleType, category, preview bytes and the
                                    // description, author and date properties therefore all
                                    // describe the copy in the source drawing.
                                    var c3DStyleInsertData = new C3DStyleInsertData
                                    {
                                        Name = civilStyle.Name,
                                        StyleType = tuple.Item2,
                                        Category = tuple.Item3,
                                        PreviewImageBytes = tuple.Item4.ConvertToBytes(),
                                        StyleProperties = GetStyleProperties(civilStyle, tuple.Item2)
                                    };

                                    // If a document was already opened at the start, the flag
                                    // short-circuits this call and that document is reused.
                                    // Otherwise OpenDocument(null) is called again even though a
                                    // drawing was already active. If that call returns false, the
                                    // data is returned with only the metadata set, without
                                    // DisplayUnit or any file fields.
                                    if (isNewLoadAcAp || AcadApplicationExtensions.OpenDocument(null))
                                    {
                                        isNewLoadAcAp = true;
                                        // The source drawing's units decide both the DisplayUnit
                                        // sent back and the units forced onto the target drawing
                                        // below. For example, a source in Meters gives
                                        // DisplayUnit.Metric, and any other unit, such as Feet,
                                        // gives DisplayUnit.English.
                                        newActiveDocUnitType = sourceCivilDoc.Settings.DrawingSettings.UnitZoneSettings
                                            .DrawingUnits;
                                        c3DStyleInsertData.DisplayUnit = newActiveDocUnitType == DrawingUnitType.Meters
                                            ? DisplayUnit.Metric
                                            : DisplayUnit.English;
                                        // The export target is whatever document is active after
                                        // the open step.
                                        var activeDoc = AcadApp.DocumentManager.MdiActiveDocument;
                                        // Override replaces a same-named style already in the
                                        // target, so the target ends up with the source's
                                        // definition of this style.
                                        civilStyle.ExportTo(activeDoc.Database, StyleConflictResolverType.Override);
                                        // Label styles carry child styles that are exported one by
                                        // one. For any other style the cast gives null and the
                                        // child loop is skipped.
                                        var labelStyle = civilStyle as LabelStyle;
                                        if (labelStyle != null)
                                            for (var i = 0; i < labelStyle.ChildrenCount; i++)
                                            {
                                                // Children are opened through the source transaction
                                                // because labelStyle[i] is an id in the source
                                                // database. Children with a null, empty or
                                                // whitespace name are not exported.
                                                var civilChildStyle =
                                                    acTrans.GetObject(labelStyle[i], OpenMode.ForRead) as StyleBase;
                                                if (!string.IsNullOrWhiteSpace(civilChildStyle.Name))
                                                    civilChildStyle.ExportTo(activeDoc.Database,
                                                        StyleConflictResolverType.Override);
                                            }

                                        // A fresh GUID name keeps repeated or overlapping calls
                                        // from saving over each other's temp file. The file goes
                                        // under the user temp folder with the extension from
                                        // FileUtils.DotDWG.
                                        var fileName = Guid.NewGuid().ToString();
                                        tempFilePath = Path.Combine(Path.GetTempPath(),
                                            fileName + FileUtils.DotDWG);
                                        // Saved once unconditionally; DwgVersion.Current writes
                                        // the format of the running product.
                                        activeDoc.Database.SaveAs(tempFilePath, DwgVersion.Current);
                                        // Compares the active Civil document's units with the
                                        // source's, and only on a difference changes them and
                                        // saves again to the same path. The bytes read below
                                        // therefore come from a file saved with the source units.
                                        // For example, a source in Meters and a target in Feet:
                                        // units are set to Meters and the second SaveAs overwrites
                                        // the first file.
                                        if (CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings
                                            .DrawingUnits != newActiveDocUnitType)
                                        {
                                            CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings
                                                .DrawingUnits = newActiveDocUnitType;
                                            activeDoc.Database.SaveAs(tempFilePath, DwgVersion.Current);
                                        }

                                        // FilePath points at the source DWG, while the bytes, size
                                        // and UTC timestamps come from the temp copy. All are read
                                        // here, before the finally block deletes that copy.
                                        c3DStyleInsertData.FilePath = c3dStyleRequest.SourceFilePath;
                                        c3DStyleInsertData.FileBytes = File.ReadAllBytes(tempFilePath);
                                        c3DStyleInsertData.FileSizeInBytes =
                                            tempFilePath.GetFileSizeInBytes();
                                        c3DStyleInsertData.FileCreatedAt = tempFilePath.GetCreatedDateUtc();
                                        c3DStyleInsertData.FileModifiedAt =
                                            tempFilePath.GetLastModifiedDateUtc();
                                    }

                                    // Commit ends the read-only transaction before returning. The
                                    // using blocks then dispose the transaction and the source
                                    // database, and the finally block closes an opened drawing and
                                    // removes the temp file.
                                    acTrans.Commit();
                                    return c3DStyleInsertData;
                                }
                            }

                            acTrans.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the active drawing only when this method opened a document, whether the
                // call returned data, threw or found nothing. The temp file is removed on the same
                // paths.
                if (isNewLoadAcAp) AcadApplicationExtensions.CloseActiveDrawing();
                if (!string.IsNullOrWhiteSpace(tempFilePath) && File.Exists(tempFilePath))
                    File.Delete(tempFilePath);
            }

            // Reached only when no usable collection of the requested category held the name. The
            // message joins the category's description text and the style name between the Common
            // text fragments.
            throw new Exception(Common.C3DStyleInsert_Failed_Text + c3dStyleRequest.StyleCategory.GetEnumDescription() +
                                Common.Style_Text + c3dStyleRequest.Name + Common.NotFound_Text);
        }

        /// <summary>
        /// Runs the same search as InsertC3DStyle but exports straight into the current active
        /// document, and never opens, saves or closes a drawing. ReloadStyle picks the conflict
        /// rule: Override replaces a same-named style in the active drawing, while Ignore keeps the
        /// existing one. Errors are not thrown: any exception becomes a result of type Error with
        /// the exception message, and a search with no match returns a generic Error result.
        /// </summary>
        internal static LoadC3DStyleResult LoadC3DStyle(LoadC3DStyleRequest c3dStyleRequest)
        {
            try
            {
                // Same side-database read as in InsertC3DStyle, disposed on every path, including
                // the early return on a match.
                using (var sourceDb = new Database(false, true))
                {
                    sourceDb.ReadDwgFile(c3dStyleRequest.SourceFilePath, FileOpenMode.OpenForReadAndAllShare, false,
                        null);
                    var sourceCivilDoc = CivilDocument.GetCivilDocument(sourceDb);
                    foreach (var tuple in GetStyleCollections(sourceCivilDoc))
                    {
                        var styleCollection = tuple.Item1 as StyleCollectionBase;
                        try
                        {
                            _ = styleCollection.Count;
                        }
                        catch
                        {
                            continue;
                        }

                        // Category filter as in InsertC3DStyle: every usable collection with this
                        // category is searched in catalogue order, and the first exact,
                        // case-sensitive name match wins.
                        if (tuple.Item3 != c3dStyleRequest.StyleCategory)
                            continue;
                        using (var acTrans = sourceDb.TransactionManager.StartTransaction())
                        {
                            foreach (var objectId in tuple.Item1)
                            {
                                // Opened for read through the source transaction and disposed when
                                // the iteration ends.
                                using var civilStyle =
                                    acTrans.GetObject(objectId, OpenMode.ForRead) as StyleBase;
                                if (civilStyle.Name.Equals(c3dStyleRequest.Name))
                                {
                                    // With no active document, activeDoc is null and reading its
                                    // Database throws. The catch below then returns that failure
                                    // as an Error result, so the source file is left untouched.
                                    var activeDoc = AcadApp.DocumentManager.MdiActiveDocument;
                                    if (c3dStyleRequest.ReloadStyle)
                                        civilStyle.ExportTo(activeDoc.Database, StyleConflictResolverType.Override);
                                    else
                                        civilStyle.ExportTo(activeDoc.Database,
                                            StyleConflictResolverType.Ignore);
                                    // Child styles of a label style follow the parent's conflict
                                    // rule, and children with a blank name are skipped, so one
                                    // request can add or replace several styles in the active
                                    // drawing.
                                    var labelStyle = civilStyle as LabelStyle;
                                    if (labelStyle != null)
                                        for (var i = 0; i < labelStyle.ChildrenCount; i++)
                                        {
                                            var civilChildStyle = acTrans.GetObject(labelStyle[i], OpenMode.ForRead)
                                                as StyleBase;
                                            if (string.IsNullOrWhiteSpace(civilChildStyle.Name)) continue;
                                            if (c3dStyleRequest.ReloadStyle)
                                                civilChildStyle.ExportTo(activeDoc.Database,
                                                    StyleConflictResolverType.Override);
                                            else
                                                civilChildStyle.ExportTo(activeDoc.Database,
                                                    StyleConflictResolverType.Ignore);
                                        }

                                    // The result describes the active document as it stands after
                                    // the export: its type, file path, saved flag, version and
                                    // central model path, read through GetActiveDocumentData.
                                    var acadActiveDocInfo = AcadApplicationExtensions.GetActiveDocumentData();
                                    var result = new LoadC3DStyleResult(acadActiveDocInfo.Type, acadActiveDocInfo.FilePath,
                                        acadActiveDocInfo.IsSaved, acadActiveDocInfo.Version,
                                        acadActiveDocInfo.CentralModelFilePath);
                                    result.Result = new Response
                                    {
                                        Type = ResponseType.Success,
                                        Message = Common.C3DStyleLoaded_Text
                                    };

                                    // Commit before returning. The using blocks then dispose the
                                    // transaction and the source database.
                                    acTrans.Commit();
                                    return result;
                                }
                            }

                            // No name matched in this collection. The transaction is committed and
                            // the loop moves on to the next collection of the same category, if
                            // any.
                            acTrans.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This result carries only the error response; its document fields are left as the
                // parameterless constructor sets them.
                return new LoadC3DStyleResult
                {
                    Result = new Response
                    {
                        Type = ResponseType.Error,
                        Message = ex.Message
                    }
                };
            }

            // Returned when every collection of the category was searched without a name match, or
            // no usable collection had that category.
            return new LoadC3DStyleResult
            {
                Result = new Response
                {
                    Type = ResponseType.Error,
                    Message = Common.C3DStyleInsert_EncounteredError_Text
                }
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens one style for read through the caller's transaction and appends an entry only when
        /// its name is not null, empty or whitespace. The entry holds the category's description
        /// text, the bytes from previewImagePath, the style type, and the numeric value of the
        /// style's handle in its drawing.
        /// </summary>
        private static void ProcessC3DStyle(List<C3DStyleElementData> c3dStyleElementList, Transaction acTrans,
            ObjectId objId, StyleType styleType, AcadCategoryEnum category, string previewImagePath)
        {
            // The opened style is disposed when the method returns, after its name has been copied
            // into the entry.
            using var civilStyle = acTrans.GetObject(objId, OpenMode.ForRead) as StyleBase;
            if (!string.IsNullOrWhiteSpace(civilStyle.Name))
                c3dStyleElementList.Add(new C3DStyleElementData(1, civilStyle.Name, category.GetEnumDescription(),
                    previewImagePath.ConvertToBytes(), objId.Handle.Value, styleType));
        }

        /// <summary>
        /// Builds five label and value pairs in a fixed order: description, created by, date
        /// created, modified by and date modified. Each label comes from the Common text constants
        /// and each value from the style as opened.
        /// </summary>
        private static List<ContentPropertyData> GetStyleProperties(StyleBase civilStyle, StyleType styleType)
        {
            return new List<ContentPropertyData>
            {
                new ContentPropertyData(Common.Description_Text, civilStyle.Description),
                new ContentPropertyData(Common.CreatedBy_Text, civilStyle.CreateBy),
                new ContentPropertyData(Common.DateCreated_Text, civilStyle.DateCreated),
                new ContentPropertyData(Common.ModifiedBy_Text, civilStyle.ModifiedBy),
                new ContentPropertyData(Common.DateModified_Text, civilStyle.DateModified)
            };
        }

        /// <summary>
        /// Lazy catalogue of (ids, StyleType, category, preview resource) tuples. Each Styles
        /// member is read only when the caller's loop reaches its entry. A caller that returns on a
        /// match stops the iterator there, so later collections are never touched. The yield order
        /// is the order of GetC3DStyleDetails' output and the search order of the insert and load
        /// methods.
        /// </summary>
        private static IEnumerable<Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>>
            GetStyleCollections(CivilDocument civilDoc)
        {
            // Base style collections are tagged StyleType.BaseStyle. The preview resource varies
            // by collection, so every style listed from one collection carries the same preview.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .AlignmentStyles, StyleType.BaseStyle, AcadCategoryEnum.AlignmentStyles,
                Resources.MediumHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .AssemblyStyles, StyleType.BaseStyle, AcadCategoryEnum.AssemblyStyles, Resources.SmallHexagon);
            // Band style collections follow. All of them are tagged StyleType.ProfileViewBandStyle
            // and use the profile view preview, and this tagging also covers the section view band
            // entries further down.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .BandStyles.ProfileViewHorizontalGeometryBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewHorizontalGeometryBandStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .ProfileViewPipeNetworkBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewPipeNetworkBandStyles,
                Resources.SmallProfileView);
            // The profile view band set styles are read from Styles directly, not from BandStyles,
            // but share the same band tagging and preview.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .ProfileViewBandSetStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewBandSetStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .ProfileViewProfileDataBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewProfileDataBandStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .ProfileViewSectionalDataBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewSectionalDataBandStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .ProfileViewSuperElevationBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewSuperElevationBandStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .ProfileViewVerticalGeometryBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewVerticalGeometryBandStyles,
                Resources.SmallProfileView);
            // Pressure network band styles are fetched through a method call instead of a
            // property. The Count probe in the callers still decides whether the entry is used.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .GetProfileViewPressureNetworkBandStyles(),
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.ProfileViewPressureNetworkBandStyles,
                Resources.SmallProfileView);
            // Section view band set and band styles keep StyleType.ProfileViewBandStyle and the
            // profile view preview, so only the category sets them apart from profile view bands.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .SectionViewBandSetStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.SectionViewBandSetStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .SectionViewSectionDataBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.SectionViewSectionDataBandStyles,
                Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.BandStyles
                    .SectionViewSegmentsBandStyles,
                StyleType.ProfileViewBandStyle, AcadCategoryEnum.SectionViewSegmentsBandStyles,
                Resources.SmallProfileView);
            // Back to base style collections, each with its own category and preview resource.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .BuildingSiteStyles, StyleType.BaseStyle, AcadCategoryEnum.BuildingSiteStyles,
                Resources.DetailHouse);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .CantViewStyles, StyleType.BaseStyle, AcadCategoryEnum.CantViewStyles, Resources.LargeCantView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .CatchmentStyles, StyleType.BaseStyle, AcadCategoryEnum.CatchmentStyles, Resources.IconCatchment);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .CorridorStyles, StyleType.BaseStyle, AcadCategoryEnum.CorridorStyles, Resources.SmallCorridor);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .FeatureLineStyles, StyleType.BaseStyle, AcadCategoryEnum.FeatureLineStyles,
                Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SlopePatternStyles, StyleType.BaseStyle, AcadCategoryEnum.SlopePatternStyles,
                Resources.SmallDarkGreenHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .CodeSetStyles, StyleType.BaseStyle, AcadCategoryEnum.CodeSetStyles, Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .GradingStyles, StyleType.BaseStyle, AcadCategoryEnum.GradingStyles, Resources.SmallGradingHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .GroupPlotStyles, StyleType.BaseStyle, AcadCategoryEnum.GroupPlotStyles, Resources.SmallGroupPlotView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SheetStyles, StyleType.BaseStyle, AcadCategoryEnum.SheetStyles, Resources.SmallSheetView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .InterferenceStyles, StyleType.BaseStyle, AcadCategoryEnum.InterferenceStyles,
                Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .IntersectionStyles, StyleType.BaseStyle, AcadCategoryEnum.IntersectionStyles,
                Resources.SmallDarkGreenHexagon);
            // Label set styles and label styles are tagged StyleType.LabelStyle and all share the
            // HandwritingPage preview, so only the category tells them apart.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelSetStyles
                .AlignmentLabelSetStyles, StyleType.LabelStyle, AcadCategoryEnum.AlignmentLabelSetStyles,
                Resources.HandwritingPage);
            // Alignment label style subcollections, one entry per label kind, each with its own
            // category.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .CantCriticalPointsLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.CantCriticalPointsLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .CurveLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.CurveLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .DesignSpeedLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.DesignSpeedLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .GeometryPointLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeometryPointLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .LineLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.LineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .MajorStationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.MajorStationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .MinorStationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.MinorStationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .PointOfIntersectionLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.PointOfIntersectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .SpiralLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SpiralLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .StationEquationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.StationEquationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .StationOffsetLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.StationOffsetLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .SuperelevationCriticalPointsLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.SuperelevationCriticalPointsLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .TangentIntersectionLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.TangentIntersectionLabelStyles,
                Resources.HandwritingPage);
            // Vertical geometry point label styles are tagged
            // AcadCategoryEnum.GeometryPointLabelStyles, the same category as the alignment
            // geometry point entry above. A request for that category searches both collections,
            // that entry first. The listing also shows styles from both under one category
            // description.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .AlignmentLabelStyles
                .VerticalGeometryPointLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.GeometryPointLabelStyles,
                Resources.HandwritingPage);
            // Catchment area label styles take the CatchmentLabelStyles category, while flow
            // segment label styles get a category of their own.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .CatchmentLabelStyles
                .AreaLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.CatchmentLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .CatchmentLabelStyles
                .FlowSegmentLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.FlowSegmentLabelStyles,
                Resources.HandwritingPage);
            // General label styles sit directly under LabelStyles, one level shallower than the
            // grouped label style collections.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralCurveLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralCurveLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralLineLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralLineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralLinkLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralLinkLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralMarkerLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralMarkerLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralNoteLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralNoteLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                    .LabelStyles
                    .GeneralShapeLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.GeneralShapeLabelStyles,
                Resources.HandwritingPage);
            // Intersection location label styles are the ones tagged IntersectionLabelStyles.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .IntersectionLabelStyles
                .LocationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.IntersectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .MatchLineLabelStyles
                .LeftLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.MatchLineLeftLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .MatchLineLabelStyles
                .RightLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.MatchLineRightLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ParcelLabelStyles
                .AreaLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ParcelAreaLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ParcelLabelStyles
                .CurveLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ParcelCurveLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ParcelLabelStyles
                .LineLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ParcelLineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .PipeLabelStyles
                .CrossSectionLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.CrossSectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .PipeLabelStyles
                .CrossProfileLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.CrossProfileLabelStyles,
                Resources.HandwritingPage);
            // Pipe plan and profile label styles are the ones tagged PipeLabelStyles; the cross
            // section and cross profile ones above have separate categories.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .PipeLabelStyles
                .PlanProfileLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.PipeLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .PointLabelStyles
                .LabelStyles, StyleType.LabelStyle, AcadCategoryEnum.PointLabelStyles,
                Resources.HandwritingPage);
            // Profile label set styles come from LabelSetStyles and are followed by the profile
            // label style subcollections.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelSetStyles.ProfileLabelSetStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileLabelSetStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .CurveLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileCurveLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .GradeBreakLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileGradeBreakLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .HorizontalGeometryPointLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.HorizontalGeometryPointLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .LineLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileLineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .MajorStationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileMajorStationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileLabelStyles
                .MinorStationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileMinorStationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileViewLabelStyles
                .DepthLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ProfileViewDepthLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProfileViewLabelStyles
                .StationElevationLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.ProfileViewStationElevationLabelStyles,
                Resources.HandwritingPage);
            // Projection label styles are split in two: this profile view entry, and the section
            // view entry after the section view label styles.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProjectionLabelStyles
                .ProfileViewProjectionLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.ProfileViewProjectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SampleLineLabelStyles
                .LabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SampleLineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelSetStyles.SectionLabelSetStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionLabelSetStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionLabelStyles
                .GradeBreakLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionGradeBreakLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionLabelStyles
                .MajorOffsetLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionMajorOffsetLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionLabelStyles
                .MinorOffsetLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionMinorOffsetLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionLabelStyles
                .SegmentLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionSegmentLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionLabelStyles
                .CorridorPointLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionCorridorPointLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionViewLabelStyles
                .GradeLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SectionViewGradeLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SectionViewLabelStyles
                .OffsetElevationLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.SectionViewOffsetElevationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ProjectionLabelStyles
                .SectionViewProjectionLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.SectionViewProjectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .StructureLabelStyles
                .LabelStyles, StyleType.LabelStyle, AcadCategoryEnum.StructureLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SurfaceLabelStyles
                .ContourLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurfaceContourLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SurfaceLabelStyles
                .SlopeLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurfaceSlopeLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SurfaceLabelStyles
                .SpotElevationLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurfaceSpotElevationLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .SurfaceLabelStyles
                .WatershedLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurfaceWatershedLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .LabelStyles
                .ViewFrameLabelStyles
                .LabelStyles, StyleType.LabelStyle, AcadCategoryEnum.ViewFrameLabelStyles,
                Resources.HandwritingPage);
            // The survey label style group is fetched once, when the iterator reaches this point,
            // and reused for its three entries. The pressure pipe, fitting and appurtenance label
            // groups below follow the same pattern.
            var surveyLabelStyles = civilDoc.Styles.LabelStyles.GetSurveyLabelStyles();
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                surveyLabelStyles
                    .LineLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurveyLineLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                surveyLabelStyles
                    .FigureLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurveyFigureLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                surveyLabelStyles
                    .CurveLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.SurveyCurveLabelStyles,
                Resources.HandwritingPage);
            var pressureLabelStyles = civilDoc.Styles.LabelStyles.GetPressurePipeLabelStyles();
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                pressureLabelStyles
                    .PlanProfileLabelStyles, StyleType.LabelStyle, AcadCategoryEnum.PressurePipePlanProfileLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                pressureLabelStyles
                    .CrossingSectionLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.PressurePipeCrossingSectionLabelStyles,
                Resources.HandwritingPage);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                pressureLabelStyles
                    .CrossingProfileLabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.PressurePipeCrossingProfileLabelStyles,
                Resources.HandwritingPage);
            var pressureFittingLabelStyles = civilDoc.Styles.LabelStyles.GetPressureFittingLabelStyles();
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                pressureFittingLabelStyles
                    .LabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.PressureFittingLabelStyles,
                Resources.HandwritingPage);
            var pressureAppurtenanceLabelStyles = civilDoc.Styles.LabelStyles.GetPressureAppurtenanceLabelStyles();
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                pressureAppurtenanceLabelStyles
                    .LabelStyles, StyleType.LabelStyle,
                AcadCategoryEnum.PressureAppurtenanceLabelStyles,
                Resources.HandwritingPage);
            // The remaining base style collections, each tagged StyleType.BaseStyle.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.LinkStyles,
                StyleType.BaseStyle, AcadCategoryEnum.LinkStyles, Resources.SmallRedHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .MarkerStyles,
                StyleType.BaseStyle, AcadCategoryEnum.MarkerStyles, Resources.SmallGreenHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .MassHaulLineStyles, StyleType.BaseStyle, AcadCategoryEnum.MassHaulLineStyles,
                Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .MassHaulViewStyles, StyleType.BaseStyle, AcadCategoryEnum.MassHaulViewStyles,
                Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .MatchLineStyles, StyleType.BaseStyle, AcadCategoryEnum.MatchLineStyles, Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ParcelStyles, StyleType.BaseStyle, AcadCategoryEnum.ParcelStyles, Resources.ChinaBallHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles.PipeStyles,
                StyleType.BaseStyle, AcadCategoryEnum.PipeStyles, Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .PointStyles,
                StyleType.BaseStyle, AcadCategoryEnum.PointStyles, Resources.CircleYellowHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ProfileStyles,
                StyleType.BaseStyle, AcadCategoryEnum.ProfileStyles, Resources.ChinaBallHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ProfileViewStyles,
                StyleType.BaseStyle, AcadCategoryEnum.ProfileViewStyles, Resources.SmallProfileView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ProjectionStyles,
                StyleType.BaseStyle, AcadCategoryEnum.ProjectionStyles, Resources.CircleScreen);
            // Sample line styles reuse the group plot preview resource.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SampleLineStyles, StyleType.BaseStyle, AcadCategoryEnum.SampleLineStyles, Resources.SmallGroupPlotView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SectionStyles,
                StyleType.BaseStyle, AcadCategoryEnum.SectionStyles, Resources.ChinaBallHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SectionViewStyles, StyleType.BaseStyle, AcadCategoryEnum.SectionViewStyles,
                Resources.SmallSectionView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ShapeStyles, StyleType.BaseStyle, AcadCategoryEnum.ShapeStyles, Resources.SmallYellowHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .StructureStyles, StyleType.BaseStyle, AcadCategoryEnum.StructureStyles, Resources.ChinaBallHexagon);
            // Pressure pipe, fitting and appurtenance styles come from method calls on Styles
            // rather than from properties.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.GetPressurePipeStyles(),
                StyleType.BaseStyle, AcadCategoryEnum.PressurePipeStyles, Resources.SmallBrownHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.GetPressureFittingStyles(), StyleType.BaseStyle, AcadCategoryEnum.PressureFittingStyles,
                Resources.SmallYellowHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.GetPressureAppurtenanceStyles(), StyleType.BaseStyle,
                AcadCategoryEnum.PressureAppurtenanceStyles, Resources.SmallGreenHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .ViewFrameStyles,
                StyleType.BaseStyle, AcadCategoryEnum.ViewFrameStyles, Resources.CircleYellowHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SuperelevationViewStyles, StyleType.BaseStyle, AcadCategoryEnum.SuperelevationViewStyles,
                Resources.SmallSuperelevationView);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(civilDoc.Styles
                .SurfaceStyles,
                StyleType.BaseStyle, AcadCategoryEnum.SurfaceStyles, Resources.ChinaBallHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.SurveyFigureStyles,
                StyleType.BaseStyle, AcadCategoryEnum.SurveyFigureStyles, Resources.SmallRedHexagon);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.SurveyNetworkStyles,
                StyleType.BaseStyle, AcadCategoryEnum.SurveyNetworkStyles, Resources.SmallBrownHexagon);
            // Table style collections are all tagged StyleType.TableStyle with the
            // SmallHandwritingTable preview; each table kind has its own category.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.AlignmentCurveTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.AlignmentCurveTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.AlignmentLineTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.AlignmentLineTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.AlignmentSegmentTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.AlignmentSegmentTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.AlignmentSpiralTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.AlignmentSpiralTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.ParcelAreaTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.ParcelAreaTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.ParcelCurveTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.ParcelCurveTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.ParcelLineTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.ParcelLineTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.ParcelSegmentTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.ParcelSegmentTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.PipeTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.PipeTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.PointTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.PointTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.QuantityTakeoffMaterialTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.QuantityTakeoffMaterialTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.QuantityTakeoffTotalVolumeTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.QuantityTakeoffTotalVolumeTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SectionViewMaterialTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SectionViewMaterialTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SectionViewTotalVolumeTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SectionViewTotalVolumeTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.StructureTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.StructureTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceContourTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceContourTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceDirectionTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceDirectionTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceElevationTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceElevationTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceSlopeArrowContourTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceSlopeArrowContourTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceSlopeTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceSlopeTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceUserDefinedContourTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceUserDefinedContourTableStyles, Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.SurfaceWatershedTableStyles, StyleType.TableStyle,
                AcadCategoryEnum.SurfaceWatershedTableStyles,
                Resources.SmallHandwritingTable);
            // The pressure network table styles close the catalogue and are fetched through
            // methods like the other pressure entries. After the last entry the iterator ends, and
            // the callers' outer loops finish.
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.GetPressurePipeTableStyles(), StyleType.TableStyle,
                AcadCategoryEnum.PressurePipeTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.GetPressureFittingTableStyles(), StyleType.TableStyle,
                AcadCategoryEnum.PressureFittingTableStyles,
                Resources.SmallHandwritingTable);
            yield return new Tuple<IEnumerable<ObjectId>, StyleType, AcadCategoryEnum, string>(
                civilDoc.Styles.TableStyles.GetPressureAppurtenanceTableStyles(), StyleType.TableStyle,
                AcadCategoryEnum.PressureAppurtenanceTableStyles,
                Resources.SmallHandwritingTable);
        }

        #endregion
    }
}
