namespace RevitFamilyTools
{
    partial class ctlParameterConflictsGrids
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlParameterConflictsGrids));
            this.dgvParameterConflicts = new System.Windows.Forms.DataGridView();
            this.mergeFromNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MergeFromTooltipText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mergeIntoNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MergeIntoTooltipText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.conflictDescriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mergeFromGUIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mergeIntoGUIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mergeFromDataTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mergeIntoDataTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MergeFromUserModifiable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.mergeFromVisibleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.MergeIntoUserModifiable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.mergeIntoVisibleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_oParameterConflicts = new TELBEZO.Revit.SharedParametersFileTools.ParameterConflictDS();
            this.m_bsParameterConflicts = new System.Windows.Forms.BindingSource(this.components);
            this.lblParameterConflicts = new System.Windows.Forms.Label();
            this.btnCopyConflictsToClipboard = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameterConflicts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oParameterConflicts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParameterConflicts)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvParameterConflicts
            // 
            this.dgvParameterConflicts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvParameterConflicts.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvParameterConflicts.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvParameterConflicts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParameterConflicts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mergeFromNameDataGridViewTextBoxColumn,
            this.MergeFromTooltipText,
            this.mergeIntoNameDataGridViewTextBoxColumn,
            this.MergeIntoTooltipText,
            this.conflictDescriptionDataGridViewTextBoxColumn,
            this.mergeFromGUIDDataGridViewTextBoxColumn,
            this.mergeIntoGUIDDataGridViewTextBoxColumn,
            this.mergeFromDataTypeDataGridViewTextBoxColumn,
            this.mergeIntoDataTypeDataGridViewTextBoxColumn,
            this.MergeFromUserModifiable,
            this.mergeFromVisibleDataGridViewTextBoxColumn,
            this.MergeIntoUserModifiable,
            this.mergeIntoVisibleDataGridViewTextBoxColumn});
            // No new-row line: under Mono a pending new row keeps rows merged later out of the grid.
            this.dgvParameterConflicts.AllowUserToAddRows = false;
            this.dgvParameterConflicts.DataSource = this.m_bsParameterConflicts;
            this.dgvParameterConflicts.Location = new System.Drawing.Point(7, 32);
            this.dgvParameterConflicts.Name = "dgvParameterConflicts";
            this.dgvParameterConflicts.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgvParameterConflicts.Size = new System.Drawing.Size(616, 432);
            this.dgvParameterConflicts.TabIndex = 0;
            // 
            // mergeFromNameDataGridViewTextBoxColumn
            // 
            this.mergeFromNameDataGridViewTextBoxColumn.DataPropertyName = "MergeFromName";
            this.mergeFromNameDataGridViewTextBoxColumn.HeaderText = "Source Name";
            this.mergeFromNameDataGridViewTextBoxColumn.Name = "mergeFromNameDataGridViewTextBoxColumn";
            this.mergeFromNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeFromNameDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // MergeFromTooltipText
            // 
            this.MergeFromTooltipText.DataPropertyName = "MergeFromTooltipText";
            this.MergeFromTooltipText.HeaderText = "Source Tooltip";
            this.MergeFromTooltipText.Name = "MergeFromTooltipText";
            // 
            // mergeIntoNameDataGridViewTextBoxColumn
            // 
            this.mergeIntoNameDataGridViewTextBoxColumn.DataPropertyName = "MergeIntoName";
            this.mergeIntoNameDataGridViewTextBoxColumn.HeaderText = "Destination Name";
            this.mergeIntoNameDataGridViewTextBoxColumn.Name = "mergeIntoNameDataGridViewTextBoxColumn";
            this.mergeIntoNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeIntoNameDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // MergeIntoTooltipText
            // 
            this.MergeIntoTooltipText.DataPropertyName = "MergeIntoTooltipText";
            this.MergeIntoTooltipText.HeaderText = "Destination Tooltip";
            this.MergeIntoTooltipText.Name = "MergeIntoTooltipText";
            // 
            // conflictDescriptionDataGridViewTextBoxColumn
            // 
            this.conflictDescriptionDataGridViewTextBoxColumn.DataPropertyName = "ConflictDescription";
            this.conflictDescriptionDataGridViewTextBoxColumn.HeaderText = "Conflict";
            this.conflictDescriptionDataGridViewTextBoxColumn.Name = "conflictDescriptionDataGridViewTextBoxColumn";
            this.conflictDescriptionDataGridViewTextBoxColumn.ReadOnly = true;
            this.conflictDescriptionDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // mergeFromGUIDDataGridViewTextBoxColumn
            // 
            this.mergeFromGUIDDataGridViewTextBoxColumn.DataPropertyName = "MergeFromGUID";
            this.mergeFromGUIDDataGridViewTextBoxColumn.HeaderText = "Source GUID";
            this.mergeFromGUIDDataGridViewTextBoxColumn.Name = "mergeFromGUIDDataGridViewTextBoxColumn";
            this.mergeFromGUIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeFromGUIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // mergeIntoGUIDDataGridViewTextBoxColumn
            // 
            this.mergeIntoGUIDDataGridViewTextBoxColumn.DataPropertyName = "MergeIntoGUID";
            this.mergeIntoGUIDDataGridViewTextBoxColumn.HeaderText = "Destination GUID";
            this.mergeIntoGUIDDataGridViewTextBoxColumn.Name = "mergeIntoGUIDDataGridViewTextBoxColumn";
            this.mergeIntoGUIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeIntoGUIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // mergeFromDataTypeDataGridViewTextBoxColumn
            // 
            this.mergeFromDataTypeDataGridViewTextBoxColumn.DataPropertyName = "MergeFromDataType";
            this.mergeFromDataTypeDataGridViewTextBoxColumn.HeaderText = "Source Data Type";
            this.mergeFromDataTypeDataGridViewTextBoxColumn.Name = "mergeFromDataTypeDataGridViewTextBoxColumn";
            this.mergeFromDataTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeFromDataTypeDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // mergeIntoDataTypeDataGridViewTextBoxColumn
            // 
            this.mergeIntoDataTypeDataGridViewTextBoxColumn.DataPropertyName = "MergeIntoDataType";
            this.mergeIntoDataTypeDataGridViewTextBoxColumn.HeaderText = "Destination Data Type";
            this.mergeIntoDataTypeDataGridViewTextBoxColumn.Name = "mergeIntoDataTypeDataGridViewTextBoxColumn";
            this.mergeIntoDataTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.mergeIntoDataTypeDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // MergeFromUserModifiable
            // 
            this.MergeFromUserModifiable.DataPropertyName = "MergeFromUserModifiable";
            this.MergeFromUserModifiable.HeaderText = "Source User Modifiable";
            this.MergeFromUserModifiable.Name = "MergeFromUserModifiable";
            // 
            // mergeFromVisibleDataGridViewTextBoxColumn
            // 
            this.mergeFromVisibleDataGridViewTextBoxColumn.DataPropertyName = "MergeFromVisible";
            this.mergeFromVisibleDataGridViewTextBoxColumn.HeaderText = "Source Visible";
            this.mergeFromVisibleDataGridViewTextBoxColumn.Name = "mergeFromVisibleDataGridViewTextBoxColumn";
            // 
            // MergeIntoUserModifiable
            // 
            this.MergeIntoUserModifiable.DataPropertyName = "MergeIntoUserModifiable";
            this.MergeIntoUserModifiable.HeaderText = "Destination User Modifiable";
            this.MergeIntoUserModifiable.Name = "MergeIntoUserModifiable";
            // 
            // mergeIntoVisibleDataGridViewTextBoxColumn
            // 
            this.mergeIntoVisibleDataGridViewTextBoxColumn.DataPropertyName = "MergeIntoVisible";
            this.mergeIntoVisibleDataGridViewTextBoxColumn.HeaderText = "Destination Visible";
            this.mergeIntoVisibleDataGridViewTextBoxColumn.Name = "mergeIntoVisibleDataGridViewTextBoxColumn";
            // 
            // m_oParameterConflicts
            // 
            this.m_oParameterConflicts.DataSetName = "dsConflicts";
            this.m_oParameterConflicts.EnforceConstraints = false;
            this.m_oParameterConflicts.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // m_bsParameterConflicts
            // 
            this.m_bsParameterConflicts.DataMember = "ParameterConflicts";
            this.m_bsParameterConflicts.DataSource = this.m_oParameterConflicts;
            // 
            // lblParameterConflicts
            // 
            this.lblParameterConflicts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.lblParameterConflicts.AutoSize = true;
            this.lblParameterConflicts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParameterConflicts.Location = new System.Drawing.Point(3, 10);
            this.lblParameterConflicts.Name = "lblParameterConflicts";
            this.lblParameterConflicts.Size = new System.Drawing.Size(410, 13);
            this.lblParameterConflicts.TabIndex = 4;
            this.lblParameterConflicts.Text = "Parameter Conflicts                              Source (to be merged) --> Destin" +
    "ation (kept)";
            // 
            // btnCopyConflictsToClipboard
            // 
            this.btnCopyConflictsToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopyConflictsToClipboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCopyConflictsToClipboard.Image = ((System.Drawing.Image)(resources.GetObject("btnCopyConflictsToClipboard.Image")));
            this.btnCopyConflictsToClipboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCopyConflictsToClipboard.Location = new System.Drawing.Point(511, 3);
            this.btnCopyConflictsToClipboard.Name = "btnCopyConflictsToClipboard";
            this.btnCopyConflictsToClipboard.Size = new System.Drawing.Size(112, 23);
            this.btnCopyConflictsToClipboard.TabIndex = 5;
            this.btnCopyConflictsToClipboard.Text = "Copy to Clipboard";
            this.btnCopyConflictsToClipboard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCopyConflictsToClipboard.UseVisualStyleBackColor = true;
            this.btnCopyConflictsToClipboard.Click += new System.EventHandler(this.btnCopyConflictsToClipboard_Click);
            // 
            // ctlParameterConflictsGrids
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCopyConflictsToClipboard);
            this.Controls.Add(this.dgvParameterConflicts);
            this.Controls.Add(this.lblParameterConflicts);
            this.Name = "ctlParameterConflictsGrids";
            this.Size = new System.Drawing.Size(630, 467);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameterConflicts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oParameterConflicts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParameterConflicts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.DataGridView dgvParameterConflicts;
        internal System.Windows.Forms.Label lblParameterConflicts;
        internal TELBEZO.Revit.SharedParametersFileTools.ParameterConflictDS m_oParameterConflicts;
        internal System.Windows.Forms.BindingSource m_bsParameterConflicts;
        private System.Windows.Forms.Button btnCopyConflictsToClipboard;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeFromNameDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeIntoNameDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn conflictDescriptionDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeFromGUIDDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeIntoGUIDDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeFromDataTypeDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn mergeIntoDataTypeDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn mergeFromVisibleDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn mergeIntoVisibleDataGridViewTextBoxColumn;
        internal System.Windows.Forms.DataGridViewTextBoxColumn MergeFromTooltipText;
        internal System.Windows.Forms.DataGridViewTextBoxColumn MergeIntoTooltipText;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn MergeFromUserModifiable;
        internal System.Windows.Forms.DataGridViewCheckBoxColumn MergeIntoUserModifiable;
    }
}
