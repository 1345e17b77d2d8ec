namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The kind of a piece of content: by its file extension (Unknown, RVT, RFA, parsed from the extension),
    /// by the design application it belongs to (Revit, Acad), or by what it holds.
    /// </summary>
    public enum ContentType
    {
        Unknown,
        RVT,
        RFA,

        /// <summary>Revit content: families, projects, views.</summary>
        Revit,

        /// <summary>AutoCAD content: drawings, blocks, palettes, styles.</summary>
        Acad,

        Family,
        Project,
        View,
        Block,
        Palette,
        AcadCore,
        AutocadCommandMacro,
        C3DStyle,
        CIMTemplate,
        DynamoScript,

        /// <summary>A link (shortcut) to a file rather than the file itself.</summary>
        LinkFile,

        /// <summary>A package of files dropped onto the window to be uploaded.</summary>
        Package
    }
}
