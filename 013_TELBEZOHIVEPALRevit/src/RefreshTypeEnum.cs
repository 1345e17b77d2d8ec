/*
 * Three refresh kinds: startup, sync or save, and warnings only.
 */
namespace TELBEZO.HIVE.PAL.Revit
{
	public enum RefreshTypeEnum
	{
		Startup,
		SyncOrSave,
		WarningsOnly
	}
}
