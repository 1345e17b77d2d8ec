using System;
using System.Data;
using System.Linq;
using TELBEZO.Revit.FamilyUtilsData;

namespace TELBEZO.Revit.TypeCatalogData
{
    /// <summary>
    /// A type catalog: its parameter definitions (table ParameterDefinition), its types (table FamilyType) and the
    /// value of each parameter for each type (table ParameterValue).
    /// </summary>
    public class TypeCatalogDS : DataSet
    {
        private const string FamilyTypeValueRelationName = "FamilyType_ParameterValue";
        private const string DefinitionValueRelationName = "ParameterDefinition_ParameterValue";

        /// <summary>
        /// An empty data set with the three tables and their relations.
        /// </summary>
        public TypeCatalogDS()
        {
            this.DataSetName = "TypeCatalogDS";
            this.FamilyType = new FamilyTypeDataTable();
            this.ParameterDefinition = new ParameterDefinitionDataTable();
            this.ParameterValue = new ParameterValueDataTable();
            this.Tables.Add(this.FamilyType);
            this.Tables.Add(this.ParameterDefinition);
            this.Tables.Add(this.ParameterValue);
            this.Relations.Add(FamilyTypeValueRelationName, this.FamilyType.IDColumn, this.ParameterValue.FamilyTypeIDColumn);
            this.Relations.Add(DefinitionValueRelationName, this.ParameterDefinition.IDColumn, this.ParameterValue.ParameterDefinitionIDColumn);
        }

        /// <summary>
        /// The catalog's types, one a line of the file.
        /// </summary>
        public FamilyTypeDataTable FamilyType { get; }

        /// <summary>
        /// The catalog's parameters, one a column of the file.
        /// </summary>
        public ParameterDefinitionDataTable ParameterDefinition { get; }

        /// <summary>
        /// The value of each parameter for each type.
        /// </summary>
        public ParameterValueDataTable ParameterValue { get; }

        /// <summary>
        /// The table of the catalog's types.
        /// </summary>
        public class FamilyTypeDataTable : TypedDataTable<FamilyTypeRow>
        {
            /// <summary>
            /// An empty FamilyType table.
            /// </summary>
            public FamilyTypeDataTable()
                : base("FamilyType")
            {
                this.IDColumn = this.AddKeyColumn("ID");
                this.TypeNameColumn = this.AddColumn("TypeName", typeof(string));
            }

            internal DataColumn IDColumn { get; }

            internal DataColumn TypeNameColumn { get; }

            /// <summary>
            /// Adds a type of the given name.
            /// </summary>
            internal FamilyTypeRow AddFamilyTypeRow(string typeName)
            {
                var row = (FamilyTypeRow)this.NewRow();
                row[this.TypeNameColumn] = (object)typeName ?? DBNull.Value;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a FamilyTypeRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FamilyTypeRow(builder);
            }
        }

        /// <summary>
        /// One type of the catalog.
        /// </summary>
        public class FamilyTypeRow : DataRow
        {
            private readonly FamilyTypeDataTable table;

            internal FamilyTypeRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (FamilyTypeDataTable)this.Table;
            }

            /// <summary>
            /// The key that the type's values refer to.
            /// </summary>
            internal int ID => TypedDataRow.Get<int>(this, this.table.IDColumn);

            /// <summary>
            /// The type's name: the first field of its line.
            /// </summary>
            public string TypeName => TypedDataRow.Get<string>(this, this.table.TypeNameColumn);

            /// <summary>
            /// The type's values, in the order of the catalog's columns.
            /// </summary>
            public ParameterValueRow[] GetParameterValueRows()
            {
                return this.GetChildRows(FamilyTypeValueRelationName).Cast<ParameterValueRow>().ToArray();
            }
        }

        /// <summary>
        /// The table of the catalog's parameter definitions.
        /// </summary>
        public class ParameterDefinitionDataTable : TypedDataTable<ParameterDefinitionRow>
        {
            /// <summary>
            /// An empty ParameterDefinition table.
            /// </summary>
            public ParameterDefinitionDataTable()
                : base("ParameterDefinition")
            {
                this.IDColumn = this.AddKeyColumn("ID");
                this.NameColumn = this.AddColumn("Name", typeof(string));
                this.ParameterTypeColumn = this.AddColumn("ParameterType", typeof(string));
                this.UnitsColumn = this.AddColumn("Units", typeof(string));
            }

            internal DataColumn IDColumn { get; }

            internal DataColumn NameColumn { get; }

            internal DataColumn ParameterTypeColumn { get; }

            internal DataColumn UnitsColumn { get; }

            /// <summary>
            /// Adds a parameter definition: the parts of a header field "Name##TYPE##UNITS".
            /// </summary>
            internal ParameterDefinitionRow AddParameterDefinitionRow(string name, string parameterType, string units)
            {
                var row = (ParameterDefinitionRow)this.NewRow();
                row[this.NameColumn] = (object)name ?? DBNull.Value;
                row[this.ParameterTypeColumn] = (object)parameterType ?? DBNull.Value;
                row[this.UnitsColumn] = (object)units ?? DBNull.Value;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a ParameterDefinitionRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParameterDefinitionRow(builder);
            }
        }

        /// <summary>
        /// One parameter of the catalog.
        /// </summary>
        public class ParameterDefinitionRow : DataRow
        {
            private readonly ParameterDefinitionDataTable table;

            internal ParameterDefinitionRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (ParameterDefinitionDataTable)this.Table;
            }

            /// <summary>
            /// The key that the parameter's values refer to.
            /// </summary>
            internal int ID => TypedDataRow.Get<int>(this, this.table.IDColumn);

            /// <summary>
            /// The parameter's name.
            /// </summary>
            public string Name => TypedDataRow.Get<string>(this, this.table.NameColumn);

            /// <summary>
            /// The parameter's type as the header names it (LENGTH, AREA, NUMBER, OTHER, ...).
            /// </summary>
            internal string ParameterType => TypedDataRow.Get<string>(this, this.table.ParameterTypeColumn);

            /// <summary>
            /// The unit of the parameter's values as the header names it (MILLIMETERS, FEET, ...).
            /// </summary>
            internal string Units => TypedDataRow.Get<string>(this, this.table.UnitsColumn);
        }

        /// <summary>
        /// The table of the values of the catalog's types.
        /// </summary>
        public class ParameterValueDataTable : TypedDataTable<ParameterValueRow>
        {
            /// <summary>
            /// An empty ParameterValue table.
            /// </summary>
            public ParameterValueDataTable()
                : base("ParameterValue")
            {
                this.FamilyTypeIDColumn = this.AddColumn("FamilyTypeID", typeof(int));
                this.ParameterDefinitionIDColumn = this.AddColumn("ParameterDefinitionID", typeof(int));
                this.AsValueStringColumn = this.AddColumn("AsValueString", typeof(string));
                this.AsDoubleColumn = this.AddColumn("AsDouble", typeof(double));
            }

            internal DataColumn FamilyTypeIDColumn { get; }

            internal DataColumn ParameterDefinitionIDColumn { get; }

            internal DataColumn AsValueStringColumn { get; }

            internal DataColumn AsDoubleColumn { get; }

            /// <summary>
            /// Adds the value of a parameter for a type; null leaves a column DBNull.
            /// </summary>
            internal ParameterValueRow AddParameterValueRow(FamilyTypeRow familyTypeRow, ParameterDefinitionRow parameterDefinitionRow, string asValueString, double? asDouble)
            {
                var row = (ParameterValueRow)this.NewRow();
                row[this.FamilyTypeIDColumn] = familyTypeRow.ID;
                row[this.ParameterDefinitionIDColumn] = parameterDefinitionRow.ID;
                row[this.AsValueStringColumn] = (object)asValueString ?? DBNull.Value;
                row[this.AsDoubleColumn] = asDouble.HasValue ? (object)asDouble.Value : DBNull.Value;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a ParameterValueRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParameterValueRow(builder);
            }
        }

        /// <summary>
        /// The value of one parameter for one type.
        /// </summary>
        public class ParameterValueRow : DataRow
        {
            private readonly ParameterValueDataTable table;

            internal ParameterValueRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (ParameterValueDataTable)this.Table;
            }

            /// <summary>
            /// The parameter this value belongs to.
            /// </summary>
            public ParameterDefinitionRow ParameterDefinitionRow => (ParameterDefinitionRow)this.GetParentRow(DefinitionValueRelationName);

            /// <summary>
            /// The value as written in the catalog.
            /// </summary>
            public string AsValueString => TypedDataRow.Get<string>(this, this.table.AsValueStringColumn);

            /// <summary>
            /// The value as a number in Revit's internal units.
            /// </summary>
            public double AsDouble => TypedDataRow.Get<double>(this, this.table.AsDoubleColumn);

            /// <summary>
            /// True when the catalog gives no text for this value.
            /// </summary>
            public bool IsAsValueStringNull() => this.IsNull(this.table.AsValueStringColumn);

            /// <summary>
            /// True when the value is not a number of a known unit.
            /// </summary>
            public bool IsAsDoubleNull() => this.IsNull(this.table.AsDoubleColumn);
        }
    }
}
