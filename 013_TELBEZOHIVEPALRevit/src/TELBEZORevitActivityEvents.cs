/*
 * Names document activity events, with Init and Complete stages for save, sync and view.
 */
using TELBEZO.PAL.Shared;

namespace TELBEZO.HIVE.PAL.Revit
{
	public enum TELBEZORevitActivityEvents
	{
		Open,
		Close,
		SaveInit,
		SaveComplete,
		SyncInit,
		SyncComplete,
		ViewInit,
		ViewComplete,
		Changed
	}
}
