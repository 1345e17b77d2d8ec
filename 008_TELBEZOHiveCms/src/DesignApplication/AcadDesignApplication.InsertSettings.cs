using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.SharedProps.Acad;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// What the AutoCAD content processor (block insert settings) reads of a drawing through the AutoCAD add-in's web
    /// API (010 DocumentsController, "api/acad/documents").
    /// </summary>
    public partial class AcadDesignApplication
    {
        /// <summary>GET ?filename=: the layers of the drawing file (name, colour, linetype, lineweight).</summary>
        public const string DocumentLayerPropsRoute = "api/acad/documents/layerprops";

        /// <summary>
        /// The layers of the drawing file, as the add-in reads them (their ByLayer values not yet set).
        /// </summary>
        public Task<List<CmsAcadLayerProps>> GetDocumentLayerPropsAsync(string filename)
        {
            return Get<List<CmsAcadLayerProps>>($"{DocumentLayerPropsRoute}?filename={Uri.EscapeDataString(filename ?? string.Empty)}");
        }
    }
}
