using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// What the AutoCAD add-in read of a file for upload: the category it goes under and the insert
    /// data of the kind of content it holds. Only the insert data of that kind is set; the others
    /// stay null.
    /// </summary>
    public class AcadData
    {
        /// <summary>
        /// The id of the AutoCAD category on the server.
        /// </summary>
        public int CategoryId { get; set; }

        public AssemblyInsertData AssemblyInsertData { get; set; }

        public SubassemblyInsertData SubassemblyInsertData { get; set; }

        public BlockInsertData BlockInsertData { get; set; }

        public AcadPaletteCatalog PaletteCatalog { get; set; }

        public CommandMacroInsertData CommandMacroProps { get; set; }

        public C3DStyleInsertData C3DStyleInsertData { get; set; }
    }
}
