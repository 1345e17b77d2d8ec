// Namespaces that the content details view model (issue 17, slice Details) imports but from which it binds no type.
namespace TELBEZO.Hive.Cms.Service { }
namespace TELBEZO.Hive.Cms.Shared.Api.Services { }
