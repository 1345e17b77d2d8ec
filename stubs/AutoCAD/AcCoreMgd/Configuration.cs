// Stand-in for AutoCAD's user profile settings (AcCoreMgd.dll), written for this project: the current profile is a
// tree of sections with named values, kept in memory for the session (nothing is read from or written to a registry).
// It starts with the support file search path (FileNames, ACAD): the folders FindFile searches besides the drawing's
// and the current one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// A section of the profile: its named values and its subsections.
    /// </summary>
    public interface IConfigurationSection
    {
        /// <summary>
        /// The subsection of that name (made, empty, when the profile has none yet).
        /// </summary>
        IConfigurationSection OpenSubsection(string name);

        /// <summary>
        /// The value of that name, or the default value when the section has none.
        /// </summary>
        object ReadProperty(string name, object defaultValue);

        void WriteProperty(string name, object value);
    }

    /// <summary>
    /// The user's profiles: the current one is kept for the session.
    /// </summary>
    public sealed class UserConfigurationManager
    {
        private readonly ConfigurationSection _currentProfile = new ConfigurationSection();

        internal UserConfigurationManager()
        {
            var supportPaths = HostApplicationServices.Current.SupportPaths
                .Concat(new[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(HostApplicationServices).Assembly.Location) })
                .Where(path => !string.IsNullOrEmpty(path))
                .Select(path => path.TrimEnd(Path.DirectorySeparatorChar))
                .Distinct();
            _currentProfile.OpenSubsection("FileNames").WriteProperty("ACAD", string.Join(";", supportPaths));
        }

        public IConfigurationSection OpenCurrentProfile() => _currentProfile;

        private sealed class ConfigurationSection : IConfigurationSection
        {
            private readonly Dictionary<string, ConfigurationSection> _subsections = new Dictionary<string, ConfigurationSection>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public IConfigurationSection OpenSubsection(string name)
            {
                if (string.IsNullOrEmpty(name)) { throw new ArgumentException("A subsection needs a name.", nameof(name)); }
                lock (_subsections)
                {
                    if (!_subsections.TryGetValue(name, out var subsection)) { _subsections[name] = subsection = new ConfigurationSection(); }
                    return subsection;
                }
            }

            public object ReadProperty(string name, object defaultValue)
            {
                lock (_properties)
                {
                    return _properties.TryGetValue(name, out var value) ? value : defaultValue;
                }
            }

            public void WriteProperty(string name, object value)
            {
                if (string.IsNullOrEmpty(name)) { throw new ArgumentException("A value needs a name.", nameof(name)); }
                lock (_properties)
                {
                    _properties[name] = value;
                }
            }
        }
    }
}
