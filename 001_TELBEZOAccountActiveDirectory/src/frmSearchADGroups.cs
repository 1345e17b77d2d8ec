/*
 * Searches the directory for groups and lets the user pick some, returning them as GroupPrincipal
 * objects. The constructor fills the domain list either with one "<GC On Root>" text entry or with
 * the domains of the current forest, and that choice, held in
 * mAllowUsersToLookupDomainsOutsideCurrentForest, decides how every later method gets its Domain.
 * cmdSearch_Click runs the search through _adFunctions, stores each GroupPrincipal in its row's
 * Tag, and fills in the type, description and parent DN for each row. The caller shows the dialog,
 * checks DialogResult and then calls GetSelectedItems, which reads those Tags back. Member lists
 * open in frmShowUsers from a double-click or from either of two context menus.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Windows.Forms;
using TELBEZO.Util.ActiveDirectoryTools;
using System.DirectoryServices;
using System.IO;
using System.Text;

namespace TELBEZO.Account.ActiveDirectory {
    internal partial class frmSearchADGroups : Form {
        #region Fields
        // initialized in constructor
        private ListViewItem mCurrentSelectedListViewItem; // = null
        /// <summary>
        /// Gates double-click member viewing, the cmGroups right-click menu and the
        /// cMenuItemViewMembers item handler.
        /// </summary>
        private bool mViewMembersOnDoubleClick = true; // reset in constructor
        /// <summary>
        /// Only passed through to frmShowUsers; this form never reads it otherwise.
        /// </summary>
        private bool mOnlyViewMembersInSelectedDomain = true; // set in constructor
        /// <summary>
        /// A class that allows anyone to sort the list view by the clicked column, reverse the sorting, etc.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Does the actual group search; a default instance is created when the caller passes null.
        /// </summary>
        private ActiveDirectoryFunctions _adFunctions;
        /// <summary>
        /// When true, the domain list holds a text placeholder rather than Domain objects, so no
        /// code may cast cmbDomains.SelectedItem to Domain.
        /// </summary>
        private bool mAllowUsersToLookupDomainsOutsideCurrentForest;
        #endregion

        /// <summary>
        /// Constructor for the GroupSearch dialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public frmSearchADGroups(bool ViewMembersOnDoubleClick, bool OnlyViewMembersInSelectedDomain, ActiveDirectoryFunctions pADFunctions, bool allowUsersToLookupDomainsOutsideCurrentForest) {
            //
            // The Form's Designer generated code
            //
            InitializeComponent();

            //
            // Set default field values
            //
            mAllowUsersToLookupDomainsOutsideCurrentForest = allowUsersToLookupDomainsOutsideCurrentForest;
            _adFunctions = pADFunctions;
            if (_adFunctions == null)
                _adFunctions = new ActiveDirectoryFunctions(Common.GetLoggingFunctions());
            mViewMembersOnDoubleClick = ViewMembersOnDoubleClick;
            mOnlyViewMembersInSelectedDomain = OnlyViewMembersInSelectedDomain;
            // Starts the result at Cancel; cmdOK_Click is the only handler that sets OK.
            DialogResult = DialogResult.Cancel;

            // The index is cast straight to SearchBy in cmdSearch_Click, so the order of the
            // designer's items must match that enum's values; index 0 is "Name".
            cmbSearchBy.SelectedIndex = 0;
            // Removes the sample "Test" row the designer adds.
            lvGroups.Items.Clear();
            lvGroups.Columns[lvGroups.Columns.Count - 1].Width = -2; // auto-size the last column

            cmbDomains.Items.Clear();
            if (mAllowUsersToLookupDomainsOutsideCurrentForest) {
                // A string, not a Domain; GetSelectedItems and cmdSearch_Click use
                // Domain.GetCurrentDomain() in this mode for that reason.
                cmbDomains.Items.Add("<GC On Root>");
            } else {
                foreach (Domain domain in Forest.GetCurrentForest().Domains) {
                    cmbDomains.Items.Add(domain);
                }
            }
            // Selects the first entry so SelectedItem is never null when it is cast later.
            cmbDomains.SelectedIndex = 0;

            // Create an instance of a ListView column sorter and assign it 
            // to the ListView control.
            lvwColumnSorter = new ListViewColumnSorter();
            // lvGroups.Sort() in lvGroups_ColumnClick orders rows by this sorter's SortColumn and
            // Order.
            lvGroups.ListViewItemSorter = lvwColumnSorter;
        }

        /// <summary>
        /// Returns the object that the administrator selected from the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<GroupPrincipal> GetSelectedItems(out Domain domain) {
            //
            // Get the domain for the objects returned.
            //
            if (mAllowUsersToLookupDomainsOutsideCurrentForest) {
                // Must use GetCurrentDomain() to ensure that groups are returned from ANY domain the current user has access to.
                domain = Domain.GetCurrentDomain();
            } else {
                // Valid only because, in this mode, the constructor fills the combo box with
                // Domain objects alone.
                domain = (Domain) cmbDomains.SelectedItem;
            }

            //
            // Get the list of selected objects.
            //
            List<GroupPrincipal> _groups = new List<GroupPrincipal>();
            // Each Tag is the GroupPrincipal stored by cmdSearch_Click; rows with a null Tag are
            // skipped, and an empty list is returned when nothing is selected.
            GroupPrincipal grp = null;
            foreach (ListViewItem item in lvGroups.SelectedItems) {
                grp = (GroupPrincipal) item.Tag;
                if (grp != null)
                    _groups.Add(grp);
            }

            return _groups;
        }

        /// <summary>
        /// Same result as GetSelectedItems, under a second name.
        /// </summary>
        public List<GroupPrincipal> GetSelectedGroups(out Domain domain) => GetSelectedItems(out domain);

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter value.
        /// </summary>
        private static string EscapeLdapFilterValue(string value) {
            // Null and empty input come back unchanged.
            if (string.IsNullOrEmpty(value))
                return value;
            // Each special character becomes a backslash plus two hex digits, so a value such as
            // "a*(b)" turns into "a\2a\28b\29" and matches literally instead of acting as a
            // wildcard or grouping.
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value) {
                switch (c) {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Returns the DN without its first RDN, honouring escaped characters.
        /// </summary>
        private static string GetParentDn(string dn) {
            // A backslash makes the loop skip the next character, so an escaped comma never splits
            // the DN; "CN=Smith\, J,OU=Sales,DC=x" yields "OU=Sales,DC=x".
            for (int i = 0; i < dn.Length; i++) {
                if (dn[i] == '\\') { i++; continue; }
                if (dn[i] == ',') return dn.Substring(i + 1);
            }
            // With no unescaped comma, the whole DN comes back unchanged.
            return dn;
        }

        #region Event Handlers
        /// <summary>
        /// Expects a row whose Tag is a GroupPrincipal; it opens a modal member list owned by this
        /// form for the current domain, not for the domain chosen in the combo box.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ViewGroupMembers(ListViewItem group) {
            //
            // Get the group principal for the selected item
            //
            GroupPrincipal principal = (GroupPrincipal)group.Tag;

            //
            // View that group's members.
            //
            frmShowUsers dialog = new frmShowUsers(Common.GetCurrentDomain(), principal, mOnlyViewMembersInSelectedDomain, mAllowUsersToLookupDomainsOutsideCurrentForest) {
                Text = string.Format("Users In '{0}' Group", principal.Name)
            };
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Puts focus in the search box so typing can start at once; a failure is logged rather
        /// than thrown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void frmSearchAD_Shown(object sender, EventArgs e) {
            try {
                txtSearchBy.Focus();
            } catch (Exception ex) {
                Common.LogException(ex, "Unable to set focus to input search string textbox", this);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch on every search; any exception is logged, and rows added
        /// before the failure stay visible.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cmdSearch_Click(object sender, EventArgs e) {
            try {
                // Wait cursor for the duration of the directory calls; the finally block restores
                // it on every path.
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                //
                // Setup the domain to search.
                //
                Domain domain = Domain.GetCurrentDomain();
                // Outside-forest mode always searches from the current domain, because the combo
                // box then holds only the placeholder string.
                if (!mAllowUsersToLookupDomainsOutsideCurrentForest)
                    domain = (Domain)cmbDomains.SelectedItem;

                //
                // Do Search.
                //
                List<GroupPrincipal> results = _adFunctions.SearchForGroups(domain, txtSearchBy.Text, (SearchBy)cmbSearchBy.SelectedIndex);

                //
                // Display the results
                //
                lvGroups.Items.Clear();
                // Results come from _adFunctions.SearchForGroups, with the search text and the
                // SearchBy value taken from the combo box index.
                foreach (GroupPrincipal group in results) {
                    // In outside-forest mode only groups whose Name starts with "CN=" (ignoring
                    // case) become rows; in forest mode every result is shown.
                    if (!mAllowUsersToLookupDomainsOutsideCurrentForest || group.Name.StartsWith("CN=", StringComparison.InvariantCultureIgnoreCase)) {
                        ListViewItem item = lvGroups.Items.Add(group.Name);
                        item.Tag = group;
                        string groupDn = group.DistinguishedName;

                        //
                        // Determine group type: builtin or distribution.
                        //
                        string groupType = "Distribution";
                        // A separate query per group, rooted at the search domain and matched on
                        // the escaped DN, so it can read that entry's distinguishedName.
                        DirectorySearcher searcher = new DirectorySearcher(domain.GetDirectoryEntry());
                        searcher.Filter = "(&(objectClass=group)(distinguishedName=" + EscapeLdapFilterValue(group.DistinguishedName) + "))";
                        searcher.PropertiesToLoad.Add("distinguishedName");
                        searcher.PropertiesToLoad.Add("groupType");
                        searcher.PropertiesToLoad.Add("groupExtensionDN");
                        searcher.PropertiesToLoad.Add("samAccountName");
                        // A null result is allowed: the DN column then keeps the group's full
                        // DistinguishedName.
                        SearchResult res = searcher.FindOne();
                        try {
                            searcher.Dispose();
                        }
                        catch {
                        }

                        // The label is built from two flags. A group is marked if its underlying
                        // entry's groupType has the system-created bit set, and a group whose
                        // IsSecurityGroup is false is never marked. When IsSecurityGroup is null,
                        // only the groupType check applies.
                        bool isBuiltIn = false;
                        bool? isSecurityGroup = null;
                        object groupTypeValue = ((DirectoryEntry)group.GetUnderlyingObject()).Properties["groupType"].Value;
                        // The raw attribute is tested directly on the principal's DirectoryEntry;
                        // for example 0x80000005 & 0x1 = 1 marks the group, while 0x80000002 & 0x1
                        // = 0 does not.
                        if (groupTypeValue != null && (Convert.ToInt32(groupTypeValue) & 0x1) != 0) {
                            isBuiltIn = true;
                        }
                        isSecurityGroup = group.IsSecurityGroup;
                        if (isSecurityGroup.HasValue && (isSecurityGroup.Value == false)) {
                            isBuiltIn = false;
                        }

                        // Resulting labels: marked and security gives "   (Build-In Group)
                        // (Security Group)", marked with unknown security gives "   (Build-In
                        // Group)", security only gives "   (Security Group)", and anything else
                        // keeps "Distribution".
                        if (isBuiltIn) {
                            groupType = "   (Build-In Group)";
                            if (isSecurityGroup.HasValue && (isSecurityGroup.Value == true))
                                groupType += "     (Security Group)";
                        } else if (isSecurityGroup.HasValue && (isSecurityGroup.Value == true)) {
                            groupType = "   (Security Group)";
                        }

                        // Shows the parent container instead of the group itself, e.g.
                        // "CN=Admins,OU=Groups,DC=corp,DC=local" becomes
                        // "OU=Groups,DC=corp,DC=local".
                        if (res != null) {
                            try {
                                groupDn = res.Properties["distinguishedName"][0].ToString();
                                groupDn = GetParentDn(groupDn);
                                // Runs after the parent is cut off, so the escape is removed only
                                // from the display text and never changes where the split falls.
                                groupDn = groupDn.Replace(@"\,", ","); // multiple, separated by "\," become ","
                                // Any exception in this block leaves groupDn in whatever state it
                                // had reached, since the catch is empty.
                                if (mAllowUsersToLookupDomainsOutsideCurrentForest)
                                    groupDn = groupDn.Replace("LDAP://", "<GC On Root>");
                            }
                            catch {
                            }
                        }

                        // The order must match the designer's columns after Name: Group Type,
                        // Description, Distinguished Name.
                        item.SubItems.Add(groupType);
                        item.SubItems.Add(group.Description);
                        item.SubItems.Add(groupDn);
                    }
                }
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error searching for groups", this);
            } finally {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }
        }

        /// <summary>
        /// Enter in the search box runs the same search as the button; the null event arguments are
        /// never read there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void txtSearchBy_KeyUp(object sender, KeyEventArgs e) {
            try {
                if (e.KeyCode == Keys.Return)
                    cmdSearch_Click(this, null);
            }
            catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cmdOK_Click(object sender, EventArgs e) {
            try {
                // The result is set before Close so that the caller of ShowDialog sees OK and can
                // then call GetSelectedItems.
                DialogResult = DialogResult.OK;
                Close();
            } catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnCancel_Click(object sender, EventArgs e) {
            try {
                DialogResult = DialogResult.Cancel;
                Close();
            } catch (Exception ex) {
                Common.LogException(ex, "", this);
            }
        }

        /// <summary>
        /// Clicking the column that is already sorted flips its direction; clicking another column
        /// switches to that one in ascending order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void lvGroups_ColumnClick(object sender, ColumnClickEventArgs e) {
            try {
                //
                // Determine if clicked column is already the column that is
                // being sorted.
                //
                if (e.Column == lvwColumnSorter.SortColumn) {
                    //
                    // Reverse the current sort direction for this column
                    //
                    if (lvwColumnSorter.Order == SortOrder.Ascending)
                        lvwColumnSorter.Order = SortOrder.Descending;
                    else
                        lvwColumnSorter.Order = SortOrder.Ascending;
                } else {
                    //
                    // Set the column to be the sorted column with an ascending sort order
                    //
                    lvwColumnSorter.SortColumn = e.Column;
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }

                //
                // Perform the sort
                //
                lvGroups.Sort();
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error occurred sorting the listview by the column clicked", this);
            }
        }

        /// <summary>
        /// Handler for the cmGroups menu item; it relies on the row that lvGroups_MouseUp stored on
        /// the last right-click.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cmdViewMembers_Click(object sender, EventArgs e) {
            try {
                // Null when the last mouse-up hit no row or when double-click viewing is off,
                // because lvGroups_MouseUp only fills it in those cases.
                if (mCurrentSelectedListViewItem == null) {
                    MessageBox.Show("Please select a group.");
                    return;
                }
                ViewGroupMembers(mCurrentSelectedListViewItem);
            } catch (Exception ex) {
                Common.LogException(ex, "Error occurred selecting a user from the list", this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void lvGroups_MouseDoubleClick(object sender, MouseEventArgs e) {
            try {
                // With the flag off, double-clicks do nothing.
                if (mViewMembersOnDoubleClick == false)
                    return;
                // HitTest returns a null Item when the click lands on empty space in the list.
                ListViewItem item = lvGroups.HitTest(e.X, e.Y).Item;
                if (item == null)
                    return;
                ViewGroupMembers(item);
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error occurred double-clicking a group from the list", this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void lvGroups_MouseUp(object sender, MouseEventArgs e) {
            try {
                // Cleared on every mouse-up so that a row from an earlier right-click is never
                // used by cmdViewMembers_Click.
                mCurrentSelectedListViewItem = null;
                if (mViewMembersOnDoubleClick == false)
                    return;

                //
                // Did the administrator right click?
                //
                if (e.Button == MouseButtons.Right) {
                    ListViewItem item = lvGroups.HitTest(e.X, e.Y).Item;
                    if (item != null) {
                        mCurrentSelectedListViewItem = item;
                        // e.X and e.Y are relative to the list; adding lvGroups.Top shifts Y into
                        // form coordinates, while X is used unchanged.
                        cmGroups.Show(this, new System.Drawing.Point(e.X, e.Y + lvGroups.Top));
                    }
                }
            } catch (Exception ex) {
                Common.LogException(ex, "Error occurred selecting a user from the list", this);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void lvGroups_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
            // Obtain the item that was clicked, if any, based on the cursor location.
            if (e.Button == MouseButtons.Right) {
                // Only opens when the pointer is inside the focused row's bounds; it is shown at
                // the screen cursor position whatever mViewMembersOnDoubleClick is, and
                // ToolStripMenuItem2_Click then checks that flag.
                if (lvGroups.FocusedItem != null && lvGroups.FocusedItem.Bounds.Contains(e.Location)) {
                    cMenuItemViewMembers.Show(Cursor.Position);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToolStripMenuItem2_Click(System.Object sender, System.EventArgs e) {
            try {
                if (mViewMembersOnDoubleClick == false)
                    return;
                // Uses the focused row rather than a hit test; lvGroups_MouseClick opens this menu
                // only when the click was inside that row.
                ListViewItem item = lvGroups.FocusedItem;
                if (item != null) {
                    ViewGroupMembers(item);
                }
            }
            catch (Exception ex) {
                Common.LogException(ex, "Error occurred double-clicking a group from the list", this);
            }
        }
        #endregion

    }
}
