/*
 * An item whose selected state can be read and set.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public interface ISelectableItem
    {
        bool IsSelected { get; set; }
    }
}
