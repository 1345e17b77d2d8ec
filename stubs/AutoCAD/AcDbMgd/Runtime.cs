// Stand-in for AutoCAD's runtime types (AcDbMgd.dll), written for this project.
using System;
using System.Reflection;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// An add-in's application: the host calls Initialize when it loads the add-in and Terminate when it quits.
    /// </summary>
    public interface IExtensionApplication
    {
        void Initialize();

        void Terminate();
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        Session = 0x200000
    }

    /// <summary>
    /// Marks a method as the command of its name, which the host runs when the name is typed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
            : this(null, globalName, null, CommandFlags.Modal)
        {
        }

        public CommandMethodAttribute(string globalName, CommandFlags flags)
            : this(null, globalName, null, flags)
        {
        }

        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags)
            : this(groupName, globalName, null, flags)
        {
        }

        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GroupName = groupName;
            GlobalName = globalName;
            LocalizedNameId = localizedNameId;
            Flags = flags;
        }

        public string GroupName { get; }

        public string GlobalName { get; }

        public string LocalizedNameId { get; }

        public CommandFlags Flags { get; }
    }

    public enum ErrorStatus
    {
        OK = 0,
        NotApplicable = 3,
        NullObjectId = 4,
        InvalidInput = 5,
        KeyNotFound = 60,
        FileNotFound = 80,
        DuplicateRecordName = 96,
        WasErased = 5100,
        NotOpenForWrite = 5003,
        NoDatabase = 3003,
        InvalidDwgVersion = 5031,
        UserBreak = -5001,
        WrongObjectType = 5004,
        WrongDatabase = 5005,
        AlreadyInDb = 5006,
        NotInDatabase = 5007,
        InvalidExtents = 5008,
        SelfReference = 5009
    }

    /// <summary>
    /// An AutoCAD error, with its status.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus)
            : this(errorStatus, errorStatus.ToString())
        {
        }

        public Exception(ErrorStatus errorStatus, string message)
            : base(message)
        {
            ErrorStatus = errorStatus;
        }

        public ErrorStatus ErrorStatus { get; }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public static class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }

    /// <summary>
    /// AutoCAD's module loader: here only the product's language.
    /// </summary>
    public sealed class DynamicLinker
    {
        internal DynamicLinker()
        {
        }

        /// <summary>
        /// The language of the product as a Windows locale id (1033, English - United States, unless the host sets another).
        /// </summary>
        public int ProductLcid { get; internal set; } = 1033;
    }

    /// <summary>
    /// Loads .NET add-in modules as NETLOAD does.
    /// </summary>
    public static class ExtensionLoader
    {
        /// <summary>
        /// Loads the module (a full path, or a file found as AutoCAD finds support files); null when there is no such file.
        /// The host initializes a module once, as it is loaded into the process.
        /// </summary>
        public static Assembly Load(string fileName)
        {
            var path = DatabaseServices.HostApplicationServices.Current.Find(fileName, null);
            return path == null ? null : Assembly.LoadFrom(path);
        }
    }

    /// <summary>
    /// The registry as AutoCAD's API offers it.
    /// </summary>
    public static class Registry
    {
        public static Microsoft.Win32.RegistryKey LocalMachine => Microsoft.Win32.Registry.LocalMachine;
    }
}
