using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TELBEZO.Revit.FamilyUtilsData
{
    /// <summary>
    /// A data table whose rows are all of one typed row class, enumerable as those rows.
    /// </summary>
    public abstract class TypedDataTable<TRow> : DataTable, IEnumerable<TRow>
        where TRow : DataRow
    {
        /// <summary>
        /// A table of the given name.
        /// </summary>
        protected TypedDataTable(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// The number of rows in the table.
        /// </summary>
        public int Count => this.Rows.Count;

        /// <summary>
        /// The rows of the table, in their order.
        /// </summary>
        public IEnumerator<TRow> GetEnumerator()
        {
            return this.Rows.Cast<TRow>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// The typed row class, so that NewRow makes rows of it.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        /// <summary>
        /// Adds a column of the given name and type.
        /// </summary>
        protected DataColumn AddColumn(string name, Type type)
        {
            return this.Columns.Add(name, type);
        }

        /// <summary>
        /// Adds an auto-numbered key column.
        /// </summary>
        protected DataColumn AddKeyColumn(string name)
        {
            var column = this.Columns.Add(name, typeof(int));
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            column.AllowDBNull = false;
            column.Unique = true;
            this.PrimaryKey = new[] { column };
            return column;
        }
    }

    /// <summary>
    /// Reads a column of a typed row as its type.
    /// </summary>
    internal static class TypedDataRow
    {
        /// <summary>
        /// The value of the column; throws StrongTypingException when it is DBNull.
        /// </summary>
        internal static T Get<T>(DataRow row, DataColumn column)
        {
            object value = row[column];
            if (value == DBNull.Value)
            {
                throw new StrongTypingException("The value for column '" + column.ColumnName + "' in table '" + column.Table.TableName + "' is DBNull.", null);
            }

            return (T)value;
        }
    }
}
