using Autodesk.Revit.DB;

namespace TELBEZO.Hive.Cms.Revit
{
    /// <summary>
    /// Holds one viewport type's settings as they were before the fix (its title as the fix set it,
    /// where it set one), for use by the restore methods.
    /// </summary>
    internal class ViewportFix
    {
        private string _name;
        private ElementId _typeId;
        private bool _titleChanged;
        /// <summary>
        /// Raw show-label parameter value, written back unchanged on restore.
        /// </summary>
        private int _showLabel;
        private string _title;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public ElementId TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        public bool TitleChanged
        {
            get { return _titleChanged; }
            set { _titleChanged = value; }
        }

        public int ShowLabel
        {
            get { return _showLabel; }
            set { _showLabel = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// This constructor leaves Title null, and a null Title never matches the title text in the
        /// name-and-title restore lookups.
        /// </summary>
        public ViewportFix(string name, ElementId typeId, int showLabel, bool titleChanged)
        {
            Name = name;
            TypeId = typeId;
            TitleChanged = titleChanged;
            ShowLabel = showLabel;
        }

        public ViewportFix()
        {
        }
    }
}
