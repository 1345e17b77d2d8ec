/*
 * Gathers what was read from tool palettes into one list per kind, the same way
 * AcadElementsFromDwg does. Blocks, assemblies and subassemblies arrive as a pair of the data and
 * a Response, and a null data item sends the Response into ErrorResponses. Command macros come
 * without a Response, so a null one is just dropped. The constructor creates all five lists.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using System;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    public class AcadElementsFromToolPalettes
    {
        public List<BlockInsertData> Blocks { get; set; }
        public List<AssemblyInsertData> Assemblies { get; set; }
        public List<CommandMacroInsertData> CommandMacros { get; set; }
        public List<SubassemblyInsertData> Subasseblies { get; set; }
        public List<Response> ErrorResponses { get; set; }
        /// <summary>
        /// A null tuple is ignored. When Item1 is set only it is kept; otherwise Item2 is stored in
        /// ErrorResponses even if it is null.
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
        /// This method has no error path, so a null macro leaves no trace in ErrorResponses.
        /// </summary>
        public void AddCommandMacro(CommandMacroInsertData commandMacroInsertData)
        {
            if(commandMacroInsertData != null)
            {
                CommandMacros.Add(commandMacroInsertData);
            }
        }

        /// <summary>
        /// Stores successful subassemblies in Subasseblies, the property as it is spelled. A failed
        /// one's Response goes to ErrorResponses, like blocks and assemblies.
        /// </summary>
        public void AddSubAssemblies(Tuple<SubassemblyInsertData, Response> subassememblies)
        {
            if (subassememblies != null)
            {
                if (subassememblies.Item1 != null)
                {
                    Subasseblies.Add(subassememblies.Item1);
                    return;
                }

                ErrorResponses.Add(subassememblies.Item2);
            }
        }

        public AcadElementsFromToolPalettes()
        {
            Blocks = new List<BlockInsertData>();
            Assemblies = new List<AssemblyInsertData>();
            CommandMacros = new List<CommandMacroInsertData>();
            Subasseblies = new List<SubassemblyInsertData>();
            ErrorResponses = new List<Response>();
        }
    }
}
