/*
 * Holds the id, function name, category and file path of one LISP element.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using TELBEZO.Hive.Cms.Shared.Acad.Models;

    #endregion

    public class LispElementData
    {
        #region Properties

        public int ElementId { get; set; }
        public string FunctionName { get; set; }
        public AcadCategory Category { get; set; }
        public string FilePath { get; set; }

        #endregion

        public LispElementData()
        {
        }

        /// <summary>
        /// Category is not set here and keeps its default value.
        /// </summary>
        public LispElementData(int elementId, string functionName, string filePath)
        {
            ElementId = elementId;
            FunctionName = functionName;
            FilePath = filePath;
        }
    }
}
