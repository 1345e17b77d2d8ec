using System;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// The elements of a drawing file as the AutoCAD add-in reads them (the drawing elements to upload).
    /// </summary>
    public partial class AcadDesignApplication
    {
        /// <summary>GET ?filename=: the drawing's blocks, Civil 3D assemblies and styles (AcadElementsFromDwg).</summary>
        public const string DocumentElementsRoute = "api/acad/documents/elements";

        /// <summary>
        /// The blocks, assemblies and styles of the drawing file, read by the AutoCAD add-in; the lists of an element
        /// kind the drawing lacks may be null.
        /// </summary>
        public Task<AcadElementsFromDwg> GetDrawingElementsAsync(string filename)
        {
            return Get<AcadElementsFromDwg>($"{DocumentElementsRoute}?filename={Uri.EscapeDataString(filename ?? string.Empty)}");
        }
    }
}
