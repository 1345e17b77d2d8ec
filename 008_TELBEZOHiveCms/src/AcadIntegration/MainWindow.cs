using System.Windows;

namespace TELBEZO.Hive.Cms.AcadIntegration
{
    /// <summary>
    /// The CMS window that works with one AutoCAD drawing; AcadDocData names that drawing's
    /// AutoCAD window. Only the part the content opener reads.
    /// </summary>
    public class MainWindow : Window
    {
        public AcadDocumentWindowData AcadDocData { get; set; }
    }

    /// <summary>
    /// The AutoCAD window a CMS window works with.
    /// </summary>
    public class AcadDocumentWindowData
    {
        /// <summary>
        /// The title of the AutoCAD window of the drawing.
        /// </summary>
        public string WindowTitle { get; set; }
    }
}
