// Desktop-internal namespaces that the core's files import (ContentOpener: Filepaths, FileReader;
// DesignApplication/: Network, DataOperations, Features.Cad.Views) but from which no type is bound
// yet; their types are added here, beside their users, once a body needs one.
namespace TELBEZO.Hive.Cms.Filepaths { }
namespace TELBEZO.Hive.Cms.FileReader { }
namespace TELBEZO.Hive.Cms.Network { }
namespace TELBEZO.Hive.Cms.DataOperations { }
namespace TELBEZO.Hive.Cms.Features.Cad.Views { }
