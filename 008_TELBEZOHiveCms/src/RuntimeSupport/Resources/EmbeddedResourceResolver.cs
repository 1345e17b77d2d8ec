/*
 * Lets resources of this assembly be found in a second assembly. Register subscribes
 * OnResourceResolve to AppDomain.ResourceResolve. When the runtime cannot find a manifest
 * resource, that handler returns resourceAssembly if the name is listed in resourceNames, and null
 * otherwise. GetManifestResourceNames merges the names of both assemblies, but only for the one
 * assembly it checks for. Both paths call cpP34hQpuF first while isInitialized is false, and the
 * remaining static methods each wrap a single library call behind object parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Reflection.Emit;

namespace RuntimeSupport.Resources
{
    internal partial class EmbeddedResourceResolver
    {
        /// <summary>
        /// Names that resourceAssembly can supply. It is typed object, so each use casts it; the
        /// static constructor sets it to an empty string array.
        /// </summary>
        private static object resourceNames;

        /// <summary>
        /// The assembly holding the extra resources, null after the static constructor. It must
        /// hold an assembly by the time GetManifestResourceNames merges names, since its names are
        /// read directly.
        /// </summary>
        private static object resourceAssembly;

        /// <summary>
        /// Checked before each lookup; while it is false, cpP34hQpuF is called first.
        /// </summary>
        private static bool isInitialized;

        /// <summary>
        /// Set by the first Register call. Later calls see it and skip creating another instance,
        /// which would subscribe the handler a second time and make it run twice per failed lookup.
        /// </summary>
        private static bool isRegistered;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string[] GetManifestResourceNames(object a)
        {
            // Only the assembly whose type is resolved from this fixed type token gets merged
            // names. For any other assembly, the call returns that assembly's own list.
            if ((Assembly)a == Type.GetTypeFromHandle(RuntimeSupport.Metadata.ModuleTokenResolver.GetTypeHandle(33555356)).Assembly)
            {
                // The set-up step runs before the first merged read while isInitialized is false.
                if (!isInitialized)
                {

                    cpP34hQpuF();

                }

                // Own names come first, then those of resourceAssembly, with duplicates kept. For
                // example, two own names and three extra names give a five-entry array in that
                // order.
                List<string> list = new List<string>();

                list.AddRange(((Assembly)a).GetManifestResourceNames());
                list.AddRange(((Assembly)resourceAssembly).GetManifestResourceNames());

                return list.ToArray();

            }

            return ((Assembly)a).GetManifestResourceNames();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Assembly OnResourceResolve(object a, object c)
        {
            // The same set-up check as in GetManifestResourceNames is needed here, because the
            // runtime can raise this event before that method has been called.
            if (!isInitialized)
            {
                cpP34hQpuF();
            }
            // For ResourceResolve, the event carries the name of the manifest resource that was
            // not found.
            string name = ((ResolveEventArgs)c).Name;
            // Each stored name is compared with ordinal, case-sensitive string equality. With the
            // empty array from the static constructor, the loop does not run and null is returned.
            for (int i = 0; i < ((Array)resourceNames).Length; i++)
            {
                if ((string)((object[])resourceNames)[i] == name)
                {
                    // The whole assembly is returned, and the runtime then looks the resource up
                    // in it by the same name.
                    return (Assembly)resourceAssembly;
                }
            }
            // Null tells the runtime that this handler has no assembly for the name.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmbeddedResourceResolver()
        {
            // The handler is a static method and the instance is not stored, so each new instance
            // only adds one more subscription. Register is what limits this to one.
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(OnResourceResolve);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Register()
        {
            if (!isRegistered)
            {
                isRegistered = true;
                // The instance is created only for the subscription its constructor makes, and is
                // then dropped.
                new EmbeddedResourceResolver();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static EmbeddedResourceResolver()
        {
            // Start state: no names to match, no resource assembly, not set up and not registered.
            resourceNames = new String[0];
            resourceAssembly = null;
            isInitialized = false;
            isRegistered = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
        {
            return Type.GetTypeFromHandle(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManifestResourceStream(object a, object c)
        {
            // Returns null when the assembly has no resource of that name, so callers must handle
            // that case.
            return ((Assembly)a).GetManifestResourceStream((string)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseStream(object a)
        {
            // The reader's underlying stream is returned as object, ready to pass to SetPosition
            // and GetLength.
            return ((BinaryReader)a).BaseStream;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPosition(object a, long c)
        {
            ((Stream)a).Position = c;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetLength(object a)
        {
            return ((Stream)a).Length;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadBytes(object a, int c)
        {
            // ReadBytes returns fewer than c bytes when the stream ends early, so callers must
            // check the length of the array.
            return ((BinaryReader)a).ReadBytes(c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Decode(object a)
        {
            return EmbeddedResourceResolver.ResourceDecoder.Decode(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadAssembly(object a)
        {
            // Loads an assembly from an image held in memory; an invalid image makes Assembly.Load
            // throw BadImageFormatException.
            return Assembly.Load((byte[])a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceNames(object a)
        {
            // Returns only the assembly's own names, unlike GetManifestResourceNames above, which
            // merges in the names of resourceAssembly.
            return ((Assembly)a).GetManifestResourceNames();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue()
        {
            // A constant result from a call that NoInlining keeps out of line.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse()
        {
            return false;
        }
        internal class ResourceDecoder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static uint HashBuffer(void* a, uint c)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static void FillBuffer(uint a, void* c, uint d)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static bool CompareBuffers(void* a, void* c, uint d)
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static bool MatchesBuffer(void* a, object c)
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static void SetBuffer(void* a, byte c, uint d)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static void CopyBuffer(void* a, void* c, uint d)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static void CopyToBuffer(void* a, object c)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static void CopyBytes(byte* a, byte* c, uint d)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static uint ReadBlock(object a, uint c, EmbeddedResourceResolver.ardqrv2ug1P39ePUfV d)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static uint GetLengthPrefix(object a)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static uint GetDecodedLength(object a, uint c)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static uint DecodeBlock(object a, uint c, object d, uint e)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static uint DecodeInto(object a, uint c, object d)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static byte[] DecodeCore(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] Unpack(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] Decompress(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] Decrypt(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] Decode(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] DecodeRange(object a, uint c, uint d)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static byte[] DecodeFrom(object a, uint c)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ResourceDecoder()
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object CreateState()
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Combine(object a, object c)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            unsafe private static uint ReadBlockCore(object a, uint c, EmbeddedResourceResolver.ardqrv2ug1P39ePUfV d)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint GetSize(object a)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeArray(object a, RuntimeFieldHandle c)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object OpenFile(object a, FileMode c, FileAccess d, FileShare e)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static long GetStreamLength(object a)
            {
                return 0L;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ReadStream(object a, object c, int d, int e)
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseStream(object a)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetAssemblyLocation(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetDirectory(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetFileName(object a)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint ToUInt32(int a)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object DecodeRangeCore(object a, uint c, uint d)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object DecodeFromCore(object a, uint c)
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint DecodeBlockCore(object a, uint c, object d, uint e)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint GetDecodedLengthCore(object a, uint c)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static uint DecodeIntoCore(object a, uint c, object d)
            {
                return 0u;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Reset()
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void Release(object a)
            {
            }
            /// <summary>
            /// Runs fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf before any member of this
            /// nested class is first used.
            /// </summary>
            static ResourceDecoder()
            {
                fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.QZ27eK9Zf();
            }
        }
    }
}
