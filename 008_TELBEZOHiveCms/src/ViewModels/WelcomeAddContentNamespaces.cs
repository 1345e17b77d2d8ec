// Namespaces that the welcome screen and the add-content view (issue 17, slice WelcomeAddContent) import but
// from which they bind no type.
namespace TELBEZO.Revit.Configuration.Library { }
