// Namespaces that the core's files import but from which no type is bound yet (of this program and of the
// shared assemblies); their types are added beside their users once a body needs one.
namespace TELBEZO.Hive.Cms.Filepaths { }
namespace TELBEZO.Hive.Cms.FileReader { }
namespace TELBEZO.Hive.Cms.Network { }
namespace TELBEZO.Hive.Cms.DataOperations { }
namespace TELBEZO.Hive.Cms.Features.Cad.Views { }
namespace TELBEZO.Hive.Cms.Shared.Constants.Enums { }
namespace TELBEZO.Hive.Cms.Shared.Enums { }
namespace TELBEZO.Hive.Cms.Shared.Extensions { }
namespace TELBEZO.Hive.Cms.Shared.Identifiers { }
namespace TELBEZO.Hive.Cms.Shared.Factories { }
namespace TELBEZO.Hive.Cms.Shared.Interfaces { }
namespace TELBEZO.Hive.Cms.Shared.Dto { }
namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Responses { }
namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Extensions { }
namespace TELBEZO.Hive.Cms.UI.Shared.ConfigSection { }
namespace TELBEZO.Hive.Cms.UI.Shared.Network { }
namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Queries { }
namespace TELBEZO.Hive.Cms.UI.Shared.Revit.CommandHandlers { }
namespace TELBEZO.Revit.Configuration { }
namespace TELBEZO.Revit.FamilyPreviewGeneratorUI { }
