using System;
using System.Data;
using TELBEZO.Revit.FamilyUtilsData;

namespace TELBEZO.Revit.FamilyPreviewGeneratorData
{
    /// <summary>
    /// The preview generator's settings: which appearance settings (table AppearanceSettings) apply to the families
    /// of a category and host type (table Category). Filled with ReadXml from the settings XML.
    /// </summary>
    public class FamilyPreviewGeneratorDS : DataSet
    {
        /// <summary>
        /// An empty data set with the Category and AppearanceSettings tables.
        /// </summary>
        public FamilyPreviewGeneratorDS()
        {
            this.DataSetName = "FamilyPreviewGeneratorDS";
            this.Category = new CategoryDataTable();
            this.AppearanceSettings = new AppearanceSettingsDataTable();
            this.Tables.Add(this.Category);
            this.Tables.Add(this.AppearanceSettings);
        }

        /// <summary>
        /// The settings of each category and host type.
        /// </summary>
        public CategoryDataTable Category { get; }

        /// <summary>
        /// The appearance settings that category rows refer to.
        /// </summary>
        public AppearanceSettingsDataTable AppearanceSettings { get; }

        /// <summary>
        /// The table of category and host type settings.
        /// </summary>
        public class CategoryDataTable : TypedDataTable<CategoryRow>
        {
            /// <summary>
            /// An empty Category table.
            /// </summary>
            public CategoryDataTable()
                : base("Category")
            {
                this.ParentCategoryIDColumn = this.AddColumn("ParentCategoryID", typeof(int));
                this.HostingIDColumn = this.AddColumn("HostingID", typeof(int));
                this.SettingsIDColumn = this.AddColumn("SettingsID", typeof(Guid));
                this.SettingsIDColumn.DefaultValue = Guid.Empty;
            }

            internal DataColumn ParentCategoryIDColumn { get; }

            internal DataColumn HostingIDColumn { get; }

            internal DataColumn SettingsIDColumn { get; }

            /// <summary>
            /// Makes a CategoryRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CategoryRow(builder);
            }
        }

        /// <summary>
        /// The settings of the families of one category and host type.
        /// </summary>
        public class CategoryRow : DataRow
        {
            private readonly CategoryDataTable table;

            internal CategoryRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (CategoryDataTable)this.Table;
            }

            /// <summary>
            /// The Revit category id of the families.
            /// </summary>
            public int ParentCategoryID => TypedDataRow.Get<int>(this, this.table.ParentCategoryIDColumn);

            /// <summary>
            /// The host type of the families, as a FamilyHostTypes number.
            /// </summary>
            public int HostingID => TypedDataRow.Get<int>(this, this.table.HostingIDColumn);

            /// <summary>
            /// The ID of the appearance settings row that applies; Guid.Empty for none.
            /// </summary>
            public Guid SettingsID => TypedDataRow.Get<Guid>(this, this.table.SettingsIDColumn);
        }

        /// <summary>
        /// The table of appearance settings.
        /// </summary>
        public class AppearanceSettingsDataTable : TypedDataTable<AppearanceSettingsRow>
        {
            /// <summary>
            /// An empty AppearanceSettings table.
            /// </summary>
            public AppearanceSettingsDataTable()
                : base("AppearanceSettings")
            {
                this.IDColumn = this.AddColumn("ID", typeof(Guid));
                this.DisableViewColumn = this.AddColumn("DisableView", typeof(bool));
                this.DisableViewColumn.DefaultValue = false;
            }

            internal DataColumn IDColumn { get; }

            internal DataColumn DisableViewColumn { get; }

            /// <summary>
            /// Makes an AppearanceSettingsRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AppearanceSettingsRow(builder);
            }
        }

        /// <summary>
        /// One set of appearance settings.
        /// </summary>
        public class AppearanceSettingsRow : DataRow
        {
            private readonly AppearanceSettingsDataTable table;

            internal AppearanceSettingsRow(DataRowBuilder builder)
                : base(builder)
            {
                this.table = (AppearanceSettingsDataTable)this.Table;
            }

            /// <summary>
            /// The ID that category rows refer to.
            /// </summary>
            public Guid ID => TypedDataRow.Get<Guid>(this, this.table.IDColumn);

            /// <summary>
            /// True when no preview image is made for the families these settings apply to.
            /// </summary>
            public bool DisableView => TypedDataRow.Get<bool>(this, this.table.DisableViewColumn);
        }
    }
}
