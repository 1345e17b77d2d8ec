using System;
using System.Data;
using System.Linq;

namespace TELBEZO.Revit.FamilyUtilsData
{
    /// <summary>
    /// The types of a family (table Type) with the parameters and values of each type (table Parameter).
    /// </summary>
    public class ParamValuesForAllTypesDS : DataSet
    {
        private const string TypeParameterRelationName = "Type_Parameter";

        /// <summary>
        /// An empty data set with the Type and Parameter tables and their relation.
        /// </summary>
        public ParamValuesForAllTypesDS()
        {
            this.DataSetName = "ParamValuesForAllTypesDS";
            this.Type = new TypeDataTable();
            this.Parameter = new ParameterDataTable();
            this.Tables.Add(this.Type);
            this.Tables.Add(this.Parameter);
            this.Relations.Add(TypeParameterRelationName, this.Type.TypeIDColumn, this.Parameter.TypeIDColumn);
        }

        /// <summary>
        /// The family types.
        /// </summary>
        public TypeDataTable Type { get; }

        /// <summary>
        /// The parameters of the family types, each with its value for its type.
        /// </summary>
        public ParameterDataTable Parameter { get; }

        /// <summary>
        /// The table of family types.
        /// </summary>
        public class TypeDataTable : TypedDataTable<TypeRow>
        {
            /// <summary>
            /// An empty Type table.
            /// </summary>
            public TypeDataTable()
                : base("Type")
            {
                this.TypeIDColumn = this.AddKeyColumn("TypeID");
                this.TypeNameColumn = this.AddColumn("TypeName", typeof(string));
            }

            internal DataColumn TypeIDColumn { get; }

            internal DataColumn TypeNameColumn { get; }

            /// <summary>
            /// Adds a family type of the given name.
            /// </summary>
            public TypeRow AddTypeRow(string typeName)
            {
                var row = (TypeRow)this.NewRow();
                row.TypeName = typeName;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a TypeRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TypeRow(builder);
            }
        }

        /// <summary>
        /// One family type.
        /// </summary>
        public class TypeRow : DataRow
        {
            private readonly TypeDataTable table;

            internal TypeRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (TypeDataTable)this.Table;
            }

            /// <summary>
            /// The key that the type's parameters refer to.
            /// </summary>
            internal int TypeID => TypedDataRow.Get<int>(this, this.table.TypeIDColumn);

            /// <summary>
            /// The name of the family type.
            /// </summary>
            public string TypeName
            {
                get { return TypedDataRow.Get<string>(this, this.table.TypeNameColumn); }
                set { this[this.table.TypeNameColumn] = (object)value ?? DBNull.Value; }
            }

            /// <summary>
            /// The parameters of this type, in the order they were added.
            /// </summary>
            public ParameterRow[] GetParameterRows()
            {
                return this.GetChildRows(TypeParameterRelationName).Cast<ParameterRow>().ToArray();
            }
        }

        /// <summary>
        /// The table of the types' parameters.
        /// </summary>
        public class ParameterDataTable : TypedDataTable<ParameterRow>
        {
            /// <summary>
            /// An empty Parameter table.
            /// </summary>
            public ParameterDataTable()
                : base("Parameter")
            {
                this.TypeIDColumn = this.AddColumn("TypeID", typeof(int));
                this.ParameterNameColumn = this.AddColumn("ParameterName", typeof(string));
                this.GroupIDColumn = this.AddColumn("GroupID", typeof(int));
                this.GroupNameColumn = this.AddColumn("GroupName", typeof(string));
                this.GroupLabelColumn = this.AddColumn("GroupLabel", typeof(string));
                this.StorageTypeIDColumn = this.AddColumn("StorageTypeID", typeof(int));
                this.ParameterTypeLabelColumn = this.AddColumn("ParameterTypeLabel", typeof(string));
                this.ParameterTypeIDColumn = this.AddColumn("ParameterTypeID", typeof(int));
                this.StorageTypeNameColumn = this.AddColumn("StorageTypeName", typeof(string));
                this.IsInstanceColumn = this.AddColumn("IsInstance", typeof(bool));
                this.IsReadOnlyColumn = this.AddColumn("IsReadOnly", typeof(bool));
                this.FormulaColumn = this.AddColumn("Formula", typeof(string));
                this.DisplayUnitTypeNameColumn = this.AddColumn("DisplayUnitTypeName", typeof(string));
                this.DisplayUnitTypeIDColumn = this.AddColumn("DisplayUnitTypeID", typeof(int));
                this.IsSharedColumn = this.AddColumn("IsShared", typeof(bool));
                this.IsDeterminedByFormulaColumn = this.AddColumn("IsDeterminedByFormula", typeof(bool));
                this.ParameterIDColumn = this.AddColumn("ParameterID", typeof(int));
                this.SharedParameterGUIDColumn = this.AddColumn("SharedParameterGUID", typeof(string));
                this.ParameterTypeNameColumn = this.AddColumn("ParameterTypeName", typeof(string));
                this.UserModifiableColumn = this.AddColumn("UserModifiable", typeof(bool));
                this.IsReportingColumn = this.AddColumn("IsReporting", typeof(bool));
                this.CanAssignFormulaColumn = this.AddColumn("CanAssignFormula", typeof(bool));
                this.ElementIDColumn = this.AddColumn("ElementID", typeof(int));
                this.UnitTypeIdColumn = this.AddColumn("UnitTypeId", typeof(string));
                this.UnitTypeIdVersionlessColumn = this.AddColumn("UnitTypeIdVersionless", typeof(string));
                this.SpecTypeIdColumn = this.AddColumn("SpecTypeId", typeof(string));
                this.SpecTypeIdVersionlessColumn = this.AddColumn("SpecTypeIdVersionless", typeof(string));
                this.GroupTypeIdColumn = this.AddColumn("GroupTypeId", typeof(string));
                this.GroupTypeIdVersionlessColumn = this.AddColumn("GroupTypeIdVersionless", typeof(string));
                this.DescriptionColumn = this.AddColumn("Description", typeof(string));
                this.ValueAsStringColumn = this.AddColumn("ValueAsString", typeof(string));
                this.ValueInSystemUnitsColumn = this.AddColumn("ValueInSystemUnits", typeof(double));
            }

            internal DataColumn TypeIDColumn { get; }

            internal DataColumn ParameterNameColumn { get; }

            internal DataColumn GroupIDColumn { get; }

            internal DataColumn GroupNameColumn { get; }

            internal DataColumn GroupLabelColumn { get; }

            internal DataColumn StorageTypeIDColumn { get; }

            internal DataColumn ParameterTypeLabelColumn { get; }

            internal DataColumn ParameterTypeIDColumn { get; }

            internal DataColumn StorageTypeNameColumn { get; }

            internal DataColumn IsInstanceColumn { get; }

            internal DataColumn IsReadOnlyColumn { get; }

            internal DataColumn FormulaColumn { get; }

            internal DataColumn DisplayUnitTypeNameColumn { get; }

            internal DataColumn DisplayUnitTypeIDColumn { get; }

            internal DataColumn IsSharedColumn { get; }

            internal DataColumn IsDeterminedByFormulaColumn { get; }

            internal DataColumn ParameterIDColumn { get; }

            internal DataColumn SharedParameterGUIDColumn { get; }

            internal DataColumn ParameterTypeNameColumn { get; }

            internal DataColumn UserModifiableColumn { get; }

            internal DataColumn IsReportingColumn { get; }

            internal DataColumn CanAssignFormulaColumn { get; }

            internal DataColumn ElementIDColumn { get; }

            internal DataColumn UnitTypeIdColumn { get; }

            internal DataColumn UnitTypeIdVersionlessColumn { get; }

            internal DataColumn SpecTypeIdColumn { get; }

            internal DataColumn SpecTypeIdVersionlessColumn { get; }

            internal DataColumn GroupTypeIdColumn { get; }

            internal DataColumn GroupTypeIdVersionlessColumn { get; }

            internal DataColumn DescriptionColumn { get; }

            internal DataColumn ValueAsStringColumn { get; }

            internal DataColumn ValueInSystemUnitsColumn { get; }

            /// <summary>
            /// Adds a parameter of a type, with its definition; its value columns start as DBNull.
            /// </summary>
            public ParameterRow AddParameterRow(
                TypeRow parentTypeRow,
                string parameterName,
                int groupID,
                string groupName,
                string groupLabel,
                int storageTypeID,
                string parameterTypeLabel,
                int parameterTypeID,
                string storageTypeName,
                bool isInstance,
                bool isReadOnly,
                string formula,
                string displayUnitTypeName,
                int displayUnitTypeID,
                bool isShared,
                bool isDeterminedByFormula,
                int parameterID,
                string sharedParameterGUID,
                string parameterTypeName,
                bool userModifiable,
                bool isReporting,
                bool canAssignFormula,
                int elementID,
                string unitTypeId,
                string unitTypeIdVersionless,
                string specTypeId,
                string specTypeIdVersionless,
                string groupTypeId,
                string groupTypeIdVersionless,
                string description)
            {
                if (parentTypeRow == null)
                {
                    throw new ArgumentNullException(nameof(parentTypeRow));
                }

                var row = (ParameterRow)this.NewRow();
                row[this.TypeIDColumn] = parentTypeRow.TypeID;
                row[this.ParameterNameColumn] = (object)parameterName ?? DBNull.Value;
                row[this.GroupIDColumn] = groupID;
                row[this.GroupNameColumn] = (object)groupName ?? DBNull.Value;
                row[this.GroupLabelColumn] = (object)groupLabel ?? DBNull.Value;
                row[this.StorageTypeIDColumn] = storageTypeID;
                row[this.ParameterTypeLabelColumn] = (object)parameterTypeLabel ?? DBNull.Value;
                row[this.ParameterTypeIDColumn] = parameterTypeID;
                row[this.StorageTypeNameColumn] = (object)storageTypeName ?? DBNull.Value;
                row[this.IsInstanceColumn] = isInstance;
                row[this.IsReadOnlyColumn] = isReadOnly;
                row[this.FormulaColumn] = (object)formula ?? DBNull.Value;
                row[this.DisplayUnitTypeNameColumn] = (object)displayUnitTypeName ?? DBNull.Value;
                row[this.DisplayUnitTypeIDColumn] = displayUnitTypeID;
                row[this.IsSharedColumn] = isShared;
                row[this.IsDeterminedByFormulaColumn] = isDeterminedByFormula;
                row[this.ParameterIDColumn] = parameterID;
                row[this.SharedParameterGUIDColumn] = (object)sharedParameterGUID ?? DBNull.Value;
                row[this.ParameterTypeNameColumn] = (object)parameterTypeName ?? DBNull.Value;
                row[this.UserModifiableColumn] = userModifiable;
                row[this.IsReportingColumn] = isReporting;
                row[this.CanAssignFormulaColumn] = canAssignFormula;
                row[this.ElementIDColumn] = elementID;
                row[this.UnitTypeIdColumn] = (object)unitTypeId ?? DBNull.Value;
                row[this.UnitTypeIdVersionlessColumn] = (object)unitTypeIdVersionless ?? DBNull.Value;
                row[this.SpecTypeIdColumn] = (object)specTypeId ?? DBNull.Value;
                row[this.SpecTypeIdVersionlessColumn] = (object)specTypeIdVersionless ?? DBNull.Value;
                row[this.GroupTypeIdColumn] = (object)groupTypeId ?? DBNull.Value;
                row[this.GroupTypeIdVersionlessColumn] = (object)groupTypeIdVersionless ?? DBNull.Value;
                row[this.DescriptionColumn] = (object)description ?? DBNull.Value;
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Makes a ParameterRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ParameterRow(builder);
            }
        }

        /// <summary>
        /// One parameter of a family type, with its value for that type.
        /// </summary>
        public class ParameterRow : DataRow
        {
            private readonly ParameterDataTable table;

            internal ParameterRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (ParameterDataTable)this.Table;
            }

            /// <summary>
            /// The parameter's name.
            /// </summary>
            public string ParameterName => TypedDataRow.Get<string>(this, this.table.ParameterNameColumn);

            /// <summary>
            /// True for an instance parameter, false for a type parameter.
            /// </summary>
            public bool IsInstance => TypedDataRow.Get<bool>(this, this.table.IsInstanceColumn);

            /// <summary>
            /// True when the value cannot be changed.
            /// </summary>
            public bool IsReadOnly => TypedDataRow.Get<bool>(this, this.table.IsReadOnlyColumn);

            /// <summary>
            /// The parameter type as its Autodesk.Revit.DB.ParameterType number.
            /// </summary>
            public int ParameterTypeID => TypedDataRow.Get<int>(this, this.table.ParameterTypeIDColumn);

            /// <summary>
            /// The parameter group as its Autodesk.Revit.DB.BuiltInParameterGroup number.
            /// </summary>
            public int GroupID => TypedDataRow.Get<int>(this, this.table.GroupIDColumn);

            /// <summary>
            /// The storage type as its Autodesk.Revit.DB.StorageType number.
            /// </summary>
            public int StorageTypeID => TypedDataRow.Get<int>(this, this.table.StorageTypeIDColumn);

            /// <summary>
            /// The number of the display unit of the value.
            /// </summary>
            public int DisplayUnitTypeID => TypedDataRow.Get<int>(this, this.table.DisplayUnitTypeIDColumn);

            /// <summary>
            /// The unit's type id without its version number.
            /// </summary>
            public string UnitTypeIdVersionless => TypedDataRow.Get<string>(this, this.table.UnitTypeIdVersionlessColumn);

            /// <summary>
            /// The shared parameter's GUID as text; blank when the parameter is not shared.
            /// </summary>
            public string SharedParameterGUID => TypedDataRow.Get<string>(this, this.table.SharedParameterGUIDColumn);

            /// <summary>
            /// The value as Revit shows it.
            /// </summary>
            public string ValueAsString
            {
                get { return TypedDataRow.Get<string>(this, this.table.ValueAsStringColumn); }
                set { this[this.table.ValueAsStringColumn] = (object)value ?? DBNull.Value; }
            }

            /// <summary>
            /// The numeric value in Revit's internal units.
            /// </summary>
            public double ValueInSystemUnits
            {
                get { return TypedDataRow.Get<double>(this, this.table.ValueInSystemUnitsColumn); }
                set { this[this.table.ValueInSystemUnitsColumn] = value; }
            }

            /// <summary>
            /// True when ValueAsString is DBNull.
            /// </summary>
            public bool IsValueAsStringNull() => this.IsNull(this.table.ValueAsStringColumn);

            /// <summary>
            /// Sets ValueAsString to DBNull.
            /// </summary>
            public void SetValueAsStringNull() => this[this.table.ValueAsStringColumn] = DBNull.Value;

            /// <summary>
            /// True when ValueInSystemUnits is DBNull.
            /// </summary>
            public bool IsValueInSystemUnitsNull() => this.IsNull(this.table.ValueInSystemUnitsColumn);

            /// <summary>
            /// Sets ValueInSystemUnits to DBNull.
            /// </summary>
            public void SetValueInSystemUnitsNull() => this[this.table.ValueInSystemUnitsColumn] = DBNull.Value;

            /// <summary>
            /// True when DisplayUnitTypeID is DBNull.
            /// </summary>
            public bool IsDisplayUnitTypeIDNull() => this.IsNull(this.table.DisplayUnitTypeIDColumn);

            /// <summary>
            /// Sets DisplayUnitTypeID to DBNull.
            /// </summary>
            public void SetDisplayUnitTypeIDNull() => this[this.table.DisplayUnitTypeIDColumn] = DBNull.Value;

            /// <summary>
            /// True when UnitTypeIdVersionless is DBNull.
            /// </summary>
            public bool IsUnitTypeIdVersionlessNull() => this.IsNull(this.table.UnitTypeIdVersionlessColumn);

            /// <summary>
            /// True when SharedParameterGUID is DBNull.
            /// </summary>
            public bool IsSharedParameterGUIDNull() => this.IsNull(this.table.SharedParameterGUIDColumn);
        }
    }
}
