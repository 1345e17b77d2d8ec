/*
 * Keeps an in-memory, typed copy of AD groups, AD-linked users and the group–user pairs that join
 * them, with the whole schema built in code. The DataSet constructor creates the three tables and
 * two relations, each table caches its DataColumn objects, and each typed row reads and writes
 * values through those cached columns, so the table and column names in the constructors and in
 * the InitVars methods must stay the same. Clone rebuilds these cached references on the copy.
 * Lookups by SID or e-mail scan only rows that are neither deleted nor detached, and IsEqual
 * compares two snapshots table by table using the same live-row rule.
 */
using System;
using System.Data;
using System.Linq;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// The snapshot of the AD groups and users that are synchronized with the accounts service; it travels
    /// as DataSet XML (ADGroupsAndUsersDSDALFile, CompanyAccountProxy.ApplyADSyncUpdate).
    /// A typed DataSet written by hand in the shape a designer generates: the selected AD groups
    /// (CTCADGroup), the TELBEZO users linked to AD (TELBEZOUser), and which user is in which group
    /// (GroupUserLookup). ChangeState holds ChangeStates flags.
    /// </summary>
    [Serializable]
    public partial class ADGroupsAndUsersDS : DataSet
    {
        /// <summary>
        /// Cached references to the typed tables and relations added in the constructor; the typed
        /// properties return these fields, so on a copy they must be rebound by InitVars or they
        /// could refer to objects that are not part of that DataSet.
        /// </summary>
        private CTCADGroupDataTable tableCTCADGroup;
        private TELBEZOUserDataTable tableTELBEZOUser;
        private GroupUserLookupDataTable tableGroupUserLookup;
        private DataRelation relationCTCADGroup_GroupUserLookup;
        private DataRelation relationTELBEZOUser_GroupUserLookup;

        /// <summary>
        /// Builds the whole schema: the tables are put into Tables before the relations are added,
        /// because adding a relation that creates constraints needs both its parent and child table
        /// in the same DataSet.
        /// </summary>
        public ADGroupsAndUsersDS()
        {
            DataSetName = "ADGroupsAndUsersDS";
            tableCTCADGroup = new CTCADGroupDataTable();
            tableTELBEZOUser = new TELBEZOUserDataTable();
            tableGroupUserLookup = new GroupUserLookupDataTable();
            Tables.Add(tableCTCADGroup);
            Tables.Add(tableTELBEZOUser);
            Tables.Add(tableGroupUserLookup);
            // Relations with foreign key constraints, whose delete rule cascades: a membership is deleted
            // with its group or user.
            relationCTCADGroup_GroupUserLookup = new DataRelation("CTCADGroup_GroupUserLookup", tableCTCADGroup.IDColumn, tableGroupUserLookup.GroupIDColumn, true);
            relationTELBEZOUser_GroupUserLookup = new DataRelation("TELBEZOUser_GroupUserLookup", tableTELBEZOUser.IDColumn, tableGroupUserLookup.UserIDColumn, true);
            // Adding each relation also installs a foreign key constraint on GroupUserLookup, so
            // while constraints are enforced a membership can only refer to a group ID and a user
            // ID that exist in the parent tables.
            Relations.Add(relationCTCADGroup_GroupUserLookup);
            Relations.Add(relationTELBEZOUser_GroupUserLookup);
        }

        public CTCADGroupDataTable CTCADGroup => tableCTCADGroup;

        public TELBEZOUserDataTable TELBEZOUser => tableTELBEZOUser;

        public GroupUserLookupDataTable GroupUserLookup => tableGroupUserLookup;

        public override DataSet Clone()
        {
            // The base clone builds a new instance (with its own typed tables) and copies the schema into it.
            var clone = (ADGroupsAndUsersDS)base.Clone();
            // Rebinds the copy's table and relation fields, by name, to the objects its Tables and
            // Relations actually hold; without this the typed properties of the clone could return
            // tables that do not belong to it.
            clone.InitVars();
            return clone;
        }

        /// <summary>
        /// Looks every table and relation up by the same names the constructor uses; if a name
        /// differed, the indexer would give null and the InitVars call on that table would throw a
        /// NullReferenceException.
        /// </summary>
        private void InitVars()
        {
            tableCTCADGroup = (CTCADGroupDataTable)Tables["CTCADGroup"];
            tableTELBEZOUser = (TELBEZOUserDataTable)Tables["TELBEZOUser"];
            tableGroupUserLookup = (GroupUserLookupDataTable)Tables["GroupUserLookup"];
            tableCTCADGroup.InitVars();
            tableTELBEZOUser.InitVars();
            tableGroupUserLookup.InitVars();
            relationCTCADGroup_GroupUserLookup = Relations["CTCADGroup_GroupUserLookup"];
            relationTELBEZOUser_GroupUserLookup = Relations["TELBEZOUser_GroupUserLookup"];
        }

        /// <summary>
        /// Makes this an empty snapshot of the named sync settings, which can only be AD-Sync.
        /// </summary>
        public void Initialize(string syncSettingsName)
        {
            // Validation runs before Clear, so when it throws the existing rows are left as they
            // are.
            Common.ValidateSyncSettingsName(syncSettingsName);
            Clear();
            // Commits the empty state as the baseline for change tracking, so only rows added
            // afterwards show up as changes.
            AcceptChanges();
        }

        /// <summary>
        /// Whether both snapshots hold the same groups, users and memberships with the same values. Rows
        /// are matched by key, so their order does not matter; AlreadyUpdated, a marker of one sync run,
        /// is not compared.
        /// </summary>
        public bool IsEqual(ADGroupsAndUsersDS other)
        {
            // A null snapshot is never equal, not even to an empty one.
            if (other == null)
            {
                return false;
            }

            // The tables are compared in this order and && stops at the first difference; each
            // lambda finds the counterpart in the other snapshot by primary key: ID for groups and
            // users, the GroupID and UserID pair for memberships.
            return TablesEqual(CTCADGroup, other.CTCADGroup, r => other.CTCADGroup.FindByID((Guid)r["ID"]))
                && TablesEqual(TELBEZOUser, other.TELBEZOUser, r => other.TELBEZOUser.FindByID((Guid)r["ID"]))
                && TablesEqual(GroupUserLookup, other.GroupUserLookup, r => other.GroupUserLookup.FindByGroupIDUserID((Guid)r["GroupID"], (Guid)r["UserID"]));
        }

        /// <summary>
        /// Two tables are equal when they hold the same number of live rows and every live row here
        /// has a live row with the same key in the other table whose values match column by column.
        /// Because keys are unique and the counts agree, each row here pairs with a distinct row
        /// there, so an extra row in the other table cannot go unnoticed. For example, two user
        /// tables each holding users A and B are equal even if B's AlreadyUpdated differs, but not
        /// if B's LastName differs.
        /// </summary>
        private static bool TablesEqual(DataTable table, DataTable otherTable, Func<DataRow, DataRow> findInOther)
        {
            DataRow[] rows = LiveRows(table);
            if (rows.Length != LiveRows(otherTable).Length)
            {
                return false;
            }

            foreach (DataRow row in rows)
            {
                DataRow otherRow = findInOther(row);
                // A counterpart that is missing, or present only as a deleted row, makes the
                // tables differ.
                if (otherRow == null || otherRow.RowState == DataRowState.Deleted)
                {
                    return false;
                }

                foreach (DataColumn column in table.Columns)
                {
                    // Values are compared with object.Equals on the boxed values, so Guids, ints
                    // and bools compare by value, strings compare case-sensitively and DBNull
                    // equals only DBNull; the other table's column is found by name. Only the user
                    // table has an AlreadyUpdated column, so the skip matters only there.
                    if (column.ColumnName != "AlreadyUpdated" && !Equals(row[column], otherRow[column.ColumnName]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rows marked Deleted stay in Rows until AcceptChanges and are filtered out here, so the
        /// result reflects what the table holds once pending deletions are committed.
        /// </summary>
        private static DataRow[] LiveRows(DataTable table) =>
            table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached).ToArray();

        /// <summary>
        /// The same live test as LiveRows, for a single row: the SID and e-mail finders and the
        /// linked-user count use it, so deleted rows are never returned or counted.
        /// </summary>
        private static bool IsLive(DataRow row) => row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached;

        #region CTCADGroup

        [Serializable]
        public partial class CTCADGroupDataTable : TypedTableBase<CTCADGroupRow>
        {
            /// <summary>
            /// Cached column objects used by the row properties; InitVars refreshes them on a
            /// cloned table.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnChangeState;
            private DataColumn columnADSystemID;
            private DataColumn columnADDomainSystemID;
            private DataColumn columnADSamAccountName;
            private DataColumn columnDisplayName;
            private DataColumn columnDescription;

            /// <summary>
            /// Only ID and ChangeState are required; the three AD identifier columns may hold
            /// DBNull and have no default, while DisplayName and Description start as empty strings
            /// so their getters do not throw on a fresh row.
            /// </summary>
            public CTCADGroupDataTable()
            {
                TableName = "CTCADGroup";
                columnID = Columns.Add("ID", typeof(Guid));
                columnChangeState = Columns.Add("ChangeState", typeof(int));
                columnADSystemID = Columns.Add("ADSystemID", typeof(string));
                columnADDomainSystemID = Columns.Add("ADDomainSystemID", typeof(string));
                columnADSamAccountName = Columns.Add("ADSamAccountName", typeof(string));
                columnDisplayName = Columns.Add("DisplayName", typeof(string));
                columnDescription = Columns.Add("Description", typeof(string));
                columnID.AllowDBNull = false;
                columnChangeState.AllowDBNull = false;
                columnChangeState.DefaultValue = (int)ChangeStates.Unchanged;
                columnDisplayName.DefaultValue = string.Empty;
                columnDescription.DefaultValue = string.Empty;
                // The primary key lets Rows.Find look rows up by ID and makes adding a second row
                // with the same ID throw a ConstraintException.
                PrimaryKey = new[] { columnID };
            }

            internal void InitVars()
            {
                columnID = Columns["ID"];
                columnChangeState = Columns["ChangeState"];
                columnADSystemID = Columns["ADSystemID"];
                columnADDomainSystemID = Columns["ADDomainSystemID"];
                columnADSamAccountName = Columns["ADSamAccountName"];
                columnDisplayName = Columns["DisplayName"];
                columnDescription = Columns["Description"];
            }

            public DataColumn IDColumn => columnID;
            public DataColumn ChangeStateColumn => columnChangeState;
            public DataColumn ADSystemIDColumn => columnADSystemID;
            public DataColumn ADDomainSystemIDColumn => columnADDomainSystemID;
            public DataColumn ADSamAccountNameColumn => columnADSamAccountName;
            public DataColumn DisplayNameColumn => columnDisplayName;
            public DataColumn DescriptionColumn => columnDescription;

            /// <summary>
            /// Counts every row in the collection, including those marked Deleted, so it can exceed
            /// the number of live rows that IsEqual and the finders consider.
            /// </summary>
            public int Count => Rows.Count;

            public CTCADGroupRow this[int index] => (CTCADGroupRow)Rows[index];

            /// <summary>
            /// The values must follow the column order set in the constructor; Rows.Add applies the
            /// primary key, so a duplicate ID throws and the row is not added.
            /// </summary>
            public CTCADGroupRow AddCTCADGroupRow(Guid ID, int ChangeState, string ADSystemID, string ADDomainSystemID, string ADSamAccountName, string DisplayName, string Description)
            {
                var row = (CTCADGroupRow)NewRow();
                row.ItemArray = new object[] { ID, ChangeState, ADSystemID, ADDomainSystemID, ADSamAccountName, DisplayName, Description };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Returns null when no row has this ID.
            /// </summary>
            public CTCADGroupRow FindByID(Guid ID) => (CTCADGroupRow)Rows.Find(ID);

            /// <summary>
            /// The group with this AD security identifier (SID), or null.
            /// </summary>
            public CTCADGroupRow FindByADSystemID(string ADSystemID) =>
                this.Where(IsLive).FirstOrDefault(r => !r.IsADSystemIDNull() && string.Equals(r.ADSystemID, ADSystemID, StringComparison.OrdinalIgnoreCase));

            public override DataTable Clone()
            {
                // The base clone makes the table through CreateInstance and copies its columns and
                // key; InitVars then points the cached column fields at the copy's own columns.
                var clone = (CTCADGroupDataTable)base.Clone();
                clone.InitVars();
                return clone;
            }

            /// <summary>
            /// Used by the base Clone so that copies are again a CTCADGroupDataTable and not a
            /// plain DataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new CTCADGroupDataTable();

            /// <summary>
            /// Every row this table creates is a CTCADGroupRow, which is what makes the casts in
            /// the indexer, AddCTCADGroupRow and FindByID valid.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CTCADGroupRow(builder);

            /// <summary>
            /// Lets DataTable build typed arrays, such as those from GetChildRows or Select, as
            /// CTCADGroupRow[].
            /// </summary>
            protected override Type GetRowType() => typeof(CTCADGroupRow);
        }

        public partial class CTCADGroupRow : DataRow
        {
            /// <summary>
            /// The row's own table, kept so every property reads through the typed column fields.
            /// </summary>
            private readonly CTCADGroupDataTable tableCTCADGroup;

            internal CTCADGroupRow(DataRowBuilder builder) : base(builder)
            {
                tableCTCADGroup = (CTCADGroupDataTable)Table;
            }

            public Guid ID
            {
                get => (Guid)this[tableCTCADGroup.IDColumn];
                set => this[tableCTCADGroup.IDColumn] = value;
            }

            public int ChangeState
            {
                get => (int)this[tableCTCADGroup.ChangeStateColumn];
                set => this[tableCTCADGroup.ChangeStateColumn] = value;
            }

            /// <summary>
            /// Casts the stored int to ChangeStates and back with no range check, so any int in the
            /// column passes through unchanged.
            /// </summary>
            public ChangeStates ChangeStatesEnum
            {
                get => (ChangeStates)ChangeState;
                set => ChangeState = (int)value;
            }

            public string ADSystemID
            {
                // Throws StrongTypingException when the column holds DBNull; test with
                // IsADSystemIDNull first.
                get => Get(tableCTCADGroup.ADSystemIDColumn);
                set => this[tableCTCADGroup.ADSystemIDColumn] = value;
            }

            public string ADDomainSystemID
            {
                get => Get(tableCTCADGroup.ADDomainSystemIDColumn);
                set => this[tableCTCADGroup.ADDomainSystemIDColumn] = value;
            }

            public string ADSamAccountName
            {
                get => Get(tableCTCADGroup.ADSamAccountNameColumn);
                set => this[tableCTCADGroup.ADSamAccountNameColumn] = value;
            }

            public string DisplayName
            {
                get => Get(tableCTCADGroup.DisplayNameColumn);
                set => this[tableCTCADGroup.DisplayNameColumn] = value;
            }

            public string Description
            {
                get => Get(tableCTCADGroup.DescriptionColumn);
                set => this[tableCTCADGroup.DescriptionColumn] = value;
            }

            /// <summary>
            /// The SID finder tests this before reading ADSystemID, so a group with a DBNull SID is
            /// skipped instead of making the getter throw; as a result a null argument never finds
            /// a group.
            /// </summary>
            public bool IsADSystemIDNull() => IsNull(tableCTCADGroup.ADSystemIDColumn);

            /// <summary>
            /// A group whose SID is cleared this way no longer turns up in the SID finder's
            /// results.
            /// </summary>
            public void SetADSystemIDNull() => this[tableCTCADGroup.ADSystemIDColumn] = DBNull.Value;

            public bool IsADDomainSystemIDNull() => IsNull(tableCTCADGroup.ADDomainSystemIDColumn);

            public void SetADDomainSystemIDNull() => this[tableCTCADGroup.ADDomainSystemIDColumn] = DBNull.Value;

            public bool IsADSamAccountNameNull() => IsNull(tableCTCADGroup.ADSamAccountNameColumn);

            public void SetADSamAccountNameNull() => this[tableCTCADGroup.ADSamAccountNameColumn] = DBNull.Value;

            /// <summary>
            /// Returns the group's memberships through the relation; the cast works because
            /// GroupUserLookupDataTable.GetRowType makes the returned array a GroupUserLookupRow[].
            /// </summary>
            public GroupUserLookupRow[] GetGroupUserLookupRows() =>
                (GroupUserLookupRow[])GetChildRows(Table.ChildRelations["CTCADGroup_GroupUserLookup"]);

            /// <summary>
            /// Shared by the string properties: returns the current value, or throws
            /// StrongTypingException naming the column when it is DBNull; an empty string is
            /// returned as is.
            /// </summary>
            private string Get(DataColumn column)
            {
                if (IsNull(column))
                {
                    throw new StrongTypingException("The value for column '" + column.ColumnName + "' in table 'CTCADGroup' is DBNull.");
                }

                return (string)this[column];
            }
        }

        #endregion

        #region TELBEZOUser

        [Serializable]
        public partial class TELBEZOUserDataTable : TypedTableBase<TELBEZOUserRow>
        {
            /// <summary>
            /// Cached column objects for the user row properties, refreshed by InitVars on a cloned
            /// table.
            /// </summary>
            private DataColumn columnID;
            private DataColumn columnChangeState;
            private DataColumn columnADSystemID;
            private DataColumn columnADDomainSystemID;
            private DataColumn columnADSamAccountName;
            private DataColumn columnDisplayName;
            private DataColumn columnDescription;
            private DataColumn columnEmailAddress;
            private DataColumn columnFirstName;
            private DataColumn columnLastName;
            private DataColumn columnIsTELBEZOAccountEnabled;
            private DataColumn columnAlreadyUpdated;

            /// <summary>
            /// As for groups, only ID and ChangeState are required and the AD identifier columns
            /// have no default; a new user is enabled, not yet updated, and has empty name,
            /// description and e-mail fields.
            /// </summary>
            public TELBEZOUserDataTable()
            {
                TableName = "TELBEZOUser";
                columnID = Columns.Add("ID", typeof(Guid));
                columnChangeState = Columns.Add("ChangeState", typeof(int));
                columnADSystemID = Columns.Add("ADSystemID", typeof(string));
                columnADDomainSystemID = Columns.Add("ADDomainSystemID", typeof(string));
                columnADSamAccountName = Columns.Add("ADSamAccountName", typeof(string));
                columnDisplayName = Columns.Add("DisplayName", typeof(string));
                columnDescription = Columns.Add("Description", typeof(string));
                columnEmailAddress = Columns.Add("EmailAddress", typeof(string));
                columnFirstName = Columns.Add("FirstName", typeof(string));
                columnLastName = Columns.Add("LastName", typeof(string));
                columnIsTELBEZOAccountEnabled = Columns.Add("IsTELBEZOAccountEnabled", typeof(bool));
                // Not part of a snapshot's content as far as IsEqual goes: that comparison skips
                // this column.
                columnAlreadyUpdated = Columns.Add("AlreadyUpdated", typeof(bool));
                columnID.AllowDBNull = false;
                columnChangeState.AllowDBNull = false;
                columnChangeState.DefaultValue = (int)ChangeStates.Unchanged;
                columnDisplayName.DefaultValue = string.Empty;
                columnDescription.DefaultValue = string.Empty;
                columnEmailAddress.DefaultValue = string.Empty;
                columnFirstName.DefaultValue = string.Empty;
                columnLastName.DefaultValue = string.Empty;
                columnIsTELBEZOAccountEnabled.DefaultValue = true;
                columnAlreadyUpdated.DefaultValue = false;
                PrimaryKey = new[] { columnID };
            }

            internal void InitVars()
            {
                columnID = Columns["ID"];
                columnChangeState = Columns["ChangeState"];
                columnADSystemID = Columns["ADSystemID"];
                columnADDomainSystemID = Columns["ADDomainSystemID"];
                columnADSamAccountName = Columns["ADSamAccountName"];
                columnDisplayName = Columns["DisplayName"];
                columnDescription = Columns["Description"];
                columnEmailAddress = Columns["EmailAddress"];
                columnFirstName = Columns["FirstName"];
                columnLastName = Columns["LastName"];
                columnIsTELBEZOAccountEnabled = Columns["IsTELBEZOAccountEnabled"];
                columnAlreadyUpdated = Columns["AlreadyUpdated"];
            }

            public DataColumn IDColumn => columnID;
            public DataColumn ChangeStateColumn => columnChangeState;
            public DataColumn ADSystemIDColumn => columnADSystemID;
            public DataColumn ADDomainSystemIDColumn => columnADDomainSystemID;
            public DataColumn ADSamAccountNameColumn => columnADSamAccountName;
            public DataColumn DisplayNameColumn => columnDisplayName;
            public DataColumn DescriptionColumn => columnDescription;
            public DataColumn EmailAddressColumn => columnEmailAddress;
            public DataColumn FirstNameColumn => columnFirstName;
            public DataColumn LastNameColumn => columnLastName;
            public DataColumn IsTELBEZOAccountEnabledColumn => columnIsTELBEZOAccountEnabled;
            public DataColumn AlreadyUpdatedColumn => columnAlreadyUpdated;

            /// <summary>
            /// Includes rows marked Deleted, like the group table's Count.
            /// </summary>
            public int Count => Rows.Count;

            public TELBEZOUserRow this[int index] => (TELBEZOUserRow)Rows[index];

            /// <summary>
            /// Values must follow the constructor's column order; a duplicate ID makes Rows.Add
            /// throw and the row is not added.
            /// </summary>
            public TELBEZOUserRow AddTELBEZOUserRow(Guid ID, int ChangeState, string ADSystemID, string ADDomainSystemID, string ADSamAccountName, string DisplayName, string Description,
                string EmailAddress, string FirstName, string LastName, bool IsTELBEZOAccountEnabled, bool AlreadyUpdated)
            {
                var row = (TELBEZOUserRow)NewRow();
                row.ItemArray = new object[] { ID, ChangeState, ADSystemID, ADDomainSystemID, ADSamAccountName, DisplayName, Description, EmailAddress, FirstName, LastName, IsTELBEZOAccountEnabled, AlreadyUpdated };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Returns null when no row has this ID.
            /// </summary>
            public TELBEZOUserRow FindByID(Guid ID) => (TELBEZOUserRow)Rows.Find(ID);

            /// <summary>
            /// The user linked to the AD account with this security identifier (SID), or null.
            /// </summary>
            public TELBEZOUserRow FindByADSystemID(string ADSystemID) =>
                this.Where(IsLive).FirstOrDefault(r => !r.IsADSystemIDNull() && string.Equals(r.ADSystemID, ADSystemID, StringComparison.OrdinalIgnoreCase));

            /// <summary>
            /// The user with this e-mail address (compared without regard to case), or null.
            /// </summary>
            public TELBEZOUserRow FindByEmailAddress(string EmailAddress) =>
                this.Where(IsLive).FirstOrDefault(r => string.Equals(r.EmailAddress, EmailAddress, StringComparison.OrdinalIgnoreCase));

            /// <summary>
            /// How many users are linked to an AD account.
            /// </summary>
            public int GetADLinkedUserCount() => this.Where(IsLive).Count(r => r.IsActiveDirectoryLinked);

            public override DataTable Clone()
            {
                // Rebinds the cached column fields to the copy's own columns after the base clone.
                var clone = (TELBEZOUserDataTable)base.Clone();
                clone.InitVars();
                return clone;
            }

            /// <summary>
            /// Keeps clones typed as TELBEZOUserDataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new TELBEZOUserDataTable();

            /// <summary>
            /// Makes every row of this table a TELBEZOUserRow, so the typed casts hold.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new TELBEZOUserRow(builder);

            /// <summary>
            /// Makes arrays built by DataTable, such as GetChildRows results, TELBEZOUserRow[].
            /// </summary>
            protected override Type GetRowType() => typeof(TELBEZOUserRow);
        }

        public partial class TELBEZOUserRow : DataRow
        {
            private readonly TELBEZOUserDataTable tableTELBEZOUser;

            internal TELBEZOUserRow(DataRowBuilder builder) : base(builder)
            {
                tableTELBEZOUser = (TELBEZOUserDataTable)Table;
            }

            public Guid ID
            {
                get => (Guid)this[tableTELBEZOUser.IDColumn];
                set => this[tableTELBEZOUser.IDColumn] = value;
            }

            public int ChangeState
            {
                get => (int)this[tableTELBEZOUser.ChangeStateColumn];
                set => this[tableTELBEZOUser.ChangeStateColumn] = value;
            }

            public ChangeStates ChangeStatesEnum
            {
                get => (ChangeStates)ChangeState;
                set => ChangeState = (int)value;
            }

            public string ADSystemID
            {
                get => Get(tableTELBEZOUser.ADSystemIDColumn);
                set => this[tableTELBEZOUser.ADSystemIDColumn] = value;
            }

            public string ADDomainSystemID
            {
                get => Get(tableTELBEZOUser.ADDomainSystemIDColumn);
                set => this[tableTELBEZOUser.ADDomainSystemIDColumn] = value;
            }

            public string ADSamAccountName
            {
                get => Get(tableTELBEZOUser.ADSamAccountNameColumn);
                set => this[tableTELBEZOUser.ADSamAccountNameColumn] = value;
            }

            public string DisplayName
            {
                get => Get(tableTELBEZOUser.DisplayNameColumn);
                set => this[tableTELBEZOUser.DisplayNameColumn] = value;
            }

            public string Description
            {
                get => Get(tableTELBEZOUser.DescriptionColumn);
                set => this[tableTELBEZOUser.DescriptionColumn] = value;
            }

            public string EmailAddress
            {
                // The e-mail finder reads this on every live row with no null test, so a live user
                // whose e-mail is DBNull makes that search throw StrongTypingException; new rows
                // get an empty string by default.
                get => Get(tableTELBEZOUser.EmailAddressColumn);
                set => this[tableTELBEZOUser.EmailAddressColumn] = value;
            }

            public string FirstName
            {
                get => Get(tableTELBEZOUser.FirstNameColumn);
                set => this[tableTELBEZOUser.FirstNameColumn] = value;
            }

            public string LastName
            {
                get => Get(tableTELBEZOUser.LastNameColumn);
                set => this[tableTELBEZOUser.LastNameColumn] = value;
            }

            public bool IsTELBEZOAccountEnabled
            {
                // A direct cast, so a DBNull value here throws InvalidCastException, unlike
                // AlreadyUpdated.
                get => (bool)this[tableTELBEZOUser.IsTELBEZOAccountEnabledColumn];
                set => this[tableTELBEZOUser.IsTELBEZOAccountEnabledColumn] = value;
            }

            /// <summary>
            /// Set while one sync run has already brought this user up to date (a user in several groups is
            /// refreshed once).
            /// </summary>
            public bool AlreadyUpdated
            {
                // Unlike the other getters, a DBNull value reads as false instead of throwing.
                get => !IsNull(tableTELBEZOUser.AlreadyUpdatedColumn) && (bool)this[tableTELBEZOUser.AlreadyUpdatedColumn];
                set => this[tableTELBEZOUser.AlreadyUpdatedColumn] = value;
            }

            /// <summary>
            /// Whether the user is linked to an AD account: it has the account's SID.
            /// </summary>
            public bool IsActiveDirectoryLinked => !IsADSystemIDNull() && !string.IsNullOrWhiteSpace(ADSystemID);

            /// <summary>
            /// Tested before ADSystemID is read, both by IsActiveDirectoryLinked and by the SID
            /// finder. A user counts as linked only if the SID is present and not blank: three live
            /// users whose SIDs are DBNull, "   " and a real value give a linked-user count of 1.
            /// </summary>
            public bool IsADSystemIDNull() => IsNull(tableTELBEZOUser.ADSystemIDColumn);

            public void SetADSystemIDNull() => this[tableTELBEZOUser.ADSystemIDColumn] = DBNull.Value;

            public bool IsADDomainSystemIDNull() => IsNull(tableTELBEZOUser.ADDomainSystemIDColumn);

            public void SetADDomainSystemIDNull() => this[tableTELBEZOUser.ADDomainSystemIDColumn] = DBNull.Value;

            public bool IsADSamAccountNameNull() => IsNull(tableTELBEZOUser.ADSamAccountNameColumn);

            public void SetADSamAccountNameNull() => this[tableTELBEZOUser.ADSamAccountNameColumn] = DBNull.Value;

            /// <summary>
            /// Returns the user's memberships; the array has type GroupUserLookupRow[] because of
            /// the child table's GetRowType.
            /// </summary>
            public GroupUserLookupRow[] GetGroupUserLookupRows() =>
                (GroupUserLookupRow[])GetChildRows(Table.ChildRelations["TELBEZOUser_GroupUserLookup"]);

            private string Get(DataColumn column)
            {
                if (IsNull(column))
                {
                    throw new StrongTypingException("The value for column '" + column.ColumnName + "' in table 'TELBEZOUser' is DBNull.");
                }

                return (string)this[column];
            }
        }

        #endregion

        #region GroupUserLookup

        [Serializable]
        public partial class GroupUserLookupDataTable : TypedTableBase<GroupUserLookupRow>
        {
            /// <summary>
            /// Cached column objects for membership rows, refreshed by InitVars after cloning.
            /// </summary>
            private DataColumn columnGroupID;
            private DataColumn columnUserID;
            private DataColumn columnChangeState;

            /// <summary>
            /// Both key columns and ChangeState are required.
            /// </summary>
            public GroupUserLookupDataTable()
            {
                TableName = "GroupUserLookup";
                columnGroupID = Columns.Add("GroupID", typeof(Guid));
                columnUserID = Columns.Add("UserID", typeof(Guid));
                columnChangeState = Columns.Add("ChangeState", typeof(int));
                columnGroupID.AllowDBNull = false;
                columnUserID.AllowDBNull = false;
                columnChangeState.AllowDBNull = false;
                columnChangeState.DefaultValue = (int)ChangeStates.Unchanged;
                // The composite key allows one row per group and user pair: a user may be in many
                // groups and a group may hold many users, but the same pair appears only once.
                PrimaryKey = new[] { columnGroupID, columnUserID };
            }

            internal void InitVars()
            {
                columnGroupID = Columns["GroupID"];
                columnUserID = Columns["UserID"];
                columnChangeState = Columns["ChangeState"];
            }

            public DataColumn GroupIDColumn => columnGroupID;
            public DataColumn UserIDColumn => columnUserID;
            public DataColumn ChangeStateColumn => columnChangeState;

            public int Count => Rows.Count;

            public GroupUserLookupRow this[int index] => (GroupUserLookupRow)Rows[index];

            /// <summary>
            /// Stores the IDs of the two parent rows, not the row objects; while constraints are
            /// enforced, Rows.Add throws if either ID is missing from its parent table or if the
            /// pair is already present.
            /// </summary>
            public GroupUserLookupRow AddGroupUserLookupRow(CTCADGroupRow parentCTCADGroupRowByCTCADGroup_GroupUserLookup, TELBEZOUserRow parentTELBEZOUserRowByTELBEZOUser_GroupUserLookup, int ChangeState)
            {
                var row = (GroupUserLookupRow)NewRow();
                row.ItemArray = new object[] { parentCTCADGroupRowByCTCADGroup_GroupUserLookup.ID, parentTELBEZOUserRowByTELBEZOUser_GroupUserLookup.ID, ChangeState };
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// The key values go in key order, GroupID then UserID; returns null when the pair is
            /// absent.
            /// </summary>
            public GroupUserLookupRow FindByGroupIDUserID(Guid GroupID, Guid UserID) => (GroupUserLookupRow)Rows.Find(new object[] { GroupID, UserID });

            public override DataTable Clone()
            {
                // Rebinds the cached column fields to the copy's own columns after the base clone.
                var clone = (GroupUserLookupDataTable)base.Clone();
                clone.InitVars();
                return clone;
            }

            /// <summary>
            /// Keeps clones typed as GroupUserLookupDataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new GroupUserLookupDataTable();

            /// <summary>
            /// Makes every row of this table a GroupUserLookupRow, which the casts in the group and
            /// user GetGroupUserLookupRows methods depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new GroupUserLookupRow(builder);

            /// <summary>
            /// Makes arrays from GetChildRows on either parent relation GroupUserLookupRow[].
            /// </summary>
            protected override Type GetRowType() => typeof(GroupUserLookupRow);
        }

        public partial class GroupUserLookupRow : DataRow
        {
            private readonly GroupUserLookupDataTable tableGroupUserLookup;

            internal GroupUserLookupRow(DataRowBuilder builder) : base(builder)
            {
                tableGroupUserLookup = (GroupUserLookupDataTable)Table;
            }

            public Guid GroupID
            {
                get => (Guid)this[tableGroupUserLookup.GroupIDColumn];
                // While constraints are enforced, the new GroupID must belong to an existing
                // group.
                set => this[tableGroupUserLookup.GroupIDColumn] = value;
            }

            public Guid UserID
            {
                get => (Guid)this[tableGroupUserLookup.UserIDColumn];
                set => this[tableGroupUserLookup.UserIDColumn] = value;
            }

            public int ChangeState
            {
                get => (int)this[tableGroupUserLookup.ChangeStateColumn];
                set => this[tableGroupUserLookup.ChangeStateColumn] = value;
            }

            public ChangeStates ChangeStatesEnum
            {
                get => (ChangeStates)ChangeState;
                set => ChangeState = (int)value;
            }

            /// <summary>
            /// Resolves the parent group through the relation from this row's GroupID; the getter
            /// returns null when no group matches, and the setter copies the given group's ID into
            /// GroupID.
            /// </summary>
            public CTCADGroupRow CTCADGroupRow
            {
                get => (CTCADGroupRow)GetParentRow(Table.ParentRelations["CTCADGroup_GroupUserLookup"]);
                set => SetParentRow(value, Table.ParentRelations["CTCADGroup_GroupUserLookup"]);
            }

            /// <summary>
            /// Resolves the parent user from this row's UserID in the same way; the setter copies
            /// the given user's ID into UserID.
            /// </summary>
            public TELBEZOUserRow TELBEZOUserRow
            {
                get => (TELBEZOUserRow)GetParentRow(Table.ParentRelations["TELBEZOUser_GroupUserLookup"]);
                set => SetParentRow(value, Table.ParentRelations["TELBEZOUser_GroupUserLookup"]);
            }
        }

        #endregion
    }
}
