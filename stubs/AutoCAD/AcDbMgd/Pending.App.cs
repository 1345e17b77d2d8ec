// Stand-in for the AutoCAD database types (AcDbMgd.dll) that the editor, the graphics system and the annotation
// contexts use, written for this project: minimal versions, to be joined with the rest of AcDbMgd.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD
{
    /// <summary>
    /// A string kept once per text: Intern gives the same object for the same text.
    /// </summary>
    public sealed class UniqueString
    {
        private static readonly Dictionary<string, UniqueString> Interned = new Dictionary<string, UniqueString>(StringComparer.Ordinal);

        private UniqueString(string text)
        {
            Text = text;
        }

        internal string Text { get; }

        public static UniqueString Intern(string text)
        {
            if (text == null) { throw new ArgumentNullException(nameof(text)); }
            lock (Interned)
            {
                if (!Interned.TryGetValue(text, out var unique)) { Interned[text] = unique = new UniqueString(text); }
                return unique;
            }
        }

        public override string ToString() => Text;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A view: what the drawing window shows (its center, size, target, direction and twist).
    /// </summary>
    public class ViewTableRecord : DBObject
    {
        public Point2d CenterPoint { get; set; }

        public double Height { get; set; } = 1.0;

        public double Width { get; set; } = 1.0;

        public Point3d Target { get; set; }

        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;

        public double ViewTwist { get; set; }
    }

    /// <summary>
    /// The path to an object (or a part of one) through the objects that contain it, the outermost first.
    /// </summary>
    public struct FullSubentityPath
    {
        private readonly ObjectId[] _objectIds;

        internal FullSubentityPath(ObjectId[] objectIds)
        {
            _objectIds = objectIds.ToArray();
        }

        public ObjectId[] GetObjectIds() => (_objectIds ?? new ObjectId[0]).ToArray();
    }

    /// <summary>
    /// A context an object can be shown in, such as an annotation scale, named within its collection.
    /// </summary>
    public class ObjectContext
    {
        internal ObjectContext(string collectionName, string name)
        {
            CollectionName = collectionName;
            Name = name;
        }

        public string CollectionName { get; }

        public string Name { get; }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum VisualStyleType
    {
        Flat,
        Gouraud,
        Wireframe2D,
        Hidden,
        Basic,
        Realistic,
        Conceptual,
        ColorChange
    }

    /// <summary>
    /// How a view shows what it draws (wireframe, hidden, shaded, ...).
    /// </summary>
    public class VisualStyle
    {
        public VisualStyle(VisualStyleType type)
        {
            Type = type;
        }

        public VisualStyleType Type { get; }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    using Autodesk.AutoCAD.DatabaseServices;

    /// <summary>
    /// The contexts of objects: an annotative object is shown in the contexts (annotation scales) added to it.
    /// </summary>
    public static class ObjectContexts
    {
        /// <summary>
        /// Adds the context to the object: the object's "Contexts/&lt;collection&gt;" value lists the names of its
        /// contexts of that collection, separated by ';'.
        /// </summary>
        public static void AddContext(DBObject dbObject, ObjectContext context)
        {
            if (dbObject == null) { throw new ArgumentNullException(nameof(dbObject)); }
            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            string key = "Contexts/" + context.CollectionName;
            var names = dbObject.Get(key, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!names.Contains(context.Name)) { names.Add(context.Name); }
            dbObject.Set(key, string.Join(";", names));
        }
    }
}
