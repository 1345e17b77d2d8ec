/*
 * Implements a modal Windows Forms dialog for browsing Active Directory, starting at the domain's
 * default naming context, and collecting groups into a selection list. Selecting a tree node
 * queries that entry's children. Organizational units and containers become child tree nodes, and
 * groups become rows in the child list, each tagged with its DirectoryEntry. Adding copies rows
 * into the selection list and replaces the tag with a GroupPrincipal looked up through the shared
 * ActiveDirectoryFunctions. A search dialog can also add groups directly. Once the user confirms,
 * the caller reads the result with GetSelectedGroups, and EnableControls runs after each change so
 * the buttons match both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TELBEZO.Util.ActiveDirectoryTools;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;

namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// The dialog's result is carried two ways: DialogResult set by the OK button, and the
    /// GroupPrincipal tags on the selection list read by GetSelectedGroups.
    /// </summary>
    internal class frmActiveDirectoryBrowser : System.Windows.Forms.Form
    {
        /// <summary>
        /// Bound to the rootDSE entry in the constructor; its defaultNamingContext property
        /// supplies both the domain path and, in browse-all mode, the root node's label.
        /// </summary>
        private System.DirectoryServices.DirectoryEntry mRootDSE;
        /// <summary>
        /// The domain root entry, stored as the tag of the top tree node so the first AfterSelect
        /// can enumerate its children like any other node.
        /// </summary>
        private System.DirectoryServices.DirectoryEntry mDomainEntry;

        /// <summary>
        /// Sort state for the child list; ChildListView_ColumnClick flips or replaces its column
        /// and order before calling Sort.
        /// </summary>
        private ListViewColumnSorter mChildListViewSorter;
        /// <summary>
        /// Separate sort state for the selection list, so sorting one list never changes the
        /// other's column or direction.
        /// </summary>
        private ListViewColumnSorter mSelectedListViewSorter;
        /// <summary>
        /// Shared directory helper used for every DirectoryEntry-to-GroupPrincipal lookup; the
        /// constructor supplies a fallback when the caller passes null.
        /// </summary>
        private TELBEZO.Util.ActiveDirectoryTools.ActiveDirectoryFunctions mActiveDirectoryFunctions;

        /// <summary>
        /// When true, the root is labelled "Select Domain Node" and AfterSelect only considers
        /// children whose distinguished name starts with "OU=". The flag is also passed to the
        /// search and show-users dialogs.
        /// </summary>
        private bool mblnShowOnlyUsersAndGroups;
        private bool mblnReserved;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView treeViewAD;
        private System.Windows.Forms.ListView ChildListView;
        private System.Windows.Forms.ColumnHeader childColumnName;
        private System.Windows.Forms.ColumnHeader childColumnType;
        private System.Windows.Forms.ColumnHeader childColumnAccount;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ListView LBSelected;
        private System.Windows.Forms.ColumnHeader selectedColumnName;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.ContextMenuStrip childContextMenu;
        private System.Windows.Forms.ToolStripMenuItem childContextShowUsers;
        private System.Windows.Forms.ContextMenuStrip selectedContextMenu;
        private System.Windows.Forms.ToolStripMenuItem selectedContextShowUsers;

        /// <summary>
        /// Order matters here. InitializeComponent must run before the sorters and lists are
        /// touched, and the default DialogResult of Cancel makes any close other than OK report
        /// Cancel. Setting SelectedNode to the new root fires treeViewAD_AfterSelect, so the first
        /// level of children is loaded before the constructor returns. Any failure while binding to
        /// rootDSE propagates to the caller, so no half-built dialog is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public frmActiveDirectoryBrowser(TELBEZO.Util.ActiveDirectoryTools.ActiveDirectoryFunctions pActiveDirectoryFunctions,
             bool pblnShowOnlyUsersAndGroups)
        {
            InitializeComponent();

            mblnShowOnlyUsersAndGroups = pblnShowOnlyUsersAndGroups;
            mActiveDirectoryFunctions = pActiveDirectoryFunctions;

            if (mActiveDirectoryFunctions == null)
            {
                // Fallback for callers that pass no helper, so later lookups never dereference a
                // null field.
                mActiveDirectoryFunctions = new TELBEZO.Util.ActiveDirectoryTools.ActiveDirectoryFunctions(Common.GetLogger());
            }

            // OK is only reported after btnOK_Click overwrites this value.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;

            mChildListViewSorter = new ListViewColumnSorter();
            // Assigning a custom sorter makes the list sort with it instead of its default text
            // comparison.
            ChildListView.ListViewItemSorter = mChildListViewSorter;

            mSelectedListViewSorter = new ListViewColumnSorter();
            LBSelected.ListViewItemSorter = mSelectedListViewSorter;

            ChildListView.Items.Clear();
            LBSelected.Items.Clear();

            try
            {
                // Binds serverlessly to the rootDSE of the current domain, so the browser always
                // opens on the domain the process runs in.
                mRootDSE = new System.DirectoryServices.DirectoryEntry("LDAP://rootDSE");
                mDomainEntry = new System.DirectoryServices.DirectoryEntry("LDAP://" + mRootDSE.Properties["defaultNamingContext"].Value);
                // First tree node is top level domain
                string branchDN = ("Select Domain Node");
                // In browse-all mode the root shows the real naming context, for example
                // DC=corp,DC=local, instead of the fixed prompt text.
                if (!mblnShowOnlyUsersAndGroups)
                {
                    branchDN = (string)mRootDSE.Properties["defaultNamingContext"].Value;
                }
                TreeNode topNode = new TreeNode(branchDN, 0, 0);
                topNode.Tag = mDomainEntry;

                // Removes the placeholder nodes that InitializeComponent adds, leaving the real
                // domain node as the only root.
                treeViewAD.Nodes.Clear();
                treeViewAD.Nodes.Add(topNode);
                // This assignment raises AfterSelect immediately, which fills the child list and
                // the root's sub-nodes.
                treeViewAD.SelectedNode = topNode;

            }
            catch
            {
                throw;
            }

            EnableControls();
        }

        /// <summary>
        /// Returns the GroupPrincipal stored in each selection-list tag, in list order. Rows whose
        /// tag is null are skipped, for example when the lookup in btnAdd_Click found no principal,
        /// so the count can be lower than the number of visible rows. An empty selection yields an
        /// empty list, not null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.List<System.DirectoryServices.AccountManagement.GroupPrincipal> GetSelectedGroups()
        {
            List<GroupPrincipal> groupPrincipalCollection = new List<System.DirectoryServices.AccountManagement.GroupPrincipal>();

            foreach (ListViewItem lvi in LBSelected.Items)
            {
                GroupPrincipal gp = (GroupPrincipal)lvi.Tag;
                if (gp != null)
                {
                    groupPrincipalCollection.Add(gp);
                }
            }

            return groupPrincipalCollection;
        }

        /// <summary>
        /// Derives button state from both lists. OK and Remove need at least one selected group,
        /// and Add needs at least one highlighted child row. Failures are swallowed so a UI state
        /// refresh can never abort the calling handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnableControls()
        {
            try
            {
                btnOK.Enabled = LBSelected.Items.Count > 0;
                // Remove mirrors OK: both depend only on the selection list being non-empty, not
                // on which rows are highlighted.
                btnRemove.Enabled = btnOK.Enabled;
                btnAdd.Enabled = ChildListView.SelectedItems.Count > 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Re-queries the directory on every selection, so expanding a node always shows its
        /// current children rather than a cached copy. If the entry no longer exists, the node gets
        /// image 8 and the child list keeps its previous rows. Otherwise the node's sub-nodes and
        /// the child list are rebuilt together inside BeginUpdate/EndUpdate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void treeViewAD_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                System.Windows.Forms.TreeView treeView = (System.Windows.Forms.TreeView)sender;
                System.DirectoryServices.DirectoryEntry entry = (System.DirectoryServices.DirectoryEntry)e.Node.Tag;
                // Passed by ref to every group lookup in this pass, so all lookups in one
                // enumeration share a single Domain variable.
                System.DirectoryServices.ActiveDirectory.Domain domain = null;

                if (!System.DirectoryServices.DirectoryEntry.Exists(entry.Path))
                {
                    e.Node.ImageIndex = 8;
                    e.Node.SelectedImageIndex = 8;
                    return;
                }

                ChildListView.Items.Clear();
                // Clearing first keeps repeat selections from duplicating sub-nodes.
                e.Node.Nodes.Clear();

                treeView.BeginUpdate();

                string distinguishedName = null;

                // A failure while enumerating is shown to the user and stops the loop. Whatever
                // was added so far stays, and the node is still expanded and the tree redraw
                // resumed below.
                try
                {
                    foreach (System.DirectoryServices.DirectoryEntry branchEntry in entry.Children)
                    {
                        System.Windows.Forms.TreeNode branchTreeNode = null;
                        System.Windows.Forms.ListViewItem branchListViewItem = null;
                        distinguishedName = (string)branchEntry.Properties["distinguishedName"].Value;

                        // Short-circuit order matters: the distinguished name is only inspected
                        // when the filter flag is set. Example: with the flag set,
                        // "OU=Sales,DC=corp" passes and "CN=Users,DC=corp" is skipped.
                        if ((!mblnShowOnlyUsersAndGroups) || distinguishedName.StartsWith("OU=", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Only three schema classes are handled; any other class, such as a
                            // user or computer, falls through the switch and is not shown.
                            switch (branchEntry.SchemaClassName)
                            {
                                case "organizationalUnit":
                                    // Image indexes 1 and 2 mark OU and container nodes, and both
                                    // use index 3 while selected. ChildListView_DoubleClick relies
                                    // on this numbering.
                                    branchTreeNode = new TreeNode(distinguishedName, 1, 3);
                                    break;

                                case "container":
                                    branchTreeNode = new TreeNode(distinguishedName, 2, 3);
                                    break;

                                case "group":
                                    GroupPrincipal group = mActiveDirectoryFunctions.GetGroupPrincipalForDirectoryEntry(branchEntry, ref domain, null);
                                    string sid = string.Empty;
                                    if (group != null)
                                    {
                                        sid = group.Sid.ToString();
                                    }
                                    // Row columns are distinguished name, schema class and name,
                                    // matching the three child columns. Image 6 marks a group row.
                                    branchListViewItem = new ListViewItem(new string[] { (string)branchEntry.Properties["distinguishedName"].Value,
                                        branchEntry.SchemaClassName, 
                                        (string)branchEntry.Properties["name"].Value },6);
                                    branchListViewItem.Tag = branchEntry;
                                    break;
                            }
                            // Only OU and container cases create a tree node, and only the group
                            // case creates a list row, so each child lands in at most one of the
                            // two views.
                            if (branchTreeNode != null)
                            {
                                branchTreeNode.Tag = branchEntry;
                                e.Node.Nodes.Add(branchTreeNode);
                            }
                            if (branchListViewItem != null)
                            {
                                branchListViewItem.Tag = branchEntry;
                                ChildListView.Items.Add(branchListViewItem);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }

                // Expands after rebuilding so the freshly added sub-nodes are visible.
                e.Node.Expand();

                treeView.EndUpdate();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error while getting child objects", this);
            }
        }

        /// <summary>
        /// Handles a double-click on a single highlighted row. Rows with image 1 or 2 navigate the
        /// tree to the sub-node with the same text. Setting SelectedNode reloads the child list at
        /// once, so the follow-up selection applies to the new node's first row. Any other row is
        /// added to the selection as if Add were pressed. Rows with a null tag are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChildListView_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.ListView listView = (System.Windows.Forms.ListView)sender;
                if (listView.SelectedItems.Count == 1)
                {
                    ListViewItem item = listView.SelectedItems[0];
                    if ((System.DirectoryServices.DirectoryEntry)item.Tag == null)
                        return;

                    switch (item.ImageIndex)
                    {
                        case 1:
                        case 2:
                            foreach (TreeNode treeNode in treeViewAD.SelectedNode.Nodes)
                            {
                                // Matching is by exact text, and node texts are distinguished
                                // names, so the first equal sibling wins.
                                if (treeNode.Text.Equals(item.Text))
                                {
                                    treeViewAD.SelectedNode = treeNode;

                                    if (listView.Items.Count > 0)
                                    {
                                        listView.Focus();
                                        listView.Items[0].Selected = true;
                                    }

                                    break;
                                }
                            }
                            break;

                        default:
                            // The sender and event arguments are not read by btnAdd_Click, so a
                            // null argument is enough here.
                            btnAdd_Click(this, null);
                            break;
                    }

                    EnableControls();
                }
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in ChildListView_DoubleClick()", this);
            }
        }

        /// <summary>
        /// Clicking the current sort column toggles its direction. Clicking another column sorts by
        /// it in ascending order. Example: click column 1, then column 1 again, and the list goes
        /// ascending, then descending. Clicking column 2 next resets to ascending.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChildListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                System.Windows.Forms.ListView SelectedListView = (System.Windows.Forms.ListView)sender;

                // Determine if clicked column is already the column that is being sorted.
                if (e.Column == mChildListViewSorter.GetSortColumn())
                {
                    // Reverse the current sort direction for this column.
                    if (mChildListViewSorter.GetOrder() == System.Windows.Forms.SortOrder.Ascending)
                    {
                        mChildListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Descending);
                    }
                    else
                    {
                        mChildListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Ascending);
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    mChildListViewSorter.SetSortColumn(e.Column);
                    mChildListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Ascending);
                }

                // Perform the sort with these new sort options.
                SelectedListView.Sort();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error sorting column", this);
            }
        }

        /// <summary>
        /// Same toggle logic as ChildListView_ColumnClick, applied to the selection list's own
        /// sorter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LBSelected_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                System.Windows.Forms.ListView SelectedListView = (System.Windows.Forms.ListView)sender;
                // Determine if clicked column is already the column that is being sorted.
                if (e.Column == mSelectedListViewSorter.GetSortColumn())
                {
                    // Reverse the current sort direction for this column.
                    if (mSelectedListViewSorter.GetOrder() == System.Windows.Forms.SortOrder.Ascending)
                    {
                        mSelectedListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Descending);
                    }
                    else
                    {
                        mSelectedListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Ascending);
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    mSelectedListViewSorter.SetSortColumn(e.Column);
                    mSelectedListViewSorter.SetOrder(System.Windows.Forms.SortOrder.Ascending);
                }
                // Perform the sort with these new sort options.
                SelectedListView.Sort();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error sorting column", this);
            }
        }

        /// <summary>
        /// Copies each highlighted child row into the selection list unless a row with the same
        /// text is already there. For rows cloned from the child list, that text is the
        /// distinguished name. The clone's tag is then replaced with the looked-up GroupPrincipal,
        /// which may be null. Nothing happens when no row is highlighted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // Shared through ref by all lookups in one Add action.
            System.DirectoryServices.ActiveDirectory.Domain domain = null;
            try
            {
                if (ChildListView.SelectedItems.Count == 0)
                {
                    return;
                }

                foreach (System.Windows.Forms.ListViewItem item in ChildListView.SelectedItems)
                {
                    bool alreadyExists = false;

                    foreach (ListViewItem selectedItem in LBSelected.Items)
                    {
                        if (selectedItem.Text == item.Text)
                        {
                            alreadyExists = true;
                            break;
                        }
                    }
                    if (!alreadyExists)
                    {
                        // The clone keeps the child row's columns and icon, but its DirectoryEntry
                        // tag is overwritten below so GetSelectedGroups can cast tags directly.
                        ListViewItem lvi = LBSelected.Items.Add((ListViewItem)item.Clone());
                        System.DirectoryServices.DirectoryEntry directoryEntry = (System.DirectoryServices.DirectoryEntry)item.Tag;
                        System.DirectoryServices.AccountManagement.GroupPrincipal group = mActiveDirectoryFunctions.GetGroupPrincipalForDirectoryEntry(directoryEntry, ref domain, null);
                        lvi.Tag = group;
                    }
                }

                EnableControls();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error adding selected items", this);
            }

        }

        /// <summary>
        /// Removes every highlighted row from the selection list, then refreshes the buttons. With
        /// nothing highlighted, the list is unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (ListViewItem lvi in LBSelected.SelectedItems)
                {
                    LBSelected.Items.Remove(lvi);
                }

                EnableControls();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error clearing items", this);
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the selection list: Delete removes the highlighted rows, and
        /// Ctrl+A highlights every row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LBSelected_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    btnRemove_Click(sender, null);
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.A && e.Control)
                {
                    foreach (ListViewItem lvi in LBSelected.Items)
                    {
                        lvi.Selected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in keyup", this);
            }
        }

        /// <summary>
        /// Opens the member dialog for the single highlighted row of either list. A selection-list
        /// row already holds a GroupPrincipal. A child-list row holds a DirectoryEntry that is
        /// resolved here. If no principal results, nothing opens. The dialog is built with
        /// Common.GetActiveDirectoryFunctions() rather than this form's helper, and EnableControls
        /// runs whether or not it opened.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowUsers(System.Windows.Forms.ListView listView)
        {
            if (listView.SelectedItems.Count == 1)
            {
                ListViewItem selectedItem = listView.SelectedItems[0];
                // Using "as" lets the same code accept both tag types without throwing on a
                // DirectoryEntry.
                GroupPrincipal groupPrincipal = selectedItem.Tag as GroupPrincipal;

                if (groupPrincipal == null)
                {
                    System.DirectoryServices.DirectoryEntry directoryEntry = (System.DirectoryServices.DirectoryEntry)selectedItem.Tag;
                    System.DirectoryServices.ActiveDirectory.Domain domain = null;
                    groupPrincipal = mActiveDirectoryFunctions.GetGroupPrincipalForDirectoryEntry(directoryEntry, ref domain, null);
                }

                if (groupPrincipal != null)
                {
                    frmShowUsers showUsersDialog = new frmShowUsers(Common.GetActiveDirectoryFunctions(),
                        groupPrincipal, true, mblnShowOnlyUsersAndGroups);
                    showUsersDialog.Text = string.Format("Group Members: {0}", groupPrincipal.Name);
                    // Shown modally with this form as owner, so the browser waits until the member
                    // dialog closes.
                    showUsersDialog.ShowDialog(this);                    
                }
            }
            EnableControls();
        }

        /// <summary>
        /// Double-clicking the selection list removes the highlighted rows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LBSelected_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                btnRemove_Click(sender, e);
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in LBSelected_DoubleClick", this);
            }

        }

        /// <summary>
        /// Setting DialogResult before Close makes ShowDialog return OK to the caller, which can
        /// then read GetSelectedGroups.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in OK_Click", this);
            }
        }

        /// <summary>
        /// Opens the group search dialog on top of this one. Cancel returns without changes, though
        /// the finally block still refreshes the buttons. Otherwise each returned group is appended
        /// with its name as text and the principal as tag, unless a row with an equal
        /// DistinguishedName tag already exists. Rows with null tags never count as matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            try
            {
                frmSearchADGroups searchADGroups = new frmSearchADGroups(true, true, mActiveDirectoryFunctions, mblnShowOnlyUsersAndGroups);
                searchADGroups.TopMost = true;
                if (searchADGroups.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }

                System.DirectoryServices.ActiveDirectory.Domain searchDomain = null;
                List<GroupPrincipal> groupPrincipalCollection = searchADGroups.GetSelectedGroups(out searchDomain);
                bool alreadyExists = false;

                foreach (GroupPrincipal gp in groupPrincipalCollection)
                {
                    alreadyExists = false;
                    foreach (ListViewItem lvi in LBSelected.Items)
                    {
                        // Reset per row, and the loop breaks on the first match, so the flag after
                        // the loop reflects only whether any row matched.
                        alreadyExists = false;
                        GroupPrincipal existingItem = (System.DirectoryServices.AccountManagement.GroupPrincipal)lvi.Tag;
                        if (existingItem != null && existingItem.DistinguishedName == gp.DistinguishedName)
                        {
                            alreadyExists = true;
                            break;
                        }
                    }
                    if (!alreadyExists)
                    {
                        // Add name, and store the group in tag
                        LBSelected.Items.Add(gp.Name).Tag = gp;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.HandleException(ex, "Error adding groups from search", this);
            }
            finally
            {
                EnableControls();
            }
        }

        /// <summary>
        /// Keeps the Add button in step with the child-list selection, including when the selection
        /// becomes empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChildListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                EnableControls();
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in SelectItem_SelectedIndexChanged", this);
            }
        }

        /// <summary>
        /// Gives the tree keyboard focus once the form is first displayed, so the arrow keys browse
        /// immediately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void frmActiveDirectoryBrowser_Shown(object sender, System.EventArgs e)
        {
            try
            {
                treeViewAD.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the child context menu only on a right-click that lands inside the focused row's
        /// bounds, so right-clicking empty space shows nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChildListView_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (ChildListView.FocusedItem.Bounds.Contains(e.Location))
                {
                    childContextMenu.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Shows the members of the group highlighted in the child list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void childContextShowUsers_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.ListView listView = ChildListView;
                ShowUsers(listView);
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error in childContextShowUsers_Click", this);
            }
        }

        /// <summary>
        /// Same hit test as ChildListView_MouseClick, applied to the selection list and its own
        /// menu.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LBSelected_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (LBSelected.FocusedItem.Bounds.Contains(e.Location))
                {
                    selectedContextMenu.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Shows the members of the group highlighted in the selection list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void selectedContextShowUsers_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.ListView listView = LBSelected;
                ShowUsers(listView);
            }
            catch (Exception ex)
            {
                TELBEZO.Account.ActiveDirectory.Common.HandleException(ex, "Error while Show Users", this);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the image list, tooltip and
        /// context menus, before the base form releases the controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, including the image list and placeholder tree nodes that the
        /// constructor clears. Of the image list's indexes, the code uses 0 for the domain root, 1
        /// for OU nodes, 2 for containers, 3 for a selected OU or container, 6 for groups and 8 for
        /// a missing entry. The tree has Sorted set, so sub-nodes appear alphabetically whatever
        /// order AfterSelect adds them in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmActiveDirectoryBrowser));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("", 2, 3);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("", 6, 6);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("", 4, 4);
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("", 7, 7);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("", 1, 3, new System.Windows.Forms.TreeNode[] { treeNode2, treeNode3, treeNode4 });
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("", 5, 5);
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("", 5, 5);
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("", 2, 3, new System.Windows.Forms.TreeNode[] { treeNode6, treeNode7 });
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("", 0, 0, new System.Windows.Forms.TreeNode[] { treeNode1, treeNode5, treeNode8 });
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treeViewAD = new System.Windows.Forms.TreeView();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.LBSelected = new System.Windows.Forms.ListView();
            this.selectedColumnName = new System.Windows.Forms.ColumnHeader();
            this.ChildListView = new System.Windows.Forms.ListView();
            this.childColumnName = new System.Windows.Forms.ColumnHeader();
            this.childColumnType = new System.Windows.Forms.ColumnHeader();
            this.childColumnAccount = new System.Windows.Forms.ColumnHeader();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.childContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.childContextShowUsers = new System.Windows.Forms.ToolStripMenuItem();
            this.selectedContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectedContextShowUsers = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.childContextMenu.SuspendLayout();
            this.selectedContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "");
            this.imageList.Images.SetKeyName(7, "");
            this.imageList.Images.SetKeyName(8, "");
            this.imageList.Images.SetKeyName(9, "");
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.Location = new System.Drawing.Point(2, 4);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.treeViewAD);
            this.splitContainer.Panel2.Controls.Add(this.btnSearch);
            this.splitContainer.Panel2.Controls.Add(this.btnOK);
            this.splitContainer.Panel2.Controls.Add(this.btnRemove);
            this.splitContainer.Panel2.Controls.Add(this.btnAdd);
            this.splitContainer.Panel2.Controls.Add(this.LBSelected);
            this.splitContainer.Panel2.Controls.Add(this.ChildListView);
            this.splitContainer.Size = new System.Drawing.Size(969, 448);
            this.splitContainer.SplitterDistance = 236;
            this.splitContainer.TabIndex = 0;
            // 
            // treeViewAD
            // 
            this.treeViewAD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewAD.ImageIndex = 0;
            this.treeViewAD.ImageList = this.imageList;
            this.treeViewAD.Location = new System.Drawing.Point(0, 0);
            this.treeViewAD.Name = "treeViewAD";
            treeNode1.ImageIndex = 2;
            treeNode1.Name = "";
            treeNode1.SelectedImageIndex = 3;
            treeNode1.Text = "";
            treeNode2.ImageIndex = 6;
            treeNode2.Name = "";
            treeNode2.SelectedImageIndex = 6;
            treeNode2.Text = "";
            treeNode3.ImageIndex = 4;
            treeNode3.Name = "";
            treeNode3.SelectedImageIndex = 4;
            treeNode3.Text = "";
            treeNode4.ImageIndex = 7;
            treeNode4.Name = "";
            treeNode4.SelectedImageIndex = 7;
            treeNode4.Text = "";
            treeNode5.ImageIndex = 1;
            treeNode5.Name = "";
            treeNode5.SelectedImageIndex = 3;
            treeNode5.Text = "";
            treeNode6.ImageIndex = 5;
            treeNode6.Name = "";
            treeNode6.SelectedImageIndex = 5;
            treeNode6.Text = "";
            treeNode7.ImageIndex = 5;
            treeNode7.Name = "";
            treeNode7.SelectedImageIndex = 5;
            treeNode7.Text = "";
            treeNode8.ImageIndex = 2;
            treeNode8.Name = "";
            treeNode8.SelectedImageIndex = 3;
            treeNode8.Text = "";
            treeNode9.ImageIndex = 0;
            treeNode9.Name = "";
            treeNode9.SelectedImageIndex = 0;
            treeNode9.Text = "";
            this.treeViewAD.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode9});
            this.treeViewAD.SelectedImageIndex = 0;
            this.treeViewAD.Size = new System.Drawing.Size(232, 444);
            this.treeViewAD.Sorted = true;
            this.treeViewAD.TabIndex = 0;
            this.treeViewAD.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewAD_AfterSelect);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnSearch.Location = new System.Drawing.Point(451, 227);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 3;
            this.btnSearch.Text = "";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(559, 417);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(137, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnRemove.Location = new System.Drawing.Point(451, 189);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "";
            this.toolTip.SetToolTip(this.btnRemove, "");
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnAdd.Location = new System.Drawing.Point(451, 160);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "";
            this.toolTip.SetToolTip(this.btnAdd, "");
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // LBSelected
            // 
            this.LBSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LBSelected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.selectedColumnName});
            this.LBSelected.Location = new System.Drawing.Point(534, 2);
            this.LBSelected.Name = "LBSelected";
            this.LBSelected.Size = new System.Drawing.Size(188, 409);
            this.LBSelected.SmallImageList = this.imageList;
            this.LBSelected.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.LBSelected.TabIndex = 4;
            this.LBSelected.UseCompatibleStateImageBehavior = false;
            this.LBSelected.View = System.Windows.Forms.View.Details;
            this.LBSelected.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.LBSelected_ColumnClick);
            this.LBSelected.DoubleClick += new System.EventHandler(this.LBSelected_DoubleClick);
            this.LBSelected.KeyUp += new System.Windows.Forms.KeyEventHandler(this.LBSelected_KeyUp);
            this.LBSelected.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LBSelected_MouseClick);
            // 
            // selectedColumnName
            // 
            this.selectedColumnName.Text = "";
            this.selectedColumnName.Width = 185;
            // 
            // ChildListView
            // 
            this.ChildListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ChildListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.childColumnName,
            this.childColumnType,
            this.childColumnAccount});
            this.ChildListView.Location = new System.Drawing.Point(0, 0);
            this.ChildListView.Name = "ChildListView";
            this.ChildListView.Size = new System.Drawing.Size(444, 444);
            this.ChildListView.SmallImageList = this.imageList;
            this.ChildListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.ChildListView.TabIndex = 0;
            this.ChildListView.UseCompatibleStateImageBehavior = false;
            this.ChildListView.View = System.Windows.Forms.View.Details;
            this.ChildListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ChildListView_ColumnClick);
            this.ChildListView.SelectedIndexChanged += new System.EventHandler(this.ChildListView_SelectedIndexChanged);
            this.ChildListView.DoubleClick += new System.EventHandler(this.ChildListView_DoubleClick);
            this.ChildListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ChildListView_MouseClick);
            // 
            // childColumnName
            // 
            this.childColumnName.Text = "";
            this.childColumnName.Width = 150;
            // 
            // childColumnType
            // 
            this.childColumnType.Text = "";
            this.childColumnType.Width = 100;
            // 
            // childColumnAccount
            // 
            this.childColumnAccount.Text = "";
            this.childColumnAccount.Width = 150;
            // 
            // childContextMenu
            // 
            this.childContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.childContextShowUsers});
            this.childContextMenu.Name = "contextMenu";
            this.childContextMenu.Size = new System.Drawing.Size(193, 26);
            // 
            // childContextShowUsers
            // 
            this.childContextShowUsers.Name = "childContextShowUsers";
            this.childContextShowUsers.Size = new System.Drawing.Size(192, 22);
            this.childContextShowUsers.Text = "";
            this.childContextShowUsers.Click += new System.EventHandler(this.childContextShowUsers_Click);
            // 
            // selectedContextMenu
            // 
            this.selectedContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectedContextShowUsers});
            this.selectedContextMenu.Name = "contextMenu";
            this.selectedContextMenu.Size = new System.Drawing.Size(193, 48);
            // 
            // selectedContextShowUsers
            // 
            this.selectedContextShowUsers.Name = "selectedContextShowUsers";
            this.selectedContextShowUsers.Size = new System.Drawing.Size(192, 22);
            this.selectedContextShowUsers.Text = "";
            this.selectedContextShowUsers.Click += new System.EventHandler(this.selectedContextShowUsers_Click);
            // 
            // frmActiveDirectoryBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(971, 457);
            this.Controls.Add(this.splitContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmActiveDirectoryBrowser";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Shown += new System.EventHandler(this.frmActiveDirectoryBrowser_Shown);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.childContextMenu.ResumeLayout(false);
            this.selectedContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
