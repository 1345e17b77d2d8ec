/*
 * Collects what was read out of a drawing, sorted by kind. Each block or assembly read arrives as
 * a pair of the data and a Response. When the data is set it goes to its list, and when it is null
 * the Response goes to ErrorResponses. The constructor creates all four lists, so the Add methods
 * append without null checks.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    public class AcadElementsFromDwg
    {
        public List<BlockInsertData> Blocks { get; set; }
        public List<AssemblyInsertData> Assemblies { get; set; }
        public List<C3DStyleElementData> Styles { get; set; }
        public List<Response> ErrorResponses { get; set; }
        /// <summary>
        /// A null tuple adds nothing. Item2 is never looked at when Item1 is set. When Item1 is
        /// null, Item2 is stored as is, even if it is null too.
        /// </summary>
        public void AddBlocks(Tuple<BlockInsertData, Response> blocks)
        {
            if (blocks != null)
            {
                if (blocks.Item1 != null)
                {
                    Blocks.Add(blocks.Item1);
                    return;
                }

                ErrorResponses.Add(blocks.Item2);
            }
        }

        /// <summary>
        /// Follows the same rule as AddBlocks, with assemblies in place of blocks.
        /// </summary>
        public void AddAssemblies(Tuple<AssemblyInsertData, Response> assememblies)
        {
            if (assememblies != null)
            {
                if (assememblies.Item1 != null)
                {
                    Assemblies.Add(assememblies.Item1);
                    return;
                }

                ErrorResponses.Add(assememblies.Item2);
            }
        }

        /// <summary>
        /// Adds nothing for a null or empty list. Otherwise every entry is appended in order,
        /// duplicates included.
        /// </summary>
        public void AddStyles(List<C3DStyleElementData> c3DStyleElementDatas)
        {
            if (c3DStyleElementDatas != null && c3DStyleElementDatas.Count > 0)
            {
                Styles.AddRange(c3DStyleElementDatas);
            }
        }

        public AcadElementsFromDwg()
        {
            Blocks = new List<BlockInsertData>();
            Assemblies = new List<AssemblyInsertData>();
            Styles = new List<C3DStyleElementData>();
            ErrorResponses = new List<Response>();
        }
    }
}
