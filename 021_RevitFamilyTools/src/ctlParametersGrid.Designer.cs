namespace RevitFamilyTools
{
    partial class ctlParametersGrid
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlParametersGrid));
            this.m_bsParameters = new System.Windows.Forms.BindingSource(this.components);
            this.m_oParameters = new TELBEZO.Revit.SharedParametersFileTools.SharedParametersFileDS();
            this.dgvParameters = new System.Windows.Forms.DataGridView();
            this.lblParametersHeader = new System.Windows.Forms.Label();
            this.btnCopyParamsToClipboard = new System.Windows.Forms.Button();
            this.nameDataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataTypeDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TooltipText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.visibleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.UserModifiable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.gUIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // m_bsParameters
            // 
            this.m_bsParameters.DataMember = "Parameters";
            this.m_bsParameters.DataSource = this.m_oParameters;
            // 
            // m_oParameters
            // 
            this.m_oParameters.DataSetName = "dsParams";
            this.m_oParameters.EnforceConstraints = false;
            this.m_oParameters.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // dgvParameters
            // 
            this.dgvParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvParameters.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn2,
            this.dataTypeDataGridViewTextBoxColumn1,
            this.TooltipText,
            this.visibleDataGridViewTextBoxColumn,
            this.UserModifiable,
            this.gUIDDataGridViewTextBoxColumn});
            // No new-row line: under Mono a pending new row keeps rows merged later out of the grid.
            this.dgvParameters.AllowUserToAddRows = false;
            this.dgvParameters.DataSource = this.m_bsParameters;
            this.dgvParameters.Location = new System.Drawing.Point(7, 32);
            this.dgvParameters.Name = "dgvParameters";
            this.dgvParameters.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgvParameters.Size = new System.Drawing.Size(616, 432);
            this.dgvParameters.TabIndex = 0;
            // 
            // lblParametersHeader
            // 
            this.lblParametersHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.lblParametersHeader.AutoSize = true;
            this.lblParametersHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblParametersHeader.Location = new System.Drawing.Point(4, 10);
            this.lblParametersHeader.Name = "lblParametersHeader";
            this.lblParametersHeader.Size = new System.Drawing.Size(105, 13);
            this.lblParametersHeader.TabIndex = 2;
            this.lblParametersHeader.Text = "Shared Parameters";
            // 
            // btnCopyParamsToClipboard
            // 
            this.btnCopyParamsToClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopyParamsToClipboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCopyParamsToClipboard.Image = ((System.Drawing.Image)(resources.GetObject("btnCopyParamsToClipboard.Image")));
            this.btnCopyParamsToClipboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCopyParamsToClipboard.Location = new System.Drawing.Point(511, 3);
            this.btnCopyParamsToClipboard.Name = "btnCopyParamsToClipboard";
            this.btnCopyParamsToClipboard.Size = new System.Drawing.Size(112, 23);
            this.btnCopyParamsToClipboard.TabIndex = 6;
            this.btnCopyParamsToClipboard.Text = "Copy to Clipboard";
            this.btnCopyParamsToClipboard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCopyParamsToClipboard.UseVisualStyleBackColor = true;
            this.btnCopyParamsToClipboard.Click += new System.EventHandler(this.btnCopyParamsToClipboard_Click);
            // 
            // nameDataGridViewTextBoxColumn2
            // 
            this.nameDataGridViewTextBoxColumn2.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn2.HeaderText = "Parameter Name";
            this.nameDataGridViewTextBoxColumn2.Name = "nameDataGridViewTextBoxColumn2";
            this.nameDataGridViewTextBoxColumn2.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataTypeDataGridViewTextBoxColumn1
            // 
            this.dataTypeDataGridViewTextBoxColumn1.DataPropertyName = "DataType";
            this.dataTypeDataGridViewTextBoxColumn1.HeaderText = "Data Type";
            this.dataTypeDataGridViewTextBoxColumn1.Name = "dataTypeDataGridViewTextBoxColumn1";
            this.dataTypeDataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataTypeDataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // TooltipText
            // 
            this.TooltipText.DataPropertyName = "TooltipText";
            this.TooltipText.HeaderText = "Tooltip";
            this.TooltipText.Name = "TooltipText";
            // 
            // visibleDataGridViewTextBoxColumn
            // 
            this.visibleDataGridViewTextBoxColumn.DataPropertyName = "Visible";
            this.visibleDataGridViewTextBoxColumn.HeaderText = "Visible";
            this.visibleDataGridViewTextBoxColumn.Name = "visibleDataGridViewTextBoxColumn";
            // 
            // UserModifiable
            // 
            this.UserModifiable.DataPropertyName = "UserModifiable";
            this.UserModifiable.HeaderText = "User Modifiable";
            this.UserModifiable.Name = "UserModifiable";
            // 
            // gUIDDataGridViewTextBoxColumn
            // 
            this.gUIDDataGridViewTextBoxColumn.DataPropertyName = "GUID";
            this.gUIDDataGridViewTextBoxColumn.HeaderText = "GUID";
            this.gUIDDataGridViewTextBoxColumn.Name = "gUIDDataGridViewTextBoxColumn";
            this.gUIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.gUIDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ctlParametersGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCopyParamsToClipboard);
            this.Controls.Add(this.dgvParameters);
            this.Controls.Add(this.lblParametersHeader);
            this.Name = "ctlParametersGrid";
            this.Size = new System.Drawing.Size(630, 467);
            ((System.ComponentModel.ISupportInitialize)(this.m_bsParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_oParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.DataGridView dgvParameters;
        internal System.Windows.Forms.Label lblParametersHeader;
        internal System.Windows.Forms.BindingSource m_bsParameters;
        internal TELBEZO.Revit.SharedParametersFileTools.SharedParametersFileDS m_oParameters;
        private System.Windows.Forms.Button btnCopyParamsToClipboard;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataTypeDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn visibleDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn gUIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TooltipText;
        private System.Windows.Forms.DataGridViewCheckBoxColumn UserModifiable;
    }
}
