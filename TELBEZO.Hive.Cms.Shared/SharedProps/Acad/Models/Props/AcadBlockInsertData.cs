using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.SharedProps.Acad.Models.Props
{
    /// <summary>
    /// A block to insert into the active drawing, as HIVE CMS sends it to the AutoCAD add-in: the block's
    /// insert data.
    /// </summary>
    public class AcadBlockInsertData : BlockInsertData
    {
    }
}
