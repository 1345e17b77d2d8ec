namespace TELBEZO.Hive.Cms.Shared.Constants
{
    /// <summary>Routes of the AutoCAD add-in's local Web API, relative to the add-in's base address.</summary>
    public static class AcadApiConstants
    {
        public const string FILE_OPEN = "api/acad/documents/open";
        public const string FILE_CLOSE = "api/acad/documents/close";
        public const string FILE_SAVE = "api/acad/documents/save";
        public const string DESIGN_MENU_FILTER_LIST = "api/acad/designmenu/filters";
        public const string DESIGN_MENU_NODES = "api/acad/designmenu/nodes";
        public const string DESIGN_MENU_NODE_IMAGE = "api/acad/designmenu/nodes/image";
        public const string PROCESS_C3D_STYLE = "api/c3d/styles/process";
        public const string INSERT_C3D_STYLE = "api/c3d/styles/load";
        public const string ADD_ZONES_TO_ALIGNMENT = "api/c3d/alignments/zones";
        public const string INSERT_BLOCK = "api/acad/documents/blocks/load";
        public const string SHOW_SETTINGS_FORM = "api/acad/settings/show";
        public const string DESIGN_APP_READY = "api/design-application/ready";
    }
}
