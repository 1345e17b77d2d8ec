/*
 * Fills static delegate fields at run time by resolving a type and its target methods from raw
 * metadata tokens in this assembly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace DelegateProxy {
    internal class DelegateProxyResolver
    {
		internal delegate void ObjectHandler(object o);

		internal static Module ManifestModule;

        static DelegateProxyResolver()
        {
            ManifestModule = typeof(DelegateProxyResolver).Assembly.ManifestModule;
        }

        internal static void ResolveDelegateFields(int typemdt)
        {
            // Adds the ECMA-335 TypeDef table tag to the given row number.
            Type type = ManifestModule.ResolveType(33554432 + typemdt);
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                // Each field's own token, shifted by this constant, names its target method.
                MethodInfo value = (MethodInfo)ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, value));
            }
        }
	}
}
