// Stand-in for AutoCAD's database API (AcDbMgd.dll), written for this project: the layout, linetype and block members
// that the HIVE CMS AutoCAD add-in's drawing service and common utilities call (TILEMODE, the paper space viewport,
// loading linetypes from a .lin file, a block's preview icon, the dynamic block of a reference).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>
        /// Whether the Model layout is the active one (TILEMODE 1) rather than a paper space layout; kept in the drawing.
        /// </summary>
        public bool TileMode
        {
            get { return HeaderValue(nameof(TileMode), true); }
            set { Header.Set(nameof(TileMode), value); }
        }

        /// <summary>
        /// The paper space viewport of the current layout: none (null), as the stand-in has no viewports (so, out of
        /// the Model layout, the user is always in paper space).
        /// </summary>
        public ObjectId PaperSpaceVportId => ObjectId.Null;

        /// <summary>
        /// Adds the linetype of that name ("*" for all of them) from a linetype definition file (.lin: a line
        /// "*NAME,description" starts each linetype) to the drawing's linetype table. The file is found as FindFile
        /// finds it. With "*", linetypes the drawing has already are left as they are; a named linetype that the
        /// drawing has already, or that the file lacks, is an error.
        /// </summary>
        public void LoadLineTypeFile(string ltypeName, string filename)
        {
            if (string.IsNullOrWhiteSpace(ltypeName)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A linetype name is needed."); }
            if (LinetypeTableId.IsNull) { throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase, "The drawing has no linetype table."); }
            string path = HostApplicationServices.Current.FindFile(filename, this, FindFileHint.Default);
            var names = File.ReadAllLines(path)
                .Select(line => line.Trim())
                .Where(line => line.StartsWith("*", StringComparison.Ordinal) && line.Length > 1)
                .Select(line => line.Substring(1).Split(',')[0].Trim())
                .Where(name => name.Length > 0)
                .ToList();
            var table = (LinetypeTable)GetObjectOf(LinetypeTableId);
            bool all = ltypeName == "*";
            if (!all)
            {
                var name = names.FirstOrDefault(n => string.Equals(n, ltypeName, StringComparison.OrdinalIgnoreCase))
                    ?? throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "No linetype " + ltypeName + " in " + path);
                if (table.Has(name)) { throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, "The drawing has the linetype " + name + " already."); }
                names = new[] { name }.ToList();
            }
            foreach (var name in names.Where(n => !table.Has(n)))
            {
                table.Add(new LinetypeTableRecord { Name = name });
            }
        }
    }

    public partial class BlockTableRecord
    {
        /// <summary>
        /// The block's preview icon, or null when the block has none (kept in the drawing as a PNG).
        /// </summary>
        public Bitmap PreviewIcon
        {
            get
            {
                string png = Get<string>(nameof(PreviewIcon));
                if (string.IsNullOrEmpty(png)) { return null; }
                using (var stream = new MemoryStream(Convert.FromBase64String(png)))
                using (var image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            set
            {
                if (value == null)
                {
                    Values.Remove(nameof(PreviewIcon));
                    return;
                }
                using (var stream = new MemoryStream())
                {
                    value.Save(stream, ImageFormat.Png);
                    Set(nameof(PreviewIcon), Convert.ToBase64String(stream.ToArray()));
                }
            }
        }
    }

    public partial class BlockReference
    {
        /// <summary>
        /// The dynamic block the reference is of: its block (the stand-in never makes anonymous copies of a dynamic
        /// block for a reference, so this is always the reference's own block).
        /// </summary>
        public ObjectId DynamicBlockTableRecord => BlockTableRecord;
    }
}
