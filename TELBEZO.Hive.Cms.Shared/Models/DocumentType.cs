namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The kind of document open in a design application, or the kind of document a piece of content is.
    /// </summary>
    public enum DocumentType
    {
        Family,
        Project,
        Undefined,
        DWG,

        /// <summary>An AutoCAD drawing.</summary>
        AcadD,

        /// <summary>An AutoCAD Civil 3D drawing.</summary>
        AcadC,

        /// <summary>An AutoCAD drawing made from a Revit document.</summary>
        AcadDRvt,

        /// <summary>A Revit project.</summary>
        RevitP,

        /// <summary>A Revit family.</summary>
        RevitF
    }
}
