// Namespaces that the attachment view models (add a link) and the attachments view import but from which they
// bind no type.
namespace TELBEZO.Hive.Cms.Commands { }
namespace Microsoft.WindowsAPICodePack.Dialogs { }
