/*
 * Holds a viewport on a sheet: its own id, the view and sheet ids, sheet and detail labels, and
 * the view's name and type, with a combined label.
 */
using Autodesk.Revit.DB;


namespace TELBEZO.HIVE.PAL.Revit
{
    public class MyVport
    {
        public long VportId { get; set; }
        public long ViewId { get; set; }
        public long SheetId { get; set; }
        public string SheetNumber { get; set; }
        public string SheetName { get; set; }
        public string DetailNumber { get; set; }
        public string DetailTitle { get; set; }
        public string ViewName { get; set; }
        public string ViewType { get; set; }

        public string ViewTypeAndName {
            get
            {
                // Type "Section" and name "A" yield "Section : A".
                return ViewType + " : " + ViewName; 
            }
        }

        public MyVport()
            : base()
        {
            // The sheet and detail strings are not set here, so they stay null.
            ViewName = string.Empty;
            ViewType = string.Empty;
        }
    }
}
