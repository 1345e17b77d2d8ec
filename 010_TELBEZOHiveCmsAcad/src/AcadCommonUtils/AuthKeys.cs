/*
 * Supplies the key string that AcadTask.SetAcadContext and DropAcadContext compare against their
 * argument.
 */
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
	internal class AuthKeys
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string AuthKey_SetAcadContext()
		{
			return "<AUTH_KEY_PLACEHOLDER>";
		}
	}
}
