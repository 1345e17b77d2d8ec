/*
 * Holds a view's id, name, type, level and phase, plus a label joining type and name.
 */
using Autodesk.Revit.DB;


namespace TELBEZO.HIVE.PAL.Revit
{
    public class MyView
    {
        public long ElementId { get; set; }
        public string Name { get; set; }
        public string ViewType { get; set; }
        public string LevelName { get; set; }
        public string PhaseName { get; set; }

        public string ViewTypeAndName
        {
            get
            {
                // For example, type "Floor Plan" and name "Level 1" give "Floor Plan : Level 1".
                return ViewType + " : " + Name;
            }
        }

     

        public MyView()
            : base()
        {
            // LevelName and PhaseName are not set here, so they stay null.
            Name = string.Empty;
            ViewType = string.Empty;
        }
    }
}
