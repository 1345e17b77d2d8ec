/*
 * An item whose checked state can be read and set.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public interface ICheckableItem
    {
        bool IsChecked { get; set; }
    }
}
