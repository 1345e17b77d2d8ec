using System;
using System.IO;
using System.Text;
using OpenMcdf;

namespace Program.Tests.FamilyTools
{
    internal static class FamilyFiles
    {
        internal static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "family-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A family file as Revit saves it, as far as its version goes: a compound file whose BasicFileInfo stream
        /// holds the format and build lines.
        /// </summary>
        internal static string Family(string path, string basicFileInfo)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var root = RootStorage.Create(path))
            using (var stream = root.CreateStream("BasicFileInfo"))
            {
                var bytes = Encoding.Unicode.GetBytes(basicFileInfo);
                stream.Write(bytes, 0, bytes.Length);
            }
            return path;
        }

        /// <summary>
        /// A shared parameters file with one group and its parameters ("name:guid:datatype").
        /// </summary>
        internal static string SharedParameters(string path, string group, params string[] parameters)
        {
            var text = new StringBuilder("# This is a Revit shared parameter file.\r\n*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n*GROUP\tID\tNAME\r\nGROUP\t1\t" + group + "\r\n*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\r\n");
            foreach (var parameter in parameters)
            {
                var f = parameter.Split(':');
                text.Append("PARAM\t" + f[1] + "\t" + f[0] + "\t" + f[2] + "\t\t1\t1\t" + f[0] + " tip\t1\r\n");
            }
            File.WriteAllText(path, text.ToString(), Encoding.Unicode);
            return path;
        }
    }
}
