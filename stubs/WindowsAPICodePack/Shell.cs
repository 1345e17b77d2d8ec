// Stand-in for Microsoft.WindowsAPICodePack.Shell (WindowsAPICodePack), which the package registry here
// does not serve. Only the members that HIVE CMS calls: ShellFile.FromFilePath, Properties.GetProperty,
// the System.* property keys it reads, and the property values. The values are read from the file
// system (name, size, dates); keys that only Windows' property handlers fill (title, author, ...) have
// no value here.
using System;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>
    /// Dispose does nothing in this stub, unlike the real ShellObject, which releases the native
    /// shell item it holds.
    /// </summary>
    public abstract class ShellObject : IDisposable
    {
        public abstract ShellProperties Properties { get; }

        public virtual void Dispose()
        {
        }
    }

    public class ShellFile : ShellObject
    {
        private readonly ShellProperties _properties;

        private ShellFile(FileInfo file)
        {
            Path = file.FullName;
            _properties = new ShellProperties(file);
        }

        public string Path { get; }

        public override ShellProperties Properties => _properties;

        /// <summary>
        /// The file at the path (an extended-length \\?\ prefix, which takes a full path or \\?\UNC\server\share,
        /// is taken off); throws when it does not exist.
        /// </summary>
        public static ShellFile FromFilePath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (path.StartsWith(@"\\?\", StringComparison.Ordinal))
            {
                path = path.Substring(4);
                if (path.StartsWith(@"UNC\", StringComparison.Ordinal))
                {
                    path = @"\\" + path.Substring(4);
                }
                else if (!System.IO.Path.IsPathRooted(path))
                {
                    throw new ArgumentException("An extended-length path is a full path.", nameof(path));
                }
            }

            var file = new FileInfo(path);
            if (!file.Exists)
            {
                throw new FileNotFoundException("The file does not exist.", path);
            }

            return new ShellFile(file);
        }
    }

    public class ShellProperties
    {
        private readonly FileInfo _file;

        internal ShellProperties(FileInfo file)
        {
            _file = file;
        }

        /// <summary>
        /// Values come from the FileInfo in this stub, refreshed on each call so they match the
        /// file as it is now; the real library asks Windows' property system, which also fills keys
        /// such as Title or Author.
        /// </summary>
        public IShellProperty GetProperty(PropertyKey key)
        {
            _file.Refresh();
            if (key.Equals(SystemProperties.System.DateCreated))
            {
                return new ShellProperty<DateTime?>(key, _file.CreationTime);
            }

            if (key.Equals(SystemProperties.System.DateModified))
            {
                return new ShellProperty<DateTime?>(key, _file.LastWriteTime);
            }

            if (key.Equals(SystemProperties.System.Size))
            {
                return new ShellProperty<ulong?>(key, (ulong)_file.Length);
            }

            if (key.Equals(SystemProperties.System.FileName))
            {
                return new ShellProperty<string>(key, _file.Name);
            }

            // Any key other than the four above gives a string property whose value is null in
            // this stub, whatever type the real property has.
            return new ShellProperty<string>(key, null);
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public interface IShellProperty
    {
        PropertyKey PropertyKey { get; }

        object ValueAsObject { get; }
    }

    public class ShellProperty<T> : IShellProperty
    {
        internal ShellProperty(PropertyKey key, T value)
        {
            PropertyKey = key;
            Value = value;
        }

        public PropertyKey PropertyKey { get; }

        public T Value { get; }

        public object ValueAsObject => Value;
    }

    /// <summary>
    /// A property key: a format id and a property id.
    /// </summary>
    public struct PropertyKey : IEquatable<PropertyKey>
    {
        public PropertyKey(Guid formatId, int propertyId)
        {
            FormatId = formatId;
            PropertyId = propertyId;
        }

        public Guid FormatId { get; }

        public int PropertyId { get; }

        public bool Equals(PropertyKey other) => FormatId == other.FormatId && PropertyId == other.PropertyId;

        public override bool Equals(object obj) => obj is PropertyKey other && Equals(other);

        public override int GetHashCode() => FormatId.GetHashCode() ^ PropertyId;
    }

    public static class SystemProperties
    {
        public static class System
        {
            private static readonly Guid SummaryInformation = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9");
            private static readonly Guid DocumentSummaryInformation = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
            private static readonly Guid Storage = new Guid("B725F130-47EF-101A-A5F1-02608C9EEBAC");

            public static PropertyKey Title => new PropertyKey(SummaryInformation, 2);
            public static PropertyKey Subject => new PropertyKey(SummaryInformation, 3);
            public static PropertyKey Author => new PropertyKey(SummaryInformation, 4);
            public static PropertyKey Keywords => new PropertyKey(SummaryInformation, 5);
            public static PropertyKey Comment => new PropertyKey(SummaryInformation, 6);
            public static PropertyKey ApplicationName => new PropertyKey(SummaryInformation, 18);
            public static PropertyKey Category => new PropertyKey(DocumentSummaryInformation, 2);
            public static PropertyKey Company => new PropertyKey(DocumentSummaryInformation, 15);
            public static PropertyKey DateModified => new PropertyKey(Storage, 14);
            public static PropertyKey DateCreated => new PropertyKey(Storage, 15);
            public static PropertyKey Size => new PropertyKey(Storage, 12);
            public static PropertyKey FileName => new PropertyKey(new Guid("41CF5AE0-F75A-4806-BD87-59C7D9248EB9"), 100);
            public static PropertyKey ProgramName => new PropertyKey(new Guid("E3E0584C-B788-4A5A-BB20-7F5A44C9ACDD"), 2);
            public static PropertyKey NetworkLocation => new PropertyKey(new Guid("28636AA6-953D-11D2-B5D6-00C04FD918D0"), 7);
        }
    }
}
