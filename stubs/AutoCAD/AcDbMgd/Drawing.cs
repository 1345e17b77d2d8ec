// Stand-in for AutoCAD's drawing database settings and default drawing (AcDbMgd.dll), written for this project: the
// drawing's header values (its summary info among them) and the ids of its tables live on a header object (handle 1),
// so they are saved in the drawing file and restored when a transaction is aborted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Bitmap = System.Drawing.Bitmap;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The drawing's header: its settings as values, its tables and current layer/linetype as refs.
    /// </summary>
    internal sealed class DatabaseHeader : DBObject
    {
        internal const long HeaderHandle = 1;
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        internal ObjectEventArgs(DBObject dbObject)
        {
            DBObject = dbObject;
        }

        public DBObject DBObject { get; }
    }

    public partial class Database
    {
        private const string PlotStyleNameDictionaryKey = "ACAD_PLOTSTYLENAME";
        private ObjectContextManager _objectContextManager;

        /// <summary>
        /// Raised when an object is added to the drawing (appended, added to a table or dictionary, cloned in).
        /// </summary>
        public event ObjectEventHandler ObjectAppended;

        /// <summary>
        /// The header object; a drawing made without the default drawing gets one when a setting is first set.
        /// </summary>
        internal DatabaseHeader Header
        {
            get
            {
                if (Objects.TryGetValue(DatabaseHeader.HeaderHandle, out var header) && header is DatabaseHeader found) { return found; }
                var created = new DatabaseHeader { ObjectId = new ObjectId(this, DatabaseHeader.HeaderHandle) };
                Objects[DatabaseHeader.HeaderHandle] = created;
                return created;
            }
        }

        private T HeaderValue<T>(string name, T otherwise) =>
            Objects.TryGetValue(DatabaseHeader.HeaderHandle, out var header) ? header.Get(name, otherwise) : otherwise;

        private ObjectId HeaderRef(string name) =>
            Objects.TryGetValue(DatabaseHeader.HeaderHandle, out var header) ? header.GetRef(name) : ObjectId.Null;

        public ObjectId BlockTableId => HeaderRef("BlockTable");

        public ObjectId LayerTableId => HeaderRef("LayerTable");

        public ObjectId LinetypeTableId => HeaderRef("LinetypeTable");

        public ObjectId NamedObjectsDictionaryId => HeaderRef("NamedObjects");

        /// <summary>
        /// The dictionary of plot style names (ACAD_PLOTSTYLENAME in the named objects dictionary).
        /// </summary>
        public ObjectId PlotStyleNameDictionaryId =>
            NamedObjectsDictionaryId.IsNull ? ObjectId.Null : ((DBDictionary)GetObjectOf(NamedObjectsDictionaryId)).Find(PlotStyleNameDictionaryKey);

        /// <summary>
        /// The block the user draws in: model space (the stand-in has no paper space layouts to work in).
        /// </summary>
        public ObjectId CurrentSpaceId => BlockTableId.IsNull ? ObjectId.Null : ((BlockTable)GetObjectOf(BlockTableId)).Find(BlockTableRecord.ModelSpace);

        /// <summary>
        /// The current layer (CLAYER).
        /// </summary>
        public ObjectId Clayer
        {
            get { return HeaderRef(nameof(Clayer)); }
            set { Header.SetRef(nameof(Clayer), RecordOf<LayerTableRecord>(value)); }
        }

        /// <summary>
        /// The current linetype of new objects (CELTYPE).
        /// </summary>
        public ObjectId Celtype
        {
            get { return HeaderRef(nameof(Celtype)); }
            set { Header.SetRef(nameof(Celtype), RecordOf<LinetypeTableRecord>(value)); }
        }

        /// <summary>
        /// The current color of new objects (CECOLOR).
        /// </summary>
        public Color Cecolor
        {
            get { return HeaderValue(nameof(Cecolor), Color.ByLayerColor); }
            set { Header.Set(nameof(Cecolor), value ?? throw new ArgumentNullException(nameof(value))); }
        }

        /// <summary>
        /// The current lineweight of new objects (CELWEIGHT).
        /// </summary>
        public LineWeight Celweight
        {
            get { return HeaderValue(nameof(Celweight), LineWeight.ByLayer); }
            set { Header.Set(nameof(Celweight), value); }
        }

        /// <summary>
        /// The drawing's units (INSUNITS), which blocks inserted into other drawings are scaled from.
        /// </summary>
        public UnitsValue Insunits
        {
            get { return HeaderValue(nameof(Insunits), UnitsValue.Undefined); }
            set { Header.Set(nameof(Insunits), CheckDefined(value)); }
        }

        /// <summary>
        /// English or metric (MEASUREMENT).
        /// </summary>
        public MeasurementValue Measurement
        {
            get { return HeaderValue(nameof(Measurement), MeasurementValue.English); }
            set { Header.Set(nameof(Measurement), CheckDefined(value)); }
        }

        /// <summary>
        /// Whether the drawing is annotative when it is inserted into another drawing as a block.
        /// </summary>
        public bool AnnotativeDwg
        {
            get { return HeaderValue(nameof(AnnotativeDwg), false); }
            set { Header.Set(nameof(AnnotativeDwg), value); }
        }

        /// <summary>
        /// The drawing's properties (DWGPROPS); a changed one is set back whole.
        /// </summary>
        public DatabaseSummaryInfo SummaryInfo
        {
            get { return HeaderValue(nameof(SummaryInfo), default(DatabaseSummaryInfo)); }
            set { Header.Set(nameof(SummaryInfo), value); }
        }

        public ObjectContextManager ObjectContextManager => _objectContextManager ?? (_objectContextManager = new ObjectContextManager(this));

        /// <summary>
        /// What to update in the thumbnail when the drawing is saved (kept, nothing is drawn).
        /// </summary>
        public int UpdateThumbnail { get; set; }

        /// <summary>
        /// The drawing's preview image: the one set, or a blank one (the stand-in draws nothing). It is saved with the
        /// drawing (kept in the header as a PNG).
        /// </summary>
        public Bitmap ThumbnailBitmap
        {
            get
            {
                string png = HeaderValue<string>(nameof(ThumbnailBitmap), null);
                if (string.IsNullOrEmpty(png)) { return new Bitmap(ThumbnailSize, ThumbnailSize); }
                using (var stream = new System.IO.MemoryStream(Convert.FromBase64String(png)))
                using (var image = System.Drawing.Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            set
            {
                if (value == null)
                {
                    Header.Values.Remove(nameof(ThumbnailBitmap));
                    return;
                }
                using (var stream = new System.IO.MemoryStream())
                {
                    value.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    Header.Set(nameof(ThumbnailBitmap), Convert.ToBase64String(stream.ToArray()));
                }
            }
        }

        internal const int ThumbnailSize = 256;

        private static T CheckDefined<T>(T value)
        {
            if (!Enum.IsDefined(typeof(T), value)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Not a " + typeof(T).Name + ": " + value); }
            return value;
        }

        private ObjectId RecordOf<T>(ObjectId id) where T : SymbolTableRecord
        {
            if (!(GetObjectOf(id) is T)) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Not a " + typeof(T).Name + ": " + id); }
            return id;
        }

        /// <summary>
        /// The id of a root object (a table or the named objects dictionary) by its header name, or null.
        /// </summary>
        internal string RootNameOf(ObjectId id)
        {
            if (!Objects.TryGetValue(DatabaseHeader.HeaderHandle, out var header)) { return null; }
            foreach (var name in new[] { "BlockTable", "LayerTable", "LinetypeTable", "NamedObjects" })
            {
                if (header.Refs.TryGetValue(name, out var handle) && handle == id.HandleValue) { return name; }
            }
            return null;
        }

        internal ObjectId RootId(string name) => HeaderRef(name);

        /// <summary>
        /// A new drawing as AutoCAD makes it: model and paper space, layer 0, the ByLayer, ByBlock and Continuous
        /// linetypes, the named objects dictionary with the Normal plot style, imperial units.
        /// </summary>
        partial void BuildDefaultDrawing()
        {
            var header = Header;
            FileVersion = DwgVersion.AC1032.ToString();

            var blockTable = AddRoot(new BlockTable(), "BlockTable");
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });

            var linetypeTable = AddRoot(new LinetypeTable(), "LinetypeTable");
            var byLayer = linetypeTable.Add(new LinetypeTableRecord { Name = LinetypeTableRecord.ByLayerName });
            linetypeTable.Add(new LinetypeTableRecord { Name = LinetypeTableRecord.ByBlockName });
            linetypeTable.Add(new LinetypeTableRecord { Name = LinetypeTableRecord.ContinuousName });

            var namedObjects = AddRoot(new DBDictionary(), "NamedObjects");
            var plotStyles = new DBDictionary();
            namedObjects.SetAt(PlotStyleNameDictionaryKey, plotStyles);
            plotStyles.SetAt("Normal", new PlaceHolder());

            var layerTable = AddRoot(new LayerTable(), "LayerTable");
            var layer0 = layerTable.Add(new LayerTableRecord { Name = "0" });
            ((LayerTableRecord)GetObjectOf(layer0)).PlotStyleNameId = plotStyles.Find("Normal");

            header.SetRef(nameof(Clayer), layer0);
            header.SetRef(nameof(Celtype), byLayer);
            header.Set(nameof(Cecolor), Color.ByLayerColor);
            header.Set(nameof(Celweight), LineWeight.ByLayer);
            header.Set(nameof(Insunits), UnitsValue.Inches);
            header.Set(nameof(Measurement), MeasurementValue.English);
        }

        private T AddRoot<T>(T root, string name) where T : DBObject
        {
            Header.SetRef(name, Add(root));
            return root;
        }
    }

    /// <summary>
    /// The drawing's properties: the stand-in keeps its custom properties, by name (compared without regard to case),
    /// in the order they were added. Its text form (the stand-in file's) is one "name=value" item a property, the
    /// items joined by ";", where "%", "=", ";" and control characters are written %XX.
    /// </summary>
    public struct DatabaseSummaryInfo : IFormattable
    {
        private readonly KeyValuePair<string, string>[] _customProperties;

        internal DatabaseSummaryInfo(IEnumerable<KeyValuePair<string, string>> customProperties)
        {
            _customProperties = customProperties.ToArray();
        }

        /// <summary>
        /// The custom properties: names and values, both strings.
        /// </summary>
        public IDictionaryEnumerator CustomProperties => Table().GetEnumerator();

        internal OrderedDictionary Table()
        {
            var table = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
            foreach (var property in _customProperties ?? new KeyValuePair<string, string>[0]) { table[property.Key] = property.Value; }
            return table;
        }

        public static DatabaseSummaryInfo Parse(string text) =>
            new DatabaseSummaryInfo(string.IsNullOrEmpty(text)
                ? Enumerable.Empty<KeyValuePair<string, string>>()
                : text.Split(';').Select(item => item.Split('=')).Select(parts => parts.Length == 2
                    ? new KeyValuePair<string, string>(TextForm.Unescape(parts[0]), TextForm.Unescape(parts[1]))
                    : throw new FormatException("Not a custom property: " + string.Join("=", parts))));

        public string ToString(string format, IFormatProvider formatProvider) =>
            string.Join(";", (_customProperties ?? new KeyValuePair<string, string>[0]).Select(p => TextForm.Escape(p.Key, "=;") + "=" + TextForm.Escape(p.Value, "=;")));

        public override string ToString() => ToString(null, null);
    }

    /// <summary>
    /// Makes a drawing's properties: from a drawing's (or none), changed, then made into new ones to set on the drawing.
    /// </summary>
    public sealed class DatabaseSummaryInfoBuilder
    {
        public DatabaseSummaryInfoBuilder()
            : this(default(DatabaseSummaryInfo))
        {
        }

        public DatabaseSummaryInfoBuilder(DatabaseSummaryInfo info)
        {
            CustomPropertyTable = info.Table();
        }

        /// <summary>
        /// The custom properties by name (names compared without regard to case); a value is kept as its text.
        /// </summary>
        public IDictionary CustomPropertyTable { get; }

        public DatabaseSummaryInfo ToDatabaseSummaryInfo() =>
            new DatabaseSummaryInfo(CustomPropertyTable.Cast<DictionaryEntry>()
                .Select(e => new KeyValuePair<string, string>(e.Key.ToString(), Convert.ToString(e.Value, CultureInfo.InvariantCulture) ?? string.Empty)));
    }
}
