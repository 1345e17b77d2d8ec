/*
 * Inserts a subassembly from a package file into an existing assembly by letting the user click
 * near a subassembly already in the drawing. LoadSubassembly extracts the package to a temporary
 * folder, finds the drawing file inside, calls InsertSubassembly, and deletes the folder
 * afterwards. While the point prompt is open, MyPointMonitor tracks which subassembly sits under
 * the cursor and stores it in pickedSubassembly. Each click then imports the new subassembly,
 * applies its parameters and attaches it to the point of the hovered subassembly nearest the
 * click. The prompt repeats until the user presses Esc or Enter.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using TELBEZO.Hive.Cms.Acad.AcadCommonUtils;
using TELBEZO.Hive.Cms.Shared.Utils;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Acad;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELBEZO.Hive.Cms.Acad.Classes
{
    public class AcadSubassemblyLoader
    {
        /// <summary>
        /// Keeps MyPointMonitor from re-entering itself while it is still handling a cursor event.
        /// </summary>
        private bool isMonitoring = false;
        /// <summary>
        /// Set by MyPointMonitor to the subassembly under the cursor, or null; read by
        /// InsertSubassembly and FindNearestPoint when the user clicks.
        /// </summary>
        private Subassembly pickedSubassembly;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Response LoadSubassembly(LoadAcadSubassemblyRequest request)
        {
            string tempFolder = string.Empty;
            try
            {
                SubassemblyInsertData subassemblyInsertInstructions = request.SubassemblyInsertInstructions;
                // The temporary folder is named after the subassembly, sits inside the system temp
                // folder, and is removed in the finally block whatever the outcome.
                tempFolder = Path.Combine(Path.GetTempPath(), subassemblyInsertInstructions.SubassemblyName);
                if (SubassemblyHelper.UnzipPKT(subassemblyInsertInstructions.PKTFilePath, tempFolder))
                {
                    string dwgFile = string.Empty;
                    // Takes the first match anywhere below the folder; if nothing matches, dwgFile
                    // is null.
                    dwgFile = Directory.GetFiles(tempFolder, FileUtils.DotDWG + "*.wpf", SearchOption.AllDirectories).FirstOrDefault();
                    InsertSubassembly(subassemblyInsertInstructions, dwgFile);
                }
                else
                {
                    return new Response
                    {
                        Type = ResponseType.Error,
                        Message = "The subassembly package could not be unzipped.",
                    };
                }
            }
            catch (Exception ex)
            {
                return new Response
                {
                    Type = ResponseType.Error,
                    Message = ex.Message,
                };
            }
            finally
            {
                try
                {
                    // Deletion errors are swallowed so cleanup never replaces the response already
                    // chosen.
                    if (!string.IsNullOrWhiteSpace(tempFolder) && Directory.Exists(tempFolder))
                    {
                        Directory.Delete(tempFolder, recursive: true);
                    }
                }
                catch { }
            }
            return new Response
            {
                Type = ResponseType.Success,
                Message = UIStrings.SUCCESS,
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertSubassembly(SubassemblyInsertData insertdata, string dwgfile)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            _ = doc.Database;
            Editor ed = doc.Editor;
            try
            {
                // The monitor is attached before the first prompt so pickedSubassembly stays
                // current while the cursor moves.
                ed.PointMonitor += MyPointMonitor;
                // With AllowNone set, Enter returns status None and Esc returns Cancel, and both
                // end the loop.
                PromptPointOptions ppo = new PromptPointOptions("\nSpecify assembly insertion point (or press ESC or Enter to cancel)")
                {
                    AllowNone = true,
                };
                PromptPointResult ppr = ed.GetPoint(ppo);
                while (ppr.Status == PromptStatus.OK || ppr.Status == PromptStatus.Keyword)
                {
                    if (ppr.Status == PromptStatus.OK)
                    {
                        // A click with no subassembly under the cursor does nothing and simply
                        // prompts again.
                        if (pickedSubassembly != null)
                        {
                            // The monitor is detached during insertion so cursor events cannot
                            // clear or replace pickedSubassembly while it is in use; it is
                            // reattached afterwards.
                            ed.PointMonitor -= MyPointMonitor;
                            if (pickedSubassembly.AssemblyId.IsNull)
                            {
                                MessageBox.Show("No assembly found in the pointer position!", "TELBEZO HIVE UI CMS" + Common.GetVersion(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                Point3d pt = ppr.Value;
                                using (doc.LockDocument())
                                {
                                    using (Transaction trans = doc.TransactionManager.StartTransaction())
                                    {
                                        Autodesk.Civil.DatabaseServices.Assembly asl = (Autodesk.Civil.DatabaseServices.Assembly)trans.GetObject(pickedSubassembly.AssemblyId, OpenMode.ForWrite);
                                        // The import uses a unique name, and the subassembly is
                                        // then given the requested name.
                                        string sName = GetUniqueSubassemblyName(insertdata.SubassemblyName);
                                        ObjectId objsub = CivilApplication.ActiveDocument.SubassemblyCollection.ImportSubassembly(sName, dwgfile, insertdata.ItemID, Point3d.Origin);
                                        Subassembly sub = (Subassembly)trans.GetObject(objsub, OpenMode.ForWrite);
                                        sub.Name = insertdata.SubassemblyName;
                                        // Parameters are set, the subassembly is attached to the
                                        // nearest point and then run, all inside one transaction.
                                        SetSubassemblyParams(insertdata.Params, ref sub);
                                        Autodesk.Civil.DatabaseServices.Point maskpoint = FindNearestPoint(pt);
                                        asl.AddSubassembly(objsub, maskpoint);
                                        sub.Run();
                                        trans.Commit();
                                    }
                                }
                            }
                            pickedSubassembly = null;
                            ed.PointMonitor += MyPointMonitor;
                        }
                        ppr = ed.GetPoint(ppo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown with a general message, which LoadSubassembly turns into
                // an error response.
                throw new System.Exception("An error occurred while inserting the subassembly." + "\n" + ex.Message);
            }
            finally
            {
                ed.PointMonitor -= MyPointMonitor;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSubassemblyParams(IList<SubassemblyParams> Params, ref Subassembly sAssembly)
        {
            // All existing parameters are erased first, so the subassembly ends up with exactly
            // the list passed in. DataType is matched case-insensitively, and any type other than
            // boolean, long or double is stored as a string. A value that does not parse under the
            // current culture, or a long outside the Int32 range, throws and aborts the insertion.
            sAssembly.EraseAllParams();
            foreach (SubassemblyParams param in Params)
            {
                switch (param.DataType.ToLower())
                {
                    case "boolean":
                        sAssembly.ParamsBool.Add(param.Name, bool.Parse(param.ValueText));
                        break;
                    case "long":
                        sAssembly.ParamsLong.Add(param.Name, int.Parse(param.ValueText));
                        break;
                    case "double":
                        sAssembly.ParamsDouble.Add(param.Name, double.Parse(param.ValueText));
                        break;
                    default:
                        sAssembly.ParamsString.Add(param.Name, param.ValueText);
                        break;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetUniqueSubassemblyName(string prefixName)
        {
            // A name counts as free when the collection lookup throws. Example: with Lane and
            // Lane-1 present, Lane becomes Lane-1, then Lane-2, which is returned.
            int x = 1;
            bool exit = false;
            string newName = prefixName;
            while (!exit)
            {
                try
                {
                    _ = CivilApplication.ActiveDocument.SubassemblyCollection[newName];
                }
                catch
                {
                    exit = true;
                }
                if (!exit)
                {
                    newName = prefixName + "-" + x + "";
                }
                x++;
            }
            return newName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Autodesk.Civil.DatabaseServices.Point FindNearestPoint(Point3d pt)
        {
            // Each point's position is rebuilt as the subassembly origin plus its offset in X and
            // its elevation in Y, with Z at 0. Example: origin (10, 5) and a point with offset 2
            // and elevation -1 give (12, 4). Points 1E+07 or more from the click are never chosen,
            // and null is returned when none qualify.
            Autodesk.Civil.DatabaseServices.Point mpoint = null;
            Point3d origin = pickedSubassembly.Origin;
            double minDistance = 1E+07;
            foreach (Autodesk.Civil.DatabaseServices.Point point in pickedSubassembly.Points)
            {
                Point3d p1 = new Point3d(origin.X + point.Offset, origin.Y + point.Elevation, 0.0);
                if (p1.DistanceTo(pt) < minDistance)
                {
                    minDistance = p1.DistanceTo(pt);
                    mpoint = point;
                }
            }
            return mpoint;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MyPointMonitor(object sender, PointMonitorEventArgs e)
        {
            if (isMonitoring)
            {
                return;
            }
            // Clearing pickedSubassembly on every cursor event means it only reflects what is
            // under the cursor right now.
            pickedSubassembly = null;
            isMonitoring = true;
            // Returning here clears isMonitoring first.
            if (e.Context == null)
            {
                isMonitoring = false;
                return;
            }
            // Only the first object id of the first picked entity is inspected. The tooltip shows
            // its type, and it is stored only when its type is exactly Subassembly.
            if (e.Context.GetPickedEntities().Length != 0)
            {
                try
                {
                    using (Transaction trans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity entEvent = (Autodesk.AutoCAD.DatabaseServices.Entity)trans.GetObject(e.Context.GetPickedEntities().First().GetObjectIds().First(), OpenMode.ForRead);
                        e.AppendToolTipText("\nEntity Type" + entEvent.GetType().ToString());
                        if (entEvent.GetType() == typeof(Subassembly))
                        {
                            Subassembly sub = (Subassembly)entEvent;
                            pickedSubassembly = sub;
                        }
                        trans.Commit();
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are shown in a message box instead of propagating out of the event
                    // handler.
                    MessageBox.Show(ex.ToString());
                }
            }
            isMonitoring = false;
        }
    }
}
