/*
 * A modal login dialog that takes an email and password and checks them with
 * TELBEZOAccountsLink.TryValidateLogin. On success it stores the returned Guid in
 * SelectedAccountId and closes with DialogResult.OK; otherwise that field stays Guid.Empty. The
 * last email entered is saved to a file under the application data folder and read back on
 * construction, so the field is prefilled. UpdateOkButton runs on every text change and enables OK
 * only when both fields pass its checks. Return in the email box moves focus to the password, and
 * Return in the password box calls btnOk_Click directly.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer
{
	internal class frmTELBEZOAccountsLogin : Form
	{
		private System.ComponentModel.IContainer components;

		private Button btnOk;

		private Button btnCancel;

		private Label lblInfo;

		private Label lblEmail;

		private Label lblPassword;

		public TextBox emailTextBox;

		public TextBox passwordTextBox;

		/// <summary>
		/// Holds the Guid from a successful login, so callers should read it only after an OK
		/// result.
		/// </summary>
		internal global::System.Guid SelectedAccountId;

		public frmTELBEZOAccountsLogin()
		{
			SelectedAccountId = global::System.Guid.Empty;
			InitializeComponent();
			// Must follow InitializeComponent, because it reads the text boxes and the button
			// created there.
			UpdateOkButton();
			// Starts as Cancel, so closing the window any way other than a successful login
			// reports Cancel.
			base.DialogResult = DialogResult.Cancel;
			// Any failure while reading the saved email is swallowed and leaves the box empty.
			try
			{
				string authFilePath = GetLastUserFilePath();
				if (File.Exists(authFilePath))
				{
					string userid = File.ReadAllText(authFilePath);
					emailTextBox.Text = userid;
				}
			}
			catch
			{
			}
		}

		private string GetLastUserFilePath()
		{
			return Path.Combine(Common.GetApplicationDataFolder(), global::StringTable.StringResolver.GetString(12352));
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			string msg;
			global::System.Guid sysCode;
			// The checks are repeated here because passwordTextBox_KeyUp calls this handler even
			// while OK is disabled.
			if (!Common.GetEmailFunctions().IsEmailAddressOfValidFormat(emailTextBox.Text))
			{
				string msg2 = string.Format(global::StringTable.StringResolver.GetString(12386), emailTextBox.Text);
				MessageBox.Show(this, msg2, global::StringTable.StringResolver.GetString(12490), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (string.IsNullOrWhiteSpace(passwordTextBox.Text))
			{
				string msg3 = string.Format(global::StringTable.StringResolver.GetString(12536));
				MessageBox.Show(this, msg3, global::StringTable.StringResolver.GetString(12586), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				try
				{
					// The email is saved before the login is checked, so a rejected attempt is
					// still remembered; write errors are ignored.
					File.WriteAllText(GetLastUserFilePath(), emailTextBox.Text);
				}
				catch
				{
				}
				sysCode = global::System.Guid.Empty;
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					Cursor.Show();
					if (!TELBEZOAccountsLink.TryValidateLogin(emailTextBox.Text, passwordTextBox.Text, out sysCode, out msg))
					{
						Cursor.Current = Cursors.Default;
						Cursor.Show();
						string msg4 = string.Format(global::StringTable.StringResolver.GetString(12622), msg);
						MessageBox.Show(this, msg4, global::StringTable.StringResolver.GetString(12724), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else
					{
						SelectedAccountId = sysCode;
						DialogResult = DialogResult.OK;
						Close();
					}
				}
				catch (global::System.Exception ex)
				{
					Cursor.Current = Cursors.Default;
					Cursor.Show();
					// An exception is reported with the same message format as a rejected login,
					// using the exception text as the reason.
					msg = string.Format(global::StringTable.StringResolver.GetString(12622), ex.Message);
					MessageBox.Show(this, msg, global::StringTable.StringResolver.GetString(12724), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
					Cursor.Show();
				}
			}
		}

		private void emailTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateOkButton();
		}

		private void passwordTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateOkButton();
		}

		private void UpdateOkButton()
		{
			// All three checks must pass, so a blank password keeps OK disabled even when the
			// email is valid.
			if (!string.IsNullOrWhiteSpace(emailTextBox.Text) && Common.GetEmailFunctions().IsEmailAddressOfValidFormat(emailTextBox.Text) && !string.IsNullOrWhiteSpace(passwordTextBox.Text))
			{
				btnOk.Enabled = true;
			}
			else
			{
				btnOk.Enabled = false;
			}
		}

		private void emailTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				passwordTextBox.Focus();
			}
		}

		private void passwordTextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Passes null EventArgs, which is acceptable because btnOk_Click never reads its
				// arguments.
				btnOk_Click(this, null);
			}
		}

		private void frmTELBEZOAccountsLogin_Shown(object sender, EventArgs e)
		{
			// When the constructor has prefilled the email, focus moves straight to the password
			// box.
			if (!string.IsNullOrWhiteSpace(emailTextBox.Text))
			{
				passwordTextBox.Focus();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			btnOk = new Button();
			btnCancel = new Button();
			lblInfo = new Label();
			lblEmail = new Label();
			lblPassword = new Label();
			emailTextBox = new TextBox();
			passwordTextBox = new TextBox();
			SuspendLayout();
			btnOk.Enabled = false;
			btnOk.Location = new global::System.Drawing.Point(102, 122);
			btnOk.Name = global::StringTable.StringResolver.GetString(12752);
			btnOk.Size = new global::System.Drawing.Size(75, 23);
			btnOk.TabIndex = 5;
			btnOk.Text = global::StringTable.StringResolver.GetString(12772);
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new global::System.EventHandler(btnOk_Click);
			btnCancel.Location = new global::System.Drawing.Point(197, 122);
			btnCancel.Name = global::StringTable.StringResolver.GetString(12786);
			btnCancel.Size = new global::System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 6;
			btnCancel.Text = global::StringTable.StringResolver.GetString(12808);
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new global::System.EventHandler(btnCancel_Click);
			lblInfo.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
			lblInfo.Location = new global::System.Drawing.Point(13, 7);
			lblInfo.Name = global::StringTable.StringResolver.GetString(12824);
			lblInfo.Size = new global::System.Drawing.Size(346, 34);
			lblInfo.TabIndex = 0;
			lblInfo.Text = global::StringTable.StringResolver.GetString(12858);
			lblEmail.AutoSize = true;
			lblEmail.Location = new global::System.Drawing.Point(16, 56);
			lblEmail.Name = global::StringTable.StringResolver.GetString(13048);
			lblEmail.Size = new global::System.Drawing.Size(59, 13);
			lblEmail.TabIndex = 1;
			lblEmail.Text = global::StringTable.StringResolver.GetString(13064);
			lblPassword.AutoSize = true;
			lblPassword.Location = new global::System.Drawing.Point(19, 86);
			lblPassword.Name = global::StringTable.StringResolver.GetString(13090);
			lblPassword.Size = new global::System.Drawing.Size(56, 13);
			lblPassword.TabIndex = 3;
			lblPassword.Text = global::StringTable.StringResolver.GetString(13106);
			emailTextBox.Location = new global::System.Drawing.Point(81, 53);
			emailTextBox.Name = global::StringTable.StringResolver.GetString(13128);
			emailTextBox.Size = new global::System.Drawing.Size(273, 20);
			emailTextBox.TabIndex = 2;
			emailTextBox.TextChanged += new global::System.EventHandler(emailTextBox_TextChanged);
			emailTextBox.KeyUp += new global::System.Windows.Forms.KeyEventHandler(emailTextBox_KeyUp);
			passwordTextBox.Location = new global::System.Drawing.Point(81, 83);
			passwordTextBox.Name = global::StringTable.StringResolver.GetString(13156);
			passwordTextBox.PasswordChar = '*';
			passwordTextBox.Size = new global::System.Drawing.Size(273, 20);
			passwordTextBox.TabIndex = 4;
			passwordTextBox.TextChanged += new global::System.EventHandler(passwordTextBox_TextChanged);
			passwordTextBox.KeyUp += new global::System.Windows.Forms.KeyEventHandler(passwordTextBox_KeyUp);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new global::System.Drawing.Size(366, 157);
			base.Controls.Add(passwordTextBox);
			base.Controls.Add(emailTextBox);
			base.Controls.Add(lblPassword);
			base.Controls.Add(lblEmail);
			base.Controls.Add(lblInfo);
			base.Controls.Add(btnCancel);
			base.Controls.Add(btnOk);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			base.Name = global::StringTable.StringResolver.GetString(13182);
			base.ShowInTaskbar = false;
			base.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
			Text = global::StringTable.StringResolver.GetString(13224);
			base.Shown += new global::System.EventHandler(frmTELBEZOAccountsLogin_Shown);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
