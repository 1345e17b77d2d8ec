/*
 * Wraps a library as a selectable, checkable list item holding its id and display text; IsShared
 * is always false because its field is only ever set by its initializer.
 */
namespace TELBEZO.Hive.Cms.Models
{
    using TELBEZO.Hive.Cms.Shared.Models;

    public class LibraryItem : SelectableAndCheckableDataItem<Library>
    {
        private readonly bool _isShared = false;

        public bool IsShared { get { return _isShared; } }

        /// <summary>
        /// The library's id.
        /// </summary>
        public System.Guid Id { get; set; }

        public LibraryItem() { }

        public LibraryItem(Library library)
        {
            Id = library.Id;
            IsSelected = false;
            // A library with a null name shows empty text.
            Text = library.Name != null ? library.Name : "";
        }
    }
}
