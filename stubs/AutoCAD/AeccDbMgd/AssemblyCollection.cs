// Stand-in for Civil 3D's assemblies (AeccDbMgd.dll), written for this project: listing the assemblies of a drawing,
// as the HIVE CMS AutoCAD add-in's drawing service does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>
    /// Enumerating it gives the ids of the drawing's assemblies (not erased), in the order they were added.
    /// </summary>
    public sealed partial class AssemblyCollection : IEnumerable<ObjectId>
    {
        public int Count => Ids().Count;

        public IEnumerator<ObjectId> GetEnumerator() => Ids().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private List<ObjectId> Ids() => _database.Objects.Values.OfType<Assembly>().Where(a => !a.IsErased).Select(a => a.ObjectId).ToList();
    }
}
