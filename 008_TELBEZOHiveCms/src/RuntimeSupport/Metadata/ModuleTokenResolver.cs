/*
 * Turns metadata tokens of this assembly's first module into runtime type and field handles. The
 * static constructor finds that module once: it goes from this type's handle to its Type, then to
 * its assembly, the assembly's modules, and the first module's handle, which it stores in
 * moduleHandle. GetTypeHandle and GetFieldHandle then read from that stored handle. The small
 * wrappers take and return object, so callers can pass values along untyped.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Reflection.Emit;

namespace RuntimeSupport.Metadata
{
    internal partial class ModuleTokenResolver
    {
        internal static System.ModuleHandle moduleHandle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            // The token is passed to the runtime as given, with no check here that it names a type
            // in this module.
            return moduleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeFieldHandle GetFieldHandle(int token)
        {
            return moduleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleTokenResolver()
        {
            UAnUHr3beeARwl1uEMLN(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleTokenResolver()
        {
            // GetModules returns an array that is cast to object[] here; index 0 is the first
            // module of the assembly that holds this type.
            moduleHandle = GetModuleHandle(((object[])GetModules(GetTypeFromHandle(typeof(ModuleTokenResolver).TypeHandle).Assembly))[0]);
        }
        /// <summary>
        /// Constant results returned from a call that the NoInlining attribute keeps the JIT from
        /// inlining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
        {
            return Type.GetTypeFromHandle(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetModules(object a)
        {
            return ((Assembly)a).GetModules();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ModuleHandle GetModuleHandle(object a)
        {
            return ((Module)a).ModuleHandle;
        }
    }
}
