// Namespaces that the Revit loading-option view models (issue 17, slice RevitSelectors) import but from which
// they bind no type.
namespace TELBEZO.Hive.Cms.Common { }
namespace TELBEZO.Hive.Cms.UI.Shared.Commands { }
namespace TELBEZO.Hive.Cms.ViewModels.ListItems { }
