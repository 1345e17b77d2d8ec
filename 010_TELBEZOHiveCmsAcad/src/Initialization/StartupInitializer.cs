/*
 * Provides a static Initialize entry point marked NoInlining, so every call to it remains a real
 * method call.
 */
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Acad.Initialization
{
	internal class StartupInitializer
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}
	}
}
