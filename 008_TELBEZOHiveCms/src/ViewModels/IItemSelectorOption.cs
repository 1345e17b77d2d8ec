// An option of the click-to-pick ItemSelectorDialog: clicking it runs its ApplyCommand
// with the option itself.
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels.ListItems
{
    public interface IItemSelectorOption
    {
        ICommand ApplyCommand { get; }
    }
}
