using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.ViewModels.Factories
{
    /// <summary>
    /// The preview formats each Revit version can export (Revit's ImageFileType): 2016 has the raster formats only,
    /// 2017 and later add TARGA. Each call gives new items, so selections are not shared.
    /// </summary>
    public static class ExportFormatViewModelFactory
    {
        public static IEnumerable<ExportFormatViewModel> ExportFormatItemsForRevit2016 => new List<ExportFormatViewModel>
        {
            new ExportFormatViewModel("PNG", ".png", true),
            new ExportFormatViewModel("JPEG", ".jpg"),
            new ExportFormatViewModel("BMP", ".bmp"),
            new ExportFormatViewModel("TIFF", ".tif"),
        };

        public static IEnumerable<ExportFormatViewModel> ExportFormatItemsForRevit2017AndUp => new List<ExportFormatViewModel>
        {
            new ExportFormatViewModel("PNG", ".png", true),
            new ExportFormatViewModel("JPEG", ".jpg"),
            new ExportFormatViewModel("BMP", ".bmp"),
            new ExportFormatViewModel("TIFF", ".tif"),
            new ExportFormatViewModel("TARGA", ".tga"),
        };
    }
}
