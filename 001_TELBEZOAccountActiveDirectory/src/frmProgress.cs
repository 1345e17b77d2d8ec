/*
 * Shows the progress of an ActiveDirectorySyncBLL run as two labelled bars, an upper and a lower
 * level. The constructor subscribes to the sync object's progress and completed events. Each
 * progress event copies its percents and messages onto the controls, pumps the message loop so an
 * Abort click can run, and passes the abort request back by setting Cancel on the event arguments.
 * The completed event detaches both handlers and closes the form. The abort click and the progress
 * handler share the cancel flag, so an abort takes effect only at the next progress event.
 */
namespace TELBEZO.Account.ActiveDirectory
{
   using System;
   using System.Drawing;
   using System.Windows.Forms;

   internal class frmProgress : Form
   {
      #region Fields
      private ActiveDirectorySyncBLL myADSync;
      private System.ComponentModel.IContainer components = null;
      private Button btnAbort;
      internal ProgressBar ProgressBarUpper;
      internal Label lblLowerMessage;
      internal ProgressBar ProgressBarLower;
      internal Label lblUpperMessage;
      #endregion

      #region Properties
      /// <summary>
      /// Set by the Abort click and read by the progress handler, which turns it into Cancel on the
      /// next event. It is cleared again when the sync object reports AbortCancel.
      /// </summary>
      internal bool myCancelFlag;

      // The status lines and bars of the two levels of progress.
      internal Label UpperStatusStripStatusText => lblUpperMessage;
      internal Label LowerStatusStripStatusText => lblLowerMessage;
      internal ProgressBar UpperStatusStripProgressBar => ProgressBarUpper;
      internal ProgressBar LowerStatusStripProgressBar => ProgressBarLower;
      #endregion

      #region Constructors
      /// <summary>
      /// Constructor of the progress dialog.
      /// </summary>
      /// <param name="MyActiveDirectorySync">ActiveDirectorySyncBLL whose progress is shown</param>
      /// <param name="AbortButton">Whether the abort button is shown</param>
      /// <param name="Title">Optional dialog title</param>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Windows Forms Code")]
      internal frmProgress(ActiveDirectorySyncBLL MyActiveDirectorySync, bool AbortButton, string Title)
      {
         // The controls must exist before the constructor enables or hides the abort button below.
         InitializeComponent();

         if (MyActiveDirectorySync == null)
         {
            throw new ArgumentNullException("ActiveDirectorySyncBLL Is Null");
         }
         this.myADSync = MyActiveDirectorySync;

         if (AbortButton == true)
         {
            this.btnAbort.Enabled = true;
         }
         else
         {
            this.btnAbort.Visible = false;
         }

         // A title made only of blanks, such as "   ", keeps the designer caption "Progress".
         if ((string.IsNullOrEmpty(Title) == false) && (string.IsNullOrEmpty(Title.Trim()) == false))
         {
            this.Text = Title;
         }

         this.myCancelFlag = false;
         // From here the sync object holds these handlers until the completed handler detaches
         // them.
         this.myADSync.ResynchProgressEvent += new ActiveDirectorySyncBLL.ResynchProgressEventHandler(this.myADSync_ProgressEvent);
         this.myADSync.ResynchCompletedEvent += new ActiveDirectorySyncBLL.ResynchCompletedEventHandler(this.myADSync_CompletedEvent);
      }
      #endregion

      #region EVENT HANDLERS (from Visual Studio .NET)
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void myADSync_ProgressEvent(object sender, ResynchProgressEventArgs e)
      {
         try
         {
            // Pumping pending messages before and after the update keeps the window painting and
            // lets a queued Abort click run and set the flag checked below.
            Application.DoEvents();
            // A value outside the bar's range, 0 to 100 by default, makes the setter throw. The
            // catch below logs it, and the remaining updates of this event are skipped.
            this.ProgressBarUpper.Value = e.UpperProgressPercent;
            this.ProgressBarLower.Value = e.LowerProgressPercent;
            this.lblLowerMessage.Text = e.LowerProgressMessage;
            this.lblUpperMessage.Text = e.UpperProgressMessage;

            // The sync object sets AbortCancel to withdraw an abort. The handler clears it, resets
            // the flag and lets the user press Abort again.
            if (e.AbortCancel == true)
            {
               e.AbortCancel = false;
               this.myCancelFlag = false;
               this.btnAbort.Enabled = true;
            }

            this.Refresh();
            Application.DoEvents();
            // Cancel is only set to true here and never cleared, so the sync object sees the
            // request on the first event raised after the click.
            if (this.myCancelFlag == true)
            {
               e.Cancel = true;
            }
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Progress Dialog", this);
         }
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void myADSync_CompletedEvent(object sender, ResynchCompletedEventArgs e)
      {
         try
         {
            // Because the field is nulled, a second completed event, or one that arrives after the
            // form has closed, skips the unsubscription.
            if (this.myADSync != null)
            {
               this.myADSync.ResynchProgressEvent -= new ActiveDirectorySyncBLL.ResynchProgressEventHandler(this.myADSync_ProgressEvent);
               this.myADSync.ResynchCompletedEvent -= new ActiveDirectorySyncBLL.ResynchCompletedEventHandler(this.myADSync_CompletedEvent);
               this.myADSync = null;
            }

            // Closing also raises FormClosed, whose handler clears the reference again.
            this.Close();
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Progress Dialog", this);
         }
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void frmProgress_Closed(object sender, FormClosedEventArgs e)
      {
         try
         {
            // Drops the reference however the form was closed, whether by completion or any other
            // way.
            this.myADSync = null;
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Progress Dialog", this);
         }
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void frmProcessProgress_Load(object sender, EventArgs e)
      {
         try
         {
            // Without an owner there is no parent to center on, so the designer's start position
            // is left as is.
            if (this.Owner != null)
            {
               this.CenterToParent();
            }
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Progress Dialog", this);
         }
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "Event Handler")]
      private void btnAbort_Click(object sender, EventArgs e)
      {
         try
         {
            // The sync is not stopped here. The flag is handed over as Cancel at the next progress
            // event, and disabling the button keeps a second click from repeating the request.
            this.myCancelFlag = true;
            this.btnAbort.Enabled = false;
            this.Refresh();
            Application.DoEvents();
         }
         catch (Exception ex)
         {
            TELBEZO.Util.LoggingTools.Logging.Exception(ex, "Error In Progress Dialog", this);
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
         this.ProgressBarUpper = new ProgressBar();
         this.lblLowerMessage = new Label();
         this.btnAbort = new Button();
         this.ProgressBarLower = new ProgressBar();
         this.lblUpperMessage = new Label();
         this.SuspendLayout();
         // 
         // ProgressBarUpper
         // 
         this.ProgressBarUpper.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.ProgressBarUpper.Location = new Point(12, 33);
         this.ProgressBarUpper.Name = "ProgressBarUpper";
         this.ProgressBarUpper.Size = new Size(408, 23);
         this.ProgressBarUpper.TabIndex = 2;
         // 
         // lblLowerMessage
         // 
         this.lblLowerMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.lblLowerMessage.Location = new Point(9, 79);
         this.lblLowerMessage.Name = "lblLowerMessage";
         this.lblLowerMessage.Size = new Size(411, 25);
         this.lblLowerMessage.TabIndex = 3;
         this.lblLowerMessage.Text = "";
         // 
         // btnAbort
         // 
         this.btnAbort.Anchor = AnchorStyles.Bottom;
         this.btnAbort.DialogResult = DialogResult.Cancel;
         this.btnAbort.Location = new Point(179, 172);
         this.btnAbort.Name = "btnAbort";
         this.btnAbort.Size = new Size(81, 25);
         this.btnAbort.TabIndex = 0;
         this.btnAbort.Text = "Abort";
         this.btnAbort.UseVisualStyleBackColor = true;
         this.btnAbort.Click += new EventHandler(this.btnAbort_Click);
         // 
         // ProgressBarLower
         // 
         this.ProgressBarLower.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.ProgressBarLower.Location = new Point(12, 111);
         this.ProgressBarLower.Name = "ProgressBarLower";
         this.ProgressBarLower.Size = new Size(408, 23);
         this.ProgressBarLower.TabIndex = 4;
         // 
         // lblUpperMessage
         // 
         this.lblUpperMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.lblUpperMessage.Location = new Point(9, 9);
         this.lblUpperMessage.Name = "lblUpperMessage";
         this.lblUpperMessage.Size = new Size(411, 21);
         this.lblUpperMessage.TabIndex = 1;
         this.lblUpperMessage.Text = "";
         // 
         // frmProgress
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.ClientSize = new Size(432, 205);
         this.ControlBox = false;
         this.Controls.Add(this.ProgressBarLower);
         this.Controls.Add(this.ProgressBarUpper);
         this.Controls.Add(this.lblUpperMessage);
         this.Controls.Add(this.lblLowerMessage);
         this.Controls.Add(this.btnAbort);
         this.FormBorderStyle = FormBorderStyle.FixedSingle;
         this.Name = "frmProgress";
         this.StartPosition = FormStartPosition.CenterParent;
         this.Text = "Progress";
         this.FormClosed += new FormClosedEventHandler(this.frmProgress_Closed);
         this.Load += new EventHandler(this.frmProcessProgress_Load);
         this.ResumeLayout(false);
      }
      #endregion
   }
}
