// Stand-in for AutoCAD's host services (AcDbMgd.dll), written for this project: file search and the product's
// registry key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// What the running AutoCAD provides to drawings: finding files and where its settings are.
    /// </summary>
    public class HostApplicationServices
    {
        internal HostApplicationServices()
        {
        }

        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        /// <summary>
        /// The product's key under HKEY_CURRENT_USER / HKEY_LOCAL_MACHINE (release and language of this AutoCAD).
        /// </summary>
        public string UserRegistryProductRootKey =>
            @"Software\Autodesk\AutoCAD\R24.0\ACAD-4101:" + Runtime.SystemObjects.DynamicLinker.ProductLcid.ToString("X3");

        /// <summary>
        /// The support file search path (the host may add folders).
        /// </summary>
        internal List<string> SupportPaths { get; } = new List<string>();

        /// <summary>
        /// The full path of a file: as given when it exists, else found in the drawing's folder, the current folder,
        /// the support paths or AutoCAD's own folder; a file found nowhere is an error.
        /// </summary>
        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            var found = Find(fileName, database?.Filename);
            return found ?? throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "File not found: " + fileName);
        }

        internal string Find(string fileName, string drawingPath)
        {
            if (string.IsNullOrWhiteSpace(fileName)) { return null; }
            if (Path.IsPathRooted(fileName)) { return File.Exists(fileName) ? Path.GetFullPath(fileName) : null; }
            var folders = new List<string>();
            if (!string.IsNullOrEmpty(drawingPath)) { folders.Add(Path.GetDirectoryName(Path.GetFullPath(drawingPath))); }
            folders.Add(Environment.CurrentDirectory);
            folders.AddRange(SupportPaths);
            folders.Add(AppDomain.CurrentDomain.BaseDirectory);
            folders.Add(Path.GetDirectoryName(typeof(HostApplicationServices).Assembly.Location));
            return folders.Where(f => !string.IsNullOrEmpty(f)).Select(f => Path.Combine(f, fileName)).Where(File.Exists).Select(Path.GetFullPath).FirstOrDefault();
        }
    }
}
