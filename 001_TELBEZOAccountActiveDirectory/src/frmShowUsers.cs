/*
 * Lists the user members of a directory group in a sortable four-column list of display name,
 * account name, email and description. The constructor hands the domain to Common, builds the
 * controls, clears the designer's sample row and fills the list from the group's members. It skips
 * principals that are not users and, when asked, users whose account name lacks the fixed prefix.
 * A column sorter shared with the column-click handler keeps the current sort column and
 * direction. Both the constructor and the Close button set DialogResult to OK.
 */
namespace TELBEZO.Account.ActiveDirectory
{
   using System;
   using System.ComponentModel;
   using System.DirectoryServices.AccountManagement;
   using System.Drawing;
   using System.Windows.Forms;

   internal class frmShowUsers : Form
   {
      private ListViewColumnSorter lvwColumnSorter;
      private IContainer components = null;
      private ListView lstUserDetails;
      private ColumnHeader colDisplayName;
      private ColumnHeader colDescription;
      private ColumnHeader colEmail;
      private Button btnClose;
      private ColumnHeader colAccountName;

      #region Constructors
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Design Code")]
      public frmShowUsers(string DomainName, GroupPrincipal searchGrp, bool Recurs, bool AgencyUsersOnly)
      {
         // The domain is handed to Common before the controls are built and the members are read.
         Common.SetDomainName(DomainName);
         InitializeComponent();

         // Set dialog result so form close with X doesn't set it to Cancel
         this.DialogResult = DialogResult.OK;

         // Clean up the list view
         this.lstUserDetails.Items.Clear();
         // A width of -2 asks the ListView to size the last column, Description, to fill the width
         // left over.
         this.lstUserDetails.Columns[this.lstUserDetails.Columns.Count - 1].Width = -2;

         // Create an instance of a ListView column sorter to control the sorting
         this.lvwColumnSorter = new ListViewColumnSorter();
         // Column clicks change this sorter's column and order and then call Sort on the list.
         this.lstUserDetails.ListViewItemSorter = this.lvwColumnSorter;

         // Populate the list view
         foreach (Principal member in searchGrp.GetMembers(Recurs))
         {
            // Groups, computers and other non-user principals are skipped. With Recurs true,
            // GetMembers expands nested groups into their members instead of returning the groups.
            UserPrincipal userInfo = member as UserPrincipal;
            if (userInfo == null)
            {
               continue;
            }

            // With the filter on, an account name that begins with the prefix in any letter case
            // is listed, and a user with no account name is dropped. With the filter off, every
            // user is listed.
            if ((AgencyUsersOnly == false) || (AgencyUsersOnly == true && userInfo.SamAccountName != null && userInfo.SamAccountName.StartsWith("TELBEZO-", StringComparison.InvariantCultureIgnoreCase) == true))
            {
               // Sub-items are added in column order (Account, Email, Description), so the index
               // the sorter compares matches the clicked column.
               ListViewItem lstItem = this.lstUserDetails.Items.Add(userInfo.DisplayName);
               lstItem.SubItems.Add(userInfo.SamAccountName);
               lstItem.SubItems.Add(userInfo.EmailAddress);
               lstItem.SubItems.Add(userInfo.Description);
            }
         }
      }

      /// <summary>
      /// The members of a group, in the domain the dialogs work in; they are read from the group itself.
      /// </summary>
      public frmShowUsers(TELBEZO.Util.ActiveDirectoryTools.ActiveDirectoryFunctions ADFunctions, GroupPrincipal searchGrp, bool Recurs, bool AgencyUsersOnly)
         : this(Common.GetCurrentDomain(), searchGrp, Recurs, AgencyUsersOnly)
      {
      }
      #endregion

      #region EVENT HANDLERS (from Visual Studio .NET)
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void lstUserDetails_ColumnClick(object sender, ColumnClickEventArgs e)
      {
         try
         {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == this.lvwColumnSorter.SortColumn)
            {
               // Reverse the current sort direction for this column.
               if (this.lvwColumnSorter.Order == SortOrder.Ascending)
               {
                  this.lvwColumnSorter.Order = SortOrder.Descending;
               }
               else
               {
                  this.lvwColumnSorter.Order = SortOrder.Ascending;
               }
            }
            else
            {
               // Set the column number that is to be sorted; default to ascending.
               this.lvwColumnSorter.SortColumn = e.Column;
               // Trace: a first click on Email sets column 2 ascending, a second click on it flips
               // to descending, and a later click on Account resets to column 1 ascending.
               this.lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.lstUserDetails.Sort();
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Show Users Dialog", this);
         }
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void btnClose_Click(object sender, EventArgs e)
      {
         try
         {
            // Set dialog result so form close with X doesn't set it to Cancel
            this.DialogResult = DialogResult.OK;
            // DialogResult is set again just before closing, so the caller reads OK after the
            // Close button.
            this.Close();
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Show Users Dialog", this);
         }
      }
      #endregion
      
      #region Dispose
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Windows Form Designer generated code
      private void InitializeComponent()
      {
         ListViewItem listViewItem1 = new ListViewItem(new string[] { "Sample User", "sampleuser", "sample.user@mail.example", "Sample description" }, 2, SystemColors.WindowText, SystemColors.Window, new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0));
         this.lstUserDetails = new ListView();
         this.colDisplayName = new ColumnHeader();
         this.colAccountName = new ColumnHeader();
         this.colEmail = new ColumnHeader();
         this.colDescription = new ColumnHeader();
         this.btnClose = new Button();
         this.SuspendLayout();
         // 
         // lstUserDetails
         // 
         this.lstUserDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         this.lstUserDetails.Columns.AddRange(new ColumnHeader[] { this.colDisplayName, this.colAccountName, this.colEmail, this.colDescription });
         this.lstUserDetails.FullRowSelect = true;
         listViewItem1.StateImageIndex = 0;
         this.lstUserDetails.Items.AddRange(new ListViewItem[] { listViewItem1 });
         this.lstUserDetails.Location = new Point(1, 0);
         this.lstUserDetails.Name = "lstUserDetails";
         this.lstUserDetails.Size = new Size(872, 194);
         this.lstUserDetails.Sorting = SortOrder.Ascending;
         this.lstUserDetails.TabIndex = 0;
         this.lstUserDetails.UseCompatibleStateImageBehavior = false;
         this.lstUserDetails.View = View.Details;
         this.lstUserDetails.ColumnClick += new ColumnClickEventHandler(this.lstUserDetails_ColumnClick);
         // 
         // colDisplayName
         // 
         this.colDisplayName.Text = "Display Name";
         this.colDisplayName.Width = 208;
         // 
         // colAccountName
         // 
         this.colAccountName.Text = "Account";
         this.colAccountName.Width = 169;
         // 
         // colEmail
         // 
         this.colEmail.Text = "Email";
         this.colEmail.Width = 281;
         // 
         // colDescription
         // 
         this.colDescription.Text = "Description";
         this.colDescription.Width = 150;
         // 
         // btnClose
         // 
         this.btnClose.Anchor = AnchorStyles.Bottom;
         this.btnClose.Location = new Point(400, 200);
         this.btnClose.Name = "btnClose";
         this.btnClose.Size = new Size(75, 23);
         this.btnClose.TabIndex = 1;
         this.btnClose.Text = "Close";
         this.btnClose.UseVisualStyleBackColor = true;
         this.btnClose.Click += new EventHandler(this.btnClose_Click);
         // 
         // frmShowUsers
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.ClientSize = new Size(874, 231);
         this.Controls.Add(this.btnClose);
         this.Controls.Add(this.lstUserDetails);
         this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
         this.Name = "frmShowUsers";
         this.ShowInTaskbar = false;
         this.StartPosition = FormStartPosition.CenterParent;
         this.Text = "Group Members";
         this.ResumeLayout(false);
      }
      #endregion
   }
}
