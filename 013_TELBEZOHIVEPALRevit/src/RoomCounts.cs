/*
 * Tallies rooms as placed, not placed or not enclosed.
 */
using Autodesk.Revit.DB;

namespace TELBEZO.HIVE.PAL.Revit
{
    public class RoomCounts
    {
        public int Placed;
        public int NotPlaced;
        public int NotEnclosed;
    }
}
