/*
 * Brings a Civil 3D assembly from a source drawing into the active drawing, and separately gathers
 * descriptive data and a preview image for an assembly without touching the user's drawing.
 * LoadAssembly imports the assembly under a name made unique by GetUniqueAssemblyName. It then
 * applies the drawing's assembly layer and default styles, and hands the object to an interactive
 * placement jig, erasing it if the user cancels. GetAssemblyInsertData imports into a throwaway
 * new document instead, collects the assembly type and subassembly names, captures an image and
 * closes the document without saving. Both return a result value rather than letting exceptions
 * escape.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Acad.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using System;
using Autodesk.Civil.ApplicationServices;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Geometry;

namespace TELBEZO.Hive.Cms.Acad.Classes
{
    public class AcadAssemblyLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Response LoadAssembly(LoadAcadAssemblyRequest request)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database acdb = doc.Database;
                Point3d origin = Point3d.Origin;
                CivilDocument cdoc = CivilApplication.ActiveDocument;
                // The document lock is released before the commit. The commit runs whether the jig
                // finished or was cancelled, so the erase of a cancelled assembly is also
                // committed.
                using (Transaction trans = acdb.TransactionManager.StartTransaction())
                {
                    using (doc.LockDocument())
                    {
                        string name = GetUniqueAssemblyName(request.AssemblyInsertInstructions.Name, cdoc);
                        ObjectId editObjId = ObjectId.Null;
                        // The source drawing is read into a side database created with no
                        // document, so it is never shown in the editor. The using block disposes
                        // it once the import has copied the assembly out.
                        using (Database dbsource = new Database(false, true))
                        {
                            dbsource.ReadDwgFile(request.AssemblyInsertInstructions.SourceFile, FileOpenMode.OpenForReadAndAllShare, true, "");
                            editObjId = cdoc.AssemblyCollection.ImportAssembly(name, dbsource, request.AssemblyInsertInstructions.Name, origin);
                        }
                        Autodesk.Civil.DatabaseServices.Assembly edit = (Autodesk.Civil.DatabaseServices.Assembly)trans.GetObject(editObjId, OpenMode.ForWrite);
                        // The imported object's name is forced to the unique name if the import
                        // produced a different one.
                        if (!edit.Name.Equals(name))
                        {
                            edit.Name = name;
                        }
                        // The layer comes from the drawing's object-layer settings for assemblies,
                        // and both styles come from the create-assembly command settings.
                        string layername = cdoc.Settings.DrawingSettings.ObjectLayerSettings.GetObjectLayerSetting(Autodesk.Civil.Settings.SettingsObjectLayerType.Assembly).LayerName.ToString();
                        edit.Layer = layername;
                        var settingsTool = cdoc.Settings.GetSettings<Autodesk.Civil.Settings.SettingsCmdCreateAssemblyTool>();
                        edit.StyleId = settingsTool.Styles.AssemblyStyleId.Value;
                        edit.CodeSetStyleId = settingsTool.Styles.CodeSetStyleId.Value;
                        using (var editor = new MyAssemblyInsertJig(edit))
                        {
                            // Run returns false when placement is not completed; the already
                            // imported assembly is then erased so nothing is left behind.
                            if (!editor.Run())
                            {
                                edit.Erase();
                                edit.Dispose();
                                doc.Editor.WriteMessage("***Operation was cancelled.");
                            }
                        }
                    }
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                return new Response { Type = ResponseType.Error, Message = ex.Message, };
            }
            return new Response { Type = ResponseType.Success, Message = UIStrings.SUCCESS, };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetUniqueAssemblyName(string prefixName, CivilDocument cdoc)
        {
            // Tries the requested name first, then appends _1, _2 and so on until the lookup finds
            // nothing. A lookup that throws is swallowed and leaves the id null, which counts as
            // free. Example: with Road and Road_1 present, Road becomes Road_1, then Road_2, which
            // is returned.
            string newName = prefixName;
            bool exit = false;
            int suffix = 1;
            do
            {
                ObjectId aslypeid = ObjectId.Null;
                try
                {
                    aslypeid = cdoc.AssemblyCollection[newName];
                } catch { }
                if (aslypeid.IsNull)
                {
                    exit = true;
                }
                else
                {
                    newName = string.Format($"{prefixName}_{suffix}", Array.Empty<object>());
                    suffix++;
                }
            } while (!exit);
            return newName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AssemblyInsertData GetAssemblyInsertData(LoadAcadAssemblyRequest request, int pWidth, int pHeight, AssemblyInsertData asmData)
        {
            // Document activation is enabled only if it is currently off, and the flag lets it be
            // switched off again at the end. The new blank document must become active so
            // CivilApplication.ActiveDocument refers to it.
            DocumentCollection docMgr = Application.DocumentManager;
            bool activationEnabledHere = false;
            if (!AcadApplicationExtensions.IsAllowingAutoCADDocumentActivation())
            {
                docMgr.DocumentActivationEnabled = true;
                activationEnabledHere = true;
            }
            Document doc = DocumentCollectionExtension.Add(docMgr, null);
            docMgr.MdiActiveDocument = doc;
            try
            {
                CivilDocument cdoc = CivilApplication.ActiveDocument;
                ObjectId editObjId = ObjectId.Null;
                using (Database dbsource = new Database(false, true))
                {
                    dbsource.ReadDwgFile(request.AssemblyInsertInstructions.SourceFile, FileOpenMode.OpenForReadAndAllShare, true, "");
                    Point3d ptOrigin = Point3d.Origin;
                    editObjId = cdoc.AssemblyCollection.ImportAssembly(request.AssemblyInsertInstructions.Name, dbsource, request.AssemblyInsertInstructions.Name, ptOrigin);
                }
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    Autodesk.Civil.DatabaseServices.Assembly asl = (Autodesk.Civil.DatabaseServices.Assembly)trans.GetObject(editObjId, OpenMode.ForRead);
                    asmData.Type = asl.Type.ToString();
                    foreach (AssemblyGroup group in asl.Groups)
                    {
                        foreach (ObjectId subassemblyId in group.GetSubassemblyIds())
                        {
                            // Erased or invalid ids are skipped. Each remaining subassembly is
                            // recorded as its group name, a vertical bar, then its own name, for
                            // example Group1|Lane.
                            if (!subassemblyId.IsEffectivelyErased && !subassemblyId.IsErased && subassemblyId.IsValid)
                            {
                                Subassembly sub = trans.GetObject(subassemblyId, OpenMode.ForRead) as Subassembly;
                                if (sub != null)
                                {
                                    asmData.Subassemblies.Add(group.Name + "|" + ((Autodesk.Civil.DatabaseServices.Entity)sub).Name);
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
                using (doc.LockDocument())
                {
                    // The view is fitted to the drawing under a document lock before capture, so
                    // the pWidth by pHeight image covers the whole assembly.
                    doc.Editor.ZoomExtents();
                }
                asmData.PreviewImage = AcadApplicationExtensions.CapturePreviewImage(doc, pWidth, pHeight);
            }
            catch
            {
                // Any failure makes the method return null instead of partly filled data; the
                // cleanup below still runs.
                asmData = null;
            }
            // The temporary document is made active again if activation moved, then its database
            // is disposed and it is closed without saving.
            if (Application.DocumentManager.MdiActiveDocument != doc)
            {
                Application.DocumentManager.MdiActiveDocument = doc;
            }
            doc.Database.Dispose();
            DocumentExtension.CloseAndDiscard(doc);
            if (activationEnabledHere)
            {
                docMgr.DocumentActivationEnabled = false;
            }
            return asmData;
        }
    }
}
