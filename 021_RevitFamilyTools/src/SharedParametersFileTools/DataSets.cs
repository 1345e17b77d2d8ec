/*
 * Builds untyped DataSets that hold shared-parameter groups, parameters and merge conflicts as
 * tables for the grids. Each constructor creates its tables and columns, and each Fill method
 * appends one row per item, with its values in the same order as the columns. Fill only adds rows
 * and never clears them, so filling twice gives duplicate rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TELBEZO.Revit.SharedParametersFileTools
{
    /// <summary>
    /// The groups (table Group) and parameters (table Parameters) of a shared parameters set, for the grids.
    /// </summary>
    public class SharedParametersFileDS : DataSet
    {
        /// <summary>
        /// Both the constructor and Fill find the table by this name.
        /// </summary>
        public static class SharedParameterDT
        {
            public const string TableName = "Parameters";
        }

        public SharedParametersFileDS()
        {
            // Group is a typed int ID column plus a string Name column.
            Group = Tables.Add("Group");
            Group.Columns.Add("ID", typeof(int));
            Group.Columns.Add("Name");
            var parameters = Tables.Add(SharedParameterDT.TableName);
            // Only GUID, Visible and UserModifiable are given types here; every other column
            // defaults to string.
            parameters.Columns.Add("GUID", typeof(Guid));
            parameters.Columns.Add("Name");
            parameters.Columns.Add("DataType");
            parameters.Columns.Add("Group");
            parameters.Columns.Add("TooltipText");
            parameters.Columns.Add("Visible", typeof(bool));
            parameters.Columns.Add("UserModifiable", typeof(bool));
        }

        public DataTable Group { get; }

        internal void Fill(IEnumerable<SharedParameterGroup> groups)
        {
            foreach (var group in groups)
            {
                // The order ID, then Name, matches the order in which the columns were added.
                Group.Rows.Add(group.ID, group.Name);
            }
        }

        internal void Fill(IEnumerable<TELBEZOSharedParameter> parameters)
        {
            foreach (var p in parameters)
            {
                // The seven values follow the column order GUID, Name, DataType, Group,
                // TooltipText, Visible, UserModifiable.
                Tables[SharedParameterDT.TableName].Rows.Add(p.GUID, p.Name, p.DataType, p.Group, p.TooltipText, p.Visible, p.UserModifiable);
            }
        }
    }

    /// <summary>
    /// The conflicts of a merge (table ParameterConflicts), for the conflicts grid.
    /// </summary>
    public class ParameterConflictDS : DataSet
    {
        public static class ParameterConflictDT
        {
            public const string TableName = "ParameterConflicts";
        }

        public ParameterConflictDS()
        {
            var conflicts = Tables.Add(ParameterConflictDT.TableName);
            // The nine string columns come first and the four bool columns after them, and the
            // value order in Fill depends on this.
            foreach (var column in new[] { "MergeFromName", "MergeIntoName", "ConflictDescription", "MergeFromGUID", "MergeIntoGUID", "MergeFromDataType", "MergeIntoDataType", "MergeFromTooltipText", "MergeIntoTooltipText" })
            {
                conflicts.Columns.Add(column);
            }
            foreach (var column in new[] { "MergeFromVisible", "MergeIntoVisible", "MergeFromUserModifiable", "MergeIntoUserModifiable" })
            {
                conflicts.Columns.Add(column, typeof(bool));
            }
        }

        internal void Fill(IEnumerable<ParameterConflict> conflicts)
        {
            var table = Tables[ParameterConflictDT.TableName];
            foreach (var c in conflicts)
            {
                // Unlike the Parameters table, this table stores the GUIDs as text from ToString.
                table.Rows.Add(c.MergeFrom.Name, c.MergeInto.Name, c.ConflictDescription, c.MergeFrom.GUID.ToString(), c.MergeInto.GUID.ToString(),
                    c.MergeFrom.DataType, c.MergeInto.DataType, c.MergeFrom.TooltipText, c.MergeInto.TooltipText, c.MergeFrom.Visible, c.MergeInto.Visible,
                    c.MergeFrom.UserModifiable, c.MergeInto.UserModifiable);
            }
        }
    }
}
