// Namespaces that the saved-search, group/user selector and invite-user view models and views import but from which
// they bind no type.
namespace Infragistics.Controls.Editors { }
namespace TELBEZO.Client.Shared.Tools { }
namespace TELBEZO.Hive.Cms.Shared.Net { }
namespace TELBEZO.Hive.Cms.Views.Dashboards { }
namespace TELBEZO.Hive.Cms.Repositories { }
namespace TELBEZO.Analytics.Operations { }
namespace TELBEZO.Util.DebugTools.BaseClasses { }
namespace TELBEZO.Util.LoggingTools.LoggingBaseClasses { }
