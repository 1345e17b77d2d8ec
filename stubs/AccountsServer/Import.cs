// The bulk import of the accounts web API stand-in: it reads the workbook that the AD Synchronizer (003) fills from
// its template (Resources/AccountBulkImportAdServerSchema.xlsx) and keeps its groups and users in the state.
// The sheets are found by name ("Users", "Groups") and their columns by the names of the header row (row 1); a
// column without a name is not read, and a row with no value in the named columns (a user the synchronizer could
// not write) is passed over.
//   Users: Email, First Name, Last Name, Description, Title, Mobile, Enabled, Groups (names joined with ';'),
//          AD System ID, AD Linked.
//   Groups: Name, Description, AD System ID, AD Linked.
// A group or user with an AD System ID is the kept one of that id, else the kept one of that name or e-mail; it is
// updated, or added when there is none. A user's groups are the named groups that are kept after the Groups sheet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using TELBEZO.Account.Data.Models;

namespace AccountsServer
{
    public static class Import
    {
        /// <summary>
        /// Keeps the groups and users of the workbook in the state, for the user who imports them, and returns what
        /// was done. An unreadable workbook, or one without the two sheets, throws InvalidDataException and changes
        /// nothing.
        /// </summary>
        public static ImportRecord Run(State state, byte[] workbookBytes, Guid userId)
        {
            XLWorkbook workbook;
            try
            {
                workbook = new XLWorkbook(new MemoryStream(workbookBytes));
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("The file is not a readable xlsx workbook: " + ex.Message, ex);
            }

            using (workbook)
            {
                var usersSheet = Sheet(workbook, "Users");
                var groupsSheet = Sheet(workbook, "Groups");
                var record = new ImportRecord { Date = DateTime.UtcNow, UserId = userId };

                foreach (var row in Rows(groupsSheet))
                {
                    string name = row.Text("Name");
                    if (name.Length == 0)
                    {
                        record.GroupErrors.Add(new UserGroupImportError(name, "Row " + row.Number + " has no group name."));
                        continue;
                    }

                    string sid = row.Text("AD System ID");
                    var group = state.Groups.FirstOrDefault(g => sid.Length > 0 ? g.ADSystemID == sid : Same(g.Name, name));
                    if (group == null)
                    {
                        group = new KeptGroup { Id = Guid.NewGuid() };
                        state.Groups.Add(group);
                    }

                    group.Name = name;
                    group.Description = row.Text("Description");
                    group.ADSystemID = sid;
                    group.ADLinked = row.Flag("AD Linked", false);
                    group.UpdatedByUserId = userId;
                    group.UpdatedDate = record.Date;
                    record.Groups++;
                }

                foreach (var row in Rows(usersSheet))
                {
                    string email = row.Text("Email");
                    if (email.Length == 0)
                    {
                        record.UserErrors.Add(new UserAccountImportError(email, "Row " + row.Number + " has no e-mail address."));
                        continue;
                    }

                    string sid = row.Text("AD System ID");
                    var user = state.Users.FirstOrDefault(u => sid.Length > 0 ? u.ADSystemID == sid : Same(u.Email, email));
                    if (user == null)
                    {
                        user = new KeptUser { Id = Guid.NewGuid() };
                        state.Users.Add(user);
                    }

                    user.Email = email;
                    user.FirstName = row.Text("First Name");
                    user.LastName = row.Text("Last Name");
                    user.Description = row.Text("Description");
                    user.Title = row.Text("Title");
                    user.Mobile = row.Text("Mobile");
                    user.Enabled = row.Flag("Enabled", true);
                    user.ADSystemID = sid;
                    user.ADLinked = row.Flag("AD Linked", false);
                    user.Groups.Clear();
                    foreach (string groupName in row.Text("Groups").Split(';').Select(g => g.Trim()).Where(g => g.Length > 0))
                    {
                        var group = state.Groups.FirstOrDefault(g => Same(g.Name, groupName));
                        if (group == null)
                        {
                            record.UserErrors.Add(new UserAccountImportError(email, "The group " + groupName + " is unknown."));
                        }
                        else if (!user.Groups.Contains(group.Name))
                        {
                            user.Groups.Add(group.Name);
                        }
                    }

                    user.UpdatedByUserId = userId;
                    user.UpdatedDate = record.Date;
                    record.Users++;
                }

                state.Imports.Add(record);
                return record;
            }
        }

        private static IXLWorksheet Sheet(XLWorkbook workbook, string name)
        {
            IXLWorksheet sheet;
            if (!workbook.TryGetWorksheet(name, out sheet))
            {
                throw new InvalidDataException("The workbook has no " + name + " sheet.");
            }

            return sheet;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The rows under the header row that have a value in a named column.
        /// </summary>
        private static IEnumerable<Row> Rows(IXLWorksheet sheet)
        {
            var columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var header = sheet.Row(1);
            int lastColumn = sheet.LastColumnUsed() == null ? 0 : sheet.LastColumnUsed().ColumnNumber();
            for (int column = 1; column <= lastColumn; column++)
            {
                string name = Row.TextOf(header.Cell(column)).Trim();
                if (name.Length > 0 && !columns.ContainsKey(name))
                {
                    columns.Add(name, column);
                }
            }

            int lastRow = sheet.LastRowUsed() == null ? 0 : sheet.LastRowUsed().RowNumber();
            for (int number = 2; number <= lastRow; number++)
            {
                var row = new Row(sheet.Row(number), number, columns);
                if (columns.Keys.Any(name => row.Text(name).Length > 0))
                {
                    yield return row;
                }
            }
        }

        private class Row
        {
            private readonly IXLRow _row;
            private readonly Dictionary<string, int> _columns;

            internal Row(IXLRow row, int number, Dictionary<string, int> columns)
            {
                _row = row;
                Number = number;
                _columns = columns;
            }

            internal int Number { get; }

            /// <summary>
            /// The trimmed text of the named column ("" when the sheet has no such column or the cell is empty).
            /// </summary>
            internal string Text(string column)
            {
                int number;
                return _columns.TryGetValue(column, out number) ? TextOf(_row.Cell(number)).Trim() : string.Empty;
            }

            /// <summary>
            /// The yes or no of the named column: a TRUE/FALSE cell, a number (0 is no) or the text true/false; the
            /// default when it is empty or other text.
            /// </summary>
            internal bool Flag(string column, bool emptyValue)
            {
                int number;
                if (!_columns.TryGetValue(column, out number))
                {
                    return emptyValue;
                }

                var value = _row.Cell(number).Value;
                if (value.IsBoolean)
                {
                    return value.GetBoolean();
                }

                if (value.IsNumber)
                {
                    return value.GetNumber() != 0;
                }

                bool flag;
                string text = TextOf(_row.Cell(number)).Trim();
                return bool.TryParse(text, out flag) ? flag : emptyValue;
            }

            internal static string TextOf(IXLCell cell)
            {
                var value = cell.Value;
                if (value.IsBlank)
                {
                    return string.Empty;
                }

                if (value.IsBoolean)
                {
                    return value.GetBoolean() ? "true" : "false";
                }

                if (value.IsNumber)
                {
                    return value.GetNumber().ToString(CultureInfo.InvariantCulture);
                }

                return value.IsText ? value.GetText() : value.ToString();
            }
        }
    }
}
