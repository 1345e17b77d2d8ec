// Stand-in for Civil 3D's application and documents (AeccDbMgd.dll), written for this project: a Civil document is
// a view of one drawing (Database); its assemblies, subassemblies, settings and styles are objects of that drawing.
using System;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil.ApplicationServices
{
    /// <summary>
    /// The running Civil 3D.
    /// </summary>
    public sealed class CivilApplication
    {
        private CivilApplication()
        {
        }

        /// <summary>
        /// The Civil document of AutoCAD's active document (null when no document is open).
        /// </summary>
        public static CivilDocument ActiveDocument
        {
            get
            {
                var document = AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                return document == null ? null : CivilDocument.GetCivilDocument(document.Database);
            }
        }
    }

    /// <summary>
    /// The Civil 3D content of a drawing.
    /// </summary>
    public sealed class CivilDocument
    {
        private static readonly ConditionalWeakTable<Database, CivilDocument> Documents = new ConditionalWeakTable<Database, CivilDocument>();
        private readonly Database _database;

        private CivilDocument(Database database)
        {
            _database = database;
        }

        public static CivilDocument GetCivilDocument(Database database)
        {
            if (database == null) { throw new ArgumentNullException(nameof(database)); }
            return Documents.GetValue(database, d => new CivilDocument(d));
        }

        public AssemblyCollection AssemblyCollection => new AssemblyCollection(_database);

        public SubassemblyCollection SubassemblyCollection => new SubassemblyCollection(_database);

        public SettingsRoot Settings => new SettingsRoot(_database);

        public StylesRoot Styles => new StylesRoot(_database, string.Empty);
    }
}
