/*
 * Holds one element's data row: identifiers, workset, level, category, two free-text descriptions
 * and a numeric value, with a factory that builds a row from a viewport record.
 */
using Autodesk.Revit.DB;
using System;

namespace TELBEZO.HIVE.PAL.Revit
{
    public class MyItem
    {
        public Guid ID { get; set; }
        public string ItemGuid { get; set; }
        public string Workset { get; set; }
        public string LevelName { get; set; }
        public long ElementId { get; set; }
        public string ElementName { get; set; }
        public string CategoryName { get; set; }
        public string Descr1 { get; set; }
        public string Descr2 { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Copies only the viewport's view id into ElementId, so every other field keeps its
        /// constructor default.
        /// </summary>
        public static MyItem FromMyVport(MyVport vp)
        {
            return new MyItem { ElementId = vp.ViewId };
        }


        public MyItem()
            : base()
        {
            // String fields start empty rather than null; ID, ElementId and Value keep their zero
            // defaults.
            ItemGuid = string.Empty;
            Workset = string.Empty;
            LevelName = string.Empty;
            ElementName = string.Empty;
            CategoryName = string.Empty;
            Descr1 = string.Empty;
            Descr2 = string.Empty;
        }
    }
}
