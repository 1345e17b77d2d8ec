// Namespaces that the content-version selector, the feedback dialog (issue 17, slice VersionsFeedback) import but
// from which they bind no type.
namespace TELBEZO.Hive.Cms.Shared.Commands { }
namespace TELBEZO.Client.Shared.Services.Files { }
