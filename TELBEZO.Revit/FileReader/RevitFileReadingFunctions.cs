using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using OpenMcdf;

namespace TELBEZO.Revit.FileReader
{
    /// <summary>
    /// Reads a Revit file (.rvt, .rfa, .rte, .rft) without Revit. A Revit file is a compound file: its BasicFileInfo
    /// stream holds UTF-16 lines such as "Worksharing: Central", "Central Model Path: \\srv\models\a.rvt",
    /// "Format: 2021" and "Build: 20200826_1250(x64)" (files of 2018 and before have no format line: their version
    /// stands in the build line, "Autodesk Revit 2017 (Build: 20160606_1515(x64))"); its RevitPreview4.0 stream
    /// holds the preview, a short header followed by a PNG.
    /// </summary>
    public class RevitFileReadingFunctions
    {
        private const int DefaultTimeout = 5000;
        private static readonly byte[] CompoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        private readonly int m_timeout;

        /// <summary>A reader for the Revit of a folder or version; the files are read without Revit, so the argument is not used.</summary>
        public RevitFileReadingFunctions(string revit)
            : this(DefaultTimeout)
        {
        }

        /// <summary>A reader that waits up to timeout milliseconds for a file that another program holds (one being saved).</summary>
        public RevitFileReadingFunctions(int timeout)
        {
            m_timeout = timeout;
        }

        /// <summary>The worksharing mode and central model path of a file; throws when it is not a Revit file.</summary>
        public RevitFileInfo GetRevitFileInfo(string path)
        {
            string info = ReadBasicFileInfo(path);
            string mode = Line(info, "Worksharing");
            string central = Line(info, "Central Model Path");
            return new RevitFileInfo
            {
                WorkSharingModeEnum = mode == "Central" ? WorkSharingMode.Central : mode == "Local" ? WorkSharingMode.Local : WorkSharingMode.NotEnabled,
                CentralModelPath = string.IsNullOrEmpty(central) ? null : central
            };
        }

        /// <summary>The Revit version a file was saved with (e.g. 2021); throws when it is not a Revit file or names no version.</summary>
        public decimal GetRevitVersion(string path)
        {
            string info = ReadBasicFileInfo(path);
            var format = Regex.Match(info, @"Format: (\d{4})");
            if (!format.Success) { format = Regex.Match(info, @"(\d{4}) \(Build: "); }
            if (!format.Success) { throw new InvalidDataException("The Revit file names no version: " + path); }
            return decimal.Parse(format.Groups[1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>The PNG preview stored in a file; false, with png null, when the file cannot be read or holds none.</summary>
        public bool GetPreviewImage(string path, out byte[] png)
        {
            png = null;
            try
            {
                byte[] preview = ReadStream(path, "RevitPreview4.0");
                for (int start = 0; start + PngSignature.Length <= preview.Length; start++)
                {
                    if (preview.Skip(start).Take(PngSignature.Length).SequenceEqual(PngSignature))
                    {
                        png = preview.Skip(start).ToArray();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }

        private string ReadBasicFileInfo(string path) => Encoding.Unicode.GetString(ReadStream(path, "BasicFileInfo"));

        /// <summary>
        /// The value of a "name: value" line, trimmed; null when there is no such line.
        /// </summary>
        private static string Line(string info, string name)
        {
            var match = Regex.Match(info, Regex.Escape(name) + @": ([^\r\n\0]*)");
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }

        /// <summary>
        /// The bytes of one stream of a compound file; InvalidDataException when the file is no compound file or lacks
        /// the stream.
        /// </summary>
        private byte[] ReadStream(string path, string name)
        {
            using (var file = OpenFile(path))
            {
                var signature = new byte[CompoundFileSignature.Length];
                if (file.Read(signature, 0, signature.Length) != signature.Length || !signature.SequenceEqual(CompoundFileSignature))
                {
                    throw new InvalidDataException("Not a Revit file: " + path);
                }
                file.Position = 0;
                try
                {
                    using (var root = RootStorage.Open(file, StorageModeFlags.LeaveOpen))
                    {
                        if (!root.TryOpenStream(name, out CfbStream stream)) { throw new InvalidDataException("The Revit file has no " + name + " stream: " + path); }
                        using (stream)
                        using (var memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);
                            return memory.ToArray();
                        }
                    }
                }
                catch (FileFormatException e)
                {
                    throw new InvalidDataException("Not a Revit file: " + path, e);
                }
            }
        }

        /// <summary>
        /// Opens a file for reading beside the program that may hold it, trying again until the timeout while it is locked.
        /// </summary>
        private FileStream OpenFile(string path)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                }
                catch (IOException) when (File.Exists(path) && watch.ElapsedMilliseconds < m_timeout)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
