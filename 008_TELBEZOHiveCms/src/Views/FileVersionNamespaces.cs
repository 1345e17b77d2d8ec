// The namespace that the file version dialog (issue 17, slice FileVersion) imports but from which it binds no type.
namespace TELBEZO.Hive.Cms.Presenters { }
