/*
 * Loads family types, and LoadMoreFamilyTypes fetches further ones.
 */
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    internal interface IRevitFamilyTypesSelectorViewModel
    {
        Task LoadFamilyTypes();
        Task LoadMoreFamilyTypes();
    }
}
