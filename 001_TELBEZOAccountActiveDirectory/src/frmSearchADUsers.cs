using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using TELBEZO.Util.ActiveDirectoryTools;

namespace TELBEZO.Account.ActiveDirectory {
    /// <summary>
    /// Searches one domain of the current forest for user accounts, by name, account name or e-mail
    /// address ('*' is a wildcard), and returns the users the administrator selects with the domain
    /// they were found in.
    /// </summary>
    internal partial class frmSearchADUsers : Form {
        #region Fields
        private ListViewColumnSorter lvwColumnSorter;
        private ActiveDirectoryFunctions _adFunctions;
        private bool mAgencyUsersOnly;
        #endregion

        /// <summary>
        /// Constructor for the UserSearch dialog.
        /// </summary>
        /// <param name="AllowMultipleSelection">Several users can be selected at once.</param>
        /// <param name="pADFunctions">The directory functions to resolve the found accounts with (the shared ones when null).</param>
        /// <param name="AgencyUsersOnly">Only accounts whose name starts with "TELBEZO-" are listed.</param>
        public frmSearchADUsers(bool AllowMultipleSelection, ActiveDirectoryFunctions pADFunctions, bool AgencyUsersOnly) {
            InitializeComponent();

            _adFunctions = pADFunctions;
            if (_adFunctions == null)
                _adFunctions = Common.GetActiveDirectoryFunctions();
            mAgencyUsersOnly = AgencyUsersOnly;
            // The dialog defaults to Cancel, so closing it any way other than OK reports Cancel.
            DialogResult = DialogResult.Cancel;

            lvUsers.MultiSelect = AllowMultipleSelection;
            lvUsers.Items.Clear();
            // A width of -2 sizes the last column to fill the remaining width of the list view.
            lvUsers.Columns[lvUsers.Columns.Count - 1].Width = -2;

            // The position of each combo entry is the attribute searched (see SearchAttributes).
            cmbSearchBy.SelectedIndex = 0;

            cmbDomains.Items.Clear();
            foreach (Domain domain in Forest.GetCurrentForest().Domains) {
                cmbDomains.Items.Add(domain);
            }
            if (cmbDomains.Items.Count > 0)
                cmbDomains.SelectedIndex = 0;

            lvwColumnSorter = new ListViewColumnSorter();
            lvUsers.ListViewItemSorter = lvwColumnSorter;
        }

        /// <summary>
        /// Returns the users that the administrator selected from the list, and their domain.
        /// </summary>
        public List<UserPrincipal> GetSelectedUsers(out Domain domain) {
            domain = (Domain)cmbDomains.SelectedItem;

            List<UserPrincipal> users = new List<UserPrincipal>();
            foreach (ListViewItem item in lvUsers.SelectedItems) {
                UserPrincipal user = item.Tag as UserPrincipal;
                if (user != null)
                    users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// The attributes searched for each entry of the search-by combo: name, account name, e-mail address.
        /// </summary>
        private static readonly string[][] SearchAttributes = {
            new[] { "displayName", "name" },
            new[] { "sAMAccountName" },
            new[] { "mail" }
        };

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter value, except the
        /// '*' wildcard.
        /// </summary>
        private static string EscapeLdapFilterValue(string value) {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value) {
                switch (c) {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// The user accounts of a domain whose searched attribute matches the text.
        /// </summary>
        private List<UserPrincipal> SearchForUsers(Domain domain, string text, int searchBy) {
            string value = string.IsNullOrWhiteSpace(text) ? "*" : EscapeLdapFilterValue(text.Trim());
            StringBuilder filter = new StringBuilder("(&(objectCategory=person)(objectClass=user)(|");
            foreach (string attribute in SearchAttributes[searchBy])
                filter.Append('(').Append(attribute).Append('=').Append(value).Append(')');
            filter.Append("))");

            List<UserPrincipal> users = new List<UserPrincipal>();
            using (DirectorySearcher searcher = new DirectorySearcher(domain.GetDirectoryEntry())) {
                searcher.Filter = filter.ToString();
                searcher.PropertiesToLoad.Add("sAMAccountName");
                searcher.PropertiesToLoad.Add("objectSid");
                using (SearchResultCollection results = searcher.FindAll()) {
                    foreach (SearchResult result in results) {
                        if (result.Properties["sAMAccountName"].Count == 0)
                            continue;
                        string samAccountName = result.Properties["sAMAccountName"][0].ToString();
                        string sid = null;
                        byte[] sidBytes = result.Properties["objectSid"].Count > 0 ? result.Properties["objectSid"][0] as byte[] : null;
                        if (sidBytes != null)
                            sid = new SecurityIdentifier(sidBytes, 0).ToString();

                        // The account is resolved to its principal the way the sync finds users.
                        string newSidFound = null;
                        DirectoryEntry userEntry = null;
                        UserPrincipal user = _adFunctions.FindUserInDomain(domain, samAccountName, sid, ref newSidFound, ref userEntry);
                        if (user != null)
                            users.Add(user);
                    }
                }
            }

            return users;
        }

        #region Event Handlers
        private void frmSearchADUsers_Shown(object sender, EventArgs e) {
            try {
                txtSearchBy.Focus();
            } catch (Exception ex) {
                Common.LogException(ex, "Unable to set focus to input search string textbox", this);
            }
        }

        private void cmdSearch_Click(object sender, EventArgs e) {
            try {
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                Domain domain = (Domain)cmbDomains.SelectedItem;
                List<UserPrincipal> results = SearchForUsers(domain, txtSearchBy.Text, cmbSearchBy.SelectedIndex);

                lvUsers.Items.Clear();
                foreach (UserPrincipal user in results) {
                    // As in the group members dialog, agency mode lists only the "TELBEZO-" accounts.
                    if (mAgencyUsersOnly && (user.SamAccountName == null || !user.SamAccountName.StartsWith("TELBEZO-", StringComparison.InvariantCultureIgnoreCase)))
                        continue;

                    ListViewItem item = lvUsers.Items.Add(user.DisplayName);
                    item.SubItems.Add(user.SamAccountName);
                    item.SubItems.Add(user.EmailAddress);
                    item.SubItems.Add(user.Description);
                    item.Tag = user;
                }
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error searching for users", this);
            } finally {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }
        }

        private void txtSearchBy_KeyUp(object sender, KeyEventArgs e) {
            try {
                if (e.KeyCode == Keys.Return)
                    cmdSearch_Click(this, null);
            }
            catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        private void cmdOK_Click(object sender, EventArgs e) {
            try {
                DialogResult = DialogResult.OK;
                Close();
            } catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            try {
                DialogResult = DialogResult.Cancel;
                Close();
            } catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        private void lvUsers_ColumnClick(object sender, ColumnClickEventArgs e) {
            try {
                if (e.Column == lvwColumnSorter.SortColumn) {
                    if (lvwColumnSorter.Order == SortOrder.Ascending)
                        lvwColumnSorter.Order = SortOrder.Descending;
                    else
                        lvwColumnSorter.Order = SortOrder.Ascending;
                } else {
                    lvwColumnSorter.SortColumn = e.Column;
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }

                lvUsers.Sort();
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error occurred sorting the listview by the column clicked", this);
            }
        }

        private void lvUsers_MouseDoubleClick(object sender, MouseEventArgs e) {
            try {
                // A double-click on a user takes it, like OK.
                if (lvUsers.HitTest(e.X, e.Y).Item != null)
                    cmdOK_Click(this, null);
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error occurred double-clicking a user from the list", this);
            }
        }
        #endregion
    }
}
