// Namespaces that the content-dialog view models (content-processor settings, delete content, enter a content
// name) import but from which they bind no type.
namespace TELBEZO.Revit.FamilyPreviewGeneratorData { }
namespace TELBEZO.Revit.DashboardData.Data { }
namespace TELBEZO.Hive.Cms.Shared.Models.Enums { }
namespace TELBEZO.Hive.Cms.Shared.StringUtilities { }
namespace TELBEZO.Hive.Cms.CommandHelpers { }
namespace ESAPI.Web.ViewModels.Base { }
