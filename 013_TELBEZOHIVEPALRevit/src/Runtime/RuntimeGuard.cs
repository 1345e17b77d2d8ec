/*
 * Guard class whose Initialize method, instance constructor and static constructor all have empty
 * bodies and are marked NoInlining, so the JIT keeps each one as its own call.
 */
namespace TELBEZO.HIVE.PAL.Revit.Runtime
{
	internal class RuntimeGuard
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RuntimeGuard()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static RuntimeGuard()
		{
		}

		private static bool initialized;
	}
}
