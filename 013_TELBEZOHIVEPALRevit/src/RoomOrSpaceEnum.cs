/*
 * Chooses between Room, value zero, and Space, value one.
 */
namespace TELBEZO.HIVE.PAL.Revit
{
	public enum RoomOrSpaceEnum
	{
		Room,
		Space
	}
}
