/*
 * Base for the content detail parts, refreshed from the details and the organization's settings.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IContentDetailComponentViewModel : IViewModelBase
    {
        Task UpdateViewModelAsync(ContentDetails content, OrganizationSettings organizationSettings);
    }
}
