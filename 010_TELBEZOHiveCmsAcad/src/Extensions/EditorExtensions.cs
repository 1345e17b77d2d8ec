/*
 * Reads the bounding box of the entities in the current space inside a read-only transaction, then
 * sets the editor's current view to that box; only the X and Y of the extents are used, so Z is
 * ignored.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace TELBEZO.Hive.Cms.Acad.Extensions
{
    internal static class EditorExtensions
    {
        /// <summary>
        /// Shows the whole drawing: the document's view is set around the extents of the entities of its current
        /// space (a drawing with none keeps its view).
        /// </summary>
        internal static void ZoomExtents(this Editor editor)
        {
            Database db = editor.Document.Database;
            // The bounds start inverted so that the first entity's extents replace them; if no
            // entity adds its extents, minX stays above maxX.
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    Extents3d extents;
                    // An entity whose extents AutoCAD cannot compute throws a runtime exception,
                    // so it is skipped rather than ending the zoom.
                    try { extents = ((Entity)tr.GetObject(id, OpenMode.ForRead)).GeometricExtents; }
                    catch (Autodesk.AutoCAD.Runtime.Exception) { continue; }
                    minX = Math.Min(minX, extents.MinPoint.X);
                    minY = Math.Min(minY, extents.MinPoint.Y);
                    maxX = Math.Max(maxX, extents.MaxPoint.X);
                    maxY = Math.Max(maxY, extents.MaxPoint.Y);
                }
                tr.Commit();
            }
            if (minX > maxX) { return; }
            ViewTableRecord view = editor.GetCurrentView();
            view.CenterPoint = new Point2d((minX + maxX) / 2, (minY + maxY) / 2);
            // The width and height are floored at 1e-6 so that a single point or a straight line
            // does not give a zero-size view; a line from (0,5) to (10,5) gives width 10 and
            // height 1e-6.
            view.Width = Math.Max(maxX - minX, 1e-6);
            view.Height = Math.Max(maxY - minY, 1e-6);
            editor.SetCurrentView(view);
        }
    }
}
