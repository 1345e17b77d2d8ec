// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The stand-in's own document file: XML holding the elements and their parameters, e.g.
    /// <code>
    /// &lt;RevitDocument family="false"&gt;
    ///   &lt;Element id="1" class="ElementType" name="Generic - 200mm"&gt;
    ///     &lt;Parameter name="Width" storage="Double"&gt;0.656&lt;/Parameter&gt;
    ///   &lt;/Element&gt;
    /// &lt;/RevitDocument&gt;
    /// </code>
    /// "class" names a class of Autodesk.Revit.DB that derives from Element (Element when left out).
    /// A parameter may be marked readonly="true"; an empty ElementId, Integer or Double parameter has no value.
    /// </summary>
    internal static class DocumentFile
    {
        internal static Document Read(Application application, string path)
        {
            var root = XElement.Load(path);
            var document = new Document(application, path, (bool?)root.Attribute("family") ?? false);
            Load(document, root);
            return document;
        }

        internal static void Write(Document document, string path)
        {
            ToXml(document).Save(path);
        }

        internal static XElement ToXml(Document document)
        {
            return new XElement("RevitDocument",
                new XAttribute("family", document.IsFamilyDocument),
                document.Elements.Select(e => new XElement("Element",
                    new XAttribute("id", e.Id.IntegerValue),
                    new XAttribute("class", e.GetType().Name),
                    new XAttribute("name", e.Name ?? string.Empty),
                    e.ParameterList.Select(p => new XElement("Parameter",
                        new XAttribute("name", p.Definition.Name),
                        new XAttribute("storage", p.StorageType),
                        p.IsReadOnly ? new XAttribute("readonly", true) : null,
                        Format(p.RawValue))))));
        }

        internal static void Load(Document document, XElement root)
        {
            document.Elements = root.Elements("Element").Select(x =>
            {
                var type = typeof(Element).Assembly.GetType("Autodesk.Revit.DB." + ((string)x.Attribute("class") ?? "Element"));
                if (type == null || !typeof(Element).IsAssignableFrom(type)) { throw new FormatException("Unknown element class in " + x); }
                var element = (Element)Activator.CreateInstance(type, true);
                element.Id = new ElementId((int)x.Attribute("id"));
                element.Name = (string)x.Attribute("name");
                element.Document = document;
                element.ParameterList.AddRange(x.Elements("Parameter").Select(p =>
                {
                    var storage = (StorageType)Enum.Parse(typeof(StorageType), (string)p.Attribute("storage") ?? "String");
                    return new Parameter(element, (string)p.Attribute("name"), storage, Parse(storage, p.Value), (bool?)p.Attribute("readonly") ?? false);
                }));
                return element;
            }).ToList();
        }

        private static string Format(object value)
        {
            return value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : value?.ToString();
        }

        private static object Parse(StorageType storage, string text)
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
