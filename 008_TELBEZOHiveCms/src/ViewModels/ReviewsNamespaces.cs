// Namespaces that the review view models and views (issue 17, slice Reviews) import but from which they bind no type.
namespace TELBEZO.Hive.Cms.Shared.Routes { }
namespace TELBEZO.Hive.Cms.Shared.Messages { }
namespace TELBEZO.Hive.Cms.Shared.Params { }
namespace TELBEZO.Hive.Cms.UI.Shared.DataTransferObjects.Requests { }
namespace TELBEZO.Hive.Cms.UI.Shared.Commands { }
namespace TELBEZO.Hive.Cms.Views.Properties { }
namespace Infragistics.Windows.Themes { }
