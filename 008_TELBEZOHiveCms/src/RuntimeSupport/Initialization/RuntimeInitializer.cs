/*
 * The static constructor runs fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf when the type is
 * first touched. Initialize has an empty body, so calling it only makes sure that static
 * constructor has run before the caller goes on.
 */
using System.Runtime.CompilerServices;
using System.Reflection.Emit;

namespace RuntimeSupport.Initialization
{
    internal partial class RuntimeInitializer
    {
        private static bool isInitialized;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RuntimeInitializer()
        {
            nymMZc3bLblYvACUQ9Hu(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RuntimeInitializer()
        {
            fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf();
        }
    }
}
