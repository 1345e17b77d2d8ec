// Namespaces that the AutoCAD element view models (issue 17, slice AcadElements) import but from which they bind
// no type.
namespace TELBEZO.Revit.DashboardData.Models { }
namespace TELBEZO.Hive.Cms.Shared.Commands { }
namespace TELBEZO.Logging.Shared.Models { }
namespace TELBEZO.Util.Shared.Commands { }
namespace TELBEZO.Util.Shared.Dialogs { }
namespace TELBEZO.Util.Shared.Helpers { }
namespace TELBEZO.Util.Shared.Models { }
namespace TELBEZO.Hive.Cms.Resources.Strings { }
namespace TELBEZO.Hive.Cms.UI.Shared.Cache { }
namespace TELBEZO.Hive.Cms.Shared.Acad.Clients { }
namespace TELBEZO.Hive.Cms.Container { }
namespace TELBEZO.Revit.FamilyPreviewGenerator { }
