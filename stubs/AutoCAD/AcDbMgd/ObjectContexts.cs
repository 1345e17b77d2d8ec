// Stand-in for AutoCAD's object contexts (annotation scales) (AcDbMgd.dll), written for this project: a drawing has
// the annotation scale collection with the 1:1 scale current; an object given a context keeps its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A drawing's context collections by name.
    /// </summary>
    public class ObjectContextManager
    {
        internal const string AnnotationScales = "ACDB_ANNOTATIONSCALES";
        private readonly Dictionary<string, ObjectContextCollection> _collections = new Dictionary<string, ObjectContextCollection>(StringComparer.OrdinalIgnoreCase);

        internal ObjectContextManager(Database database)
        {
            _collections[AnnotationScales] = new ObjectContextCollection(AnnotationScales, "1:1");
        }

        /// <summary>
        /// The collection of that name, or null when the drawing has none.
        /// </summary>
        public ObjectContextCollection GetContextCollection(string collectionName) =>
            collectionName != null && _collections.TryGetValue(collectionName, out var collection) ? collection : null;
    }

    public class ObjectContextCollection
    {
        internal ObjectContextCollection(string name, string current)
        {
            Name = name;
            CurrentContext = new ObjectContext(current, name);
        }

        public string Name { get; }

        public ObjectContext CurrentContext { get; set; }
    }

    /// <summary>
    /// A context (an annotation scale), by name.
    /// </summary>
    public class ObjectContext
    {
        internal ObjectContext(string name, string collectionName)
        {
            Name = name;
            CollectionName = collectionName;
        }

        public string Name { get; }

        public string CollectionName { get; }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    using Autodesk.AutoCAD.DatabaseServices;

    public static class ObjectContexts
    {
        internal const string ContextsValue = "Contexts";

        /// <summary>
        /// Gives the object the context (kept with the object as a list of context names).
        /// </summary>
        public static void AddContext(DBObject dbObject, ObjectContext context)
        {
            if (dbObject == null) { throw new ArgumentNullException(nameof(dbObject)); }
            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            var names = dbObject.Get(ContextsValue, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (!names.Contains(context.Name)) { names.Add(context.Name); }
            dbObject.Set(ContextsValue, string.Join(";", names));
        }
    }
}
