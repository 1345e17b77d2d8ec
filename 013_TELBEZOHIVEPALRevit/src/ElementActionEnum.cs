/*
 * Names three element change kinds, numbered from zero in order: Added, Deleted, Modified.
 */
namespace TELBEZO.HIVE.PAL.Revit
{
	public enum ElementActionEnum
	{
		Added,
		Deleted,
		Modified
	}
}
