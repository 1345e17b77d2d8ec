// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using OpenMcdf;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The stand-in's own document file. It is saved as a compound file, as Revit's files are, so that a reader of Revit
    /// files finds what it looks for, with three streams:
    /// - "BasicFileInfo": UTF-16 lines "Worksharing: Not enabled" (or "Central" when the document is its own central
    ///   model, "Local" when it is a copy of one), "Central Model Path: " and the central path (empty when there is
    ///   none), "Format: " and the application's VersionNumber, "Build: " and a build stamp;
    /// - "RevitPreview4.0": a short header (the PNG's length, four bytes little-endian) and a small blank PNG;
    /// - "StandInDocument": the document itself, XML holding the elements and their parameters, e.g.
    /// <code>
    /// &lt;RevitDocument family="false" workshared="false" lengthUnit="Millimeters"&gt;
    ///   &lt;Element id="7" class="Material" name="Concrete" category="OST_Materials"&gt;
    ///     &lt;Parameter name="Transparency" storage="Integer"&gt;20&lt;/Parameter&gt;
    ///   &lt;/Element&gt;
    ///   &lt;Element id="9" class="DetailLine" name="Line" type="3" view="5" /&gt;
    /// &lt;/RevitDocument&gt;
    /// </code>
    /// A file that is that XML alone (as tests write by hand) is read as well.
    /// "class" names a class of the stand-in (Autodesk.Revit.DB and its sub-namespaces) that derives from Element;
    /// "category" a BuiltInCategory; "type", "view" and "group" the ids of the element's type, owner view and group.
    /// A Ref child (&lt;Ref name="Family" id="3" /&gt;) links the element to another one (a symbol to its family, a
    /// viewport to its view, a material to its assets).
    /// A parameter may be marked readonly="true" or carry a shared parameter's guid; an empty ElementId, Integer or
    /// Double parameter has no value. Colors are stored as "red,green,blue".
    /// The workshared and central attributes of the XML are what the document knows; BasicFileInfo is written from them.
    /// </summary>
    internal static class DocumentFile
    {
        private const string XmlStream = "StandInDocument";
        private static readonly byte[] CompoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        private static readonly Lazy<byte[]> Preview = new Lazy<byte[]>(BlankPng);

        internal static Document Read(Application application, string path)
        {
            var root = LoadXml(path);
            var document = new Document(application, path, (bool?)root.Attribute("family") ?? false)
            {
                IsWorkshared = (bool?)root.Attribute("workshared") ?? false,
                LengthUnit = (string)root.Attribute("lengthUnit") ?? "Feet",
                CentralPath = (string)root.Attribute("central"),
                Worksets = root.Elements("Workset").Select(Workset.FromXml).ToList(),
                Warnings = root.Elements("Warning").Select(FailureMessage.FromXml).ToList(),
                Links = root.Elements("Link").ToList()
            };
            Load(document, root);
            return document;
        }

        internal static void Write(Document document, string path)
        {
            var xml = new MemoryStream();
            ToXml(document).Save(xml);
            byte[] png = Preview.Value;
            using (var root = RootStorage.Create(path))
            {
                WriteStream(root, "BasicFileInfo", Encoding.Unicode.GetBytes(BasicFileInfo(document)));
                WriteStream(root, "RevitPreview4.0", BitConverter.GetBytes(png.Length).Concat(png).ToArray());
                WriteStream(root, XmlStream, xml.ToArray());
            }
        }

        /// <summary>
        /// The document's XML, from a compound file's StandInDocument stream or from a file that is the XML alone.
        /// </summary>
        internal static XElement LoadXml(string path)
        {
            using (var file = File.OpenRead(path))
            {
                var signature = new byte[CompoundFileSignature.Length];
                bool compound = file.Read(signature, 0, signature.Length) == signature.Length && signature.SequenceEqual(CompoundFileSignature);
                file.Position = 0;
                if (!compound) { return XElement.Load(file); }
                using (var root = RootStorage.Open(file, StorageModeFlags.LeaveOpen))
                using (var stream = root.OpenStream(XmlStream))
                {
                    return XElement.Load(stream);
                }
            }
        }

        private static string BasicFileInfo(Document document)
        {
            string worksharing = !document.IsWorkshared ? "Not enabled"
                : string.Equals(document.PathName, document.CentralPath, StringComparison.OrdinalIgnoreCase) ? "Central" : "Local";
            string version = document.Application.VersionNumber;
            // A build stamp that reads as a date (yyyyMMdd_HHmm), as Revit's do.
            return "Worksharing: " + worksharing + "\r\n" +
                "Central Model Path: " + (document.CentralPath ?? string.Empty) + "\r\n" +
                "Format: " + version + "\r\n" +
                "Build: " + version + "0101_0000(x64)\r\n";
        }

        private static void WriteStream(RootStorage root, string name, byte[] bytes)
        {
            using (var stream = root.CreateStream(name))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static byte[] BlankPng()
        {
            using (var bitmap = new System.Drawing.Bitmap(32, 32))
            using (var png = new MemoryStream())
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) { graphics.Clear(System.Drawing.Color.White); }
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                return png.ToArray();
            }
        }

        internal static XElement ToXml(Document document)
        {
            return new XElement("RevitDocument",
                new XAttribute("family", document.IsFamilyDocument),
                new XAttribute("workshared", document.IsWorkshared),
                new XAttribute("lengthUnit", document.LengthUnit),
                document.CentralPath == null ? null : new XAttribute("central", document.CentralPath),
                document.Worksets.Select(w => w.ToXml()),
                document.Warnings.Select(w => w.ToXml()),
                document.Links,
                document.Elements.Select(e => new XElement("Element",
                    new XAttribute("id", e.Id.IntegerValue),
                    new XAttribute("class", e.GetType().Name),
                    new XAttribute("name", e.Name ?? string.Empty),
                    e.CategoryValue == null ? null : new XAttribute("category", e.CategoryValue),
                    e.TypeId == null ? null : new XAttribute("type", e.TypeId.IntegerValue),
                    e.OwnerViewId == null ? null : new XAttribute("view", e.OwnerViewId.IntegerValue),
                    e.GroupId == ElementId.InvalidElementId ? null : new XAttribute("group", e.GroupId.IntegerValue),
                    e.Refs.Select(r => new XElement("Ref", new XAttribute("name", r.Key), new XAttribute("id", r.Value.IntegerValue))),
                    e.ParameterList.Select(p => new XElement("Parameter",
                        new XAttribute("name", p.Definition.Name),
                        new XAttribute("storage", p.StorageType),
                        p.IsReadOnly ? new XAttribute("readonly", true) : null,
                        p.IsShared ? new XAttribute("guid", p.GUID) : null,
                        Format(p.RawValue))))));
        }

        internal static void Load(Document document, XElement root)
        {
            document.Elements = root.Elements("Element").Select(x =>
            {
                string className = (string)x.Attribute("class") ?? "Element";
                var type = typeof(Element).Assembly.GetTypes().FirstOrDefault(t => t.Name == className && typeof(Element).IsAssignableFrom(t));
                if (type == null) { throw new FormatException("Unknown element class in " + x); }
                var element = (Element)Activator.CreateInstance(type, true);
                element.Id = new ElementId((int)x.Attribute("id"));
                element.InitName((string)x.Attribute("name"));
                element.CategoryValue = (string)x.Attribute("category");
                element.TypeId = Id(x, "type");
                element.OwnerViewId = Id(x, "view");
                element.GroupId = Id(x, "group") ?? ElementId.InvalidElementId;
                element.Document = document;
                foreach (var reference in x.Elements("Ref")) { element.Refs[(string)reference.Attribute("name")] = new ElementId((int)reference.Attribute("id")); }
                element.ParameterList.AddRange(x.Elements("Parameter").Select(p =>
                {
                    var storage = (StorageType)Enum.Parse(typeof(StorageType), (string)p.Attribute("storage") ?? "String");
                    return new Parameter(element, (string)p.Attribute("name"), storage, Parse(storage, p.Value), (bool?)p.Attribute("readonly") ?? false)
                    {
                        GUID = (Guid?)p.Attribute("guid") ?? Guid.Empty
                    };
                }));
                return element;
            }).ToList();
            document.LastId = Math.Max(document.LastId, document.Elements.Select(e => e.Id.IntegerValue).DefaultIfEmpty(0).Max());
        }

        private static ElementId Id(XElement element, string attribute)
        {
            var value = (int?)element.Attribute(attribute);
            return value == null ? null : new ElementId(value.Value);
        }

        private static string Format(object value)
        {
            return value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : value?.ToString();
        }

        internal static object Parse(StorageType storage, string text)
        {
            if (storage == StorageType.String) { return text; }
            if (string.IsNullOrEmpty(text) || storage == StorageType.None) { return null; }
            switch (storage)
            {
                case StorageType.Integer: return int.Parse(text, CultureInfo.InvariantCulture);
                case StorageType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
                default: return new ElementId(int.Parse(text, CultureInfo.InvariantCulture));
            }
        }
    }
}
