using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A Civil 3D assembly to insert: its name, the drawing it comes from, and what the add-in reads of
    /// it (type, subassemblies, preview).
    /// </summary>
    public class AssemblyInsertData
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The drawing the assembly comes from.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// The version of the source drawing's file format.
        /// </summary>
        public int? Version { get; set; }

        public byte[] PreviewImage { get; set; }

        /// <summary>
        /// The assembly type, by its Civil 3D name.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The subassemblies of the assembly as "group|subassembly".
        /// </summary>
        public List<string> Subassemblies { get; set; }

        /// <summary>
        /// Properties of the assembly to upload with it: the name (Item1) and the value (Item2).
        /// </summary>
        public List<Tuple<string, string>> CombinedAssemblyProps { get; set; }

        public AssemblyInsertData()
        {
            Subassemblies = new List<string>();
        }
    }
}
