/*
 * A selectable item with an integer id and a name. It starts unselected unless the caller sets
 * IsSelected.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public class SelectableNamedIdItem : ISelectableItem
	{
        #region Properties

		public bool IsSelected { get; set; }
        public int Id{ get; set; }
        public string Name { get; set; }
        #endregion

        public SelectableNamedIdItem()
        {
        }

        public SelectableNamedIdItem(int id, string name)
        {
            Id = id;
            Name = name;
        }
	}
}
