namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Routes of the AutoCAD add-in's web API (010: DocumentsController "api/acad/documents",
    /// AcadCoreController "api/acad/core", Civil3DStyleController "api/c3d/styles",
    /// DesignApplicationController "api/design-application"), relative to the add-in's base
    /// address. Where the add-in serves the operation the value is its route; the others (marked
    /// "not served") follow the add-in's prefixes and have no controller yet.
    /// </summary>
    public static class AcadApiConstants
    {
        /// <summary>Not served: FileOpenRequest in, AcadFileData out.</summary>
        public const string FILE_OPEN = "api/acad/documents/open";

        /// <summary>Served by 010 as a GET (AcadDesignApplication.WebApi.cs POSTs it).</summary>
        public const string FILE_CLOSE = "api/design-application/close";

        /// <summary>Not served.</summary>
        public const string FILE_SAVE = "api/acad/documents/save";

        /// <summary>Not served.</summary>
        public const string DESIGN_MENU_FILTER_LIST = "api/acad/designmenu/filterlist";

        /// <summary>Not served; takes ?blockToPick=.</summary>
        public const string DESIGN_MENU_NODES = "api/acad/designmenu/nodes";

        /// <summary>Not served; takes ?blockToPick=, answers the image bytes.</summary>
        public const string DESIGN_MENU_NODE_IMAGE = "api/acad/designmenu/nodes/image";

        /// <summary>Served (POST, ProcessC3DStyleRequest).</summary>
        public const string PROCESS_C3D_STYLE = "api/c3d/styles/process";

        /// <summary>Served (POST; the add-in reads a LoadC3DStyleRequest).</summary>
        public const string INSERT_C3D_STYLE = "api/c3d/styles/load";

        /// <summary>Not served.</summary>
        public const string ADD_ZONES_TO_ALIGNMENT = "api/c3d/alignments/zones";

        /// <summary>Served (POST; the add-in reads a LoadAcadBlockRequest).</summary>
        public const string INSERT_BLOCK = "api/acad/documents/blocks/load";

        /// <summary>Not served.</summary>
        public const string SHOW_SETTINGS_FORM = "api/acad/core/settingsform";

        /// <summary>Served (GET, true when a drawing is active).</summary>
        public const string DESIGN_APP_READY = "api/design-application/available";
    }
}
