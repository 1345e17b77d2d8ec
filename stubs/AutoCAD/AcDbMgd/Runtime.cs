// Stand-in for AutoCAD's runtime types (AcDbMgd.dll), written for this project.
using System;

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
        UserBreak = -5001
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
