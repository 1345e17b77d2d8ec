/*
 * A selectable item with a name and display text. Each constructor sets only the one value it
 * takes.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public class SelectableNamedItem : ISelectableItem
    {
        #region Properties

        public bool IsSelected { get; set; }
        public string Name { get; set; }

        #endregion

        public SelectableNamedItem()
        {
        }

        public SelectableNamedItem(string name)
        {
            Name = name;
        }

        /// <summary>
        /// What the list shows for the item.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Name and Description are left null here. Only the selection state is set.
        /// </summary>
        public SelectableNamedItem(bool isSelected)
        {
            IsSelected = isSelected;
        }
    }
}
