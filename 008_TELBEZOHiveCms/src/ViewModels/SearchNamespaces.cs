// Namespaces that the search screen's view model (issue 17, slice Search) imports but from which it binds no type
// (they are the other product's).
namespace TELBEZO.Hive.Cms.Framework { }
namespace TELBEZO.Hive.Cms.Shared.Enum { }
namespace TELBEZO.Accounts.Shared.Models.Authorization { }
namespace TELBEZO.Analytics.Models { }
namespace TELBEZO.Revit.PreviewGenerator { }
namespace TELBEZO.Util.AsyncTools { }
namespace TELBEZO.Util.WindowTools { }
