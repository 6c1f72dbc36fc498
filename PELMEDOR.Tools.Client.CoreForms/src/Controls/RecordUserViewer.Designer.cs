namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    /// <summary>
    /// Просмотр информации о последних аудитах объект
    /// </summary>
    partial class RecordUserViewer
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
            this.m_edtCreateUser = new DevExpress.XtraEditors.TextEdit();
            this.m_edtAuditUser = new DevExpress.XtraEditors.TextEdit();
            DevExpress.XtraEditors.GroupControl groupControl3 = new DevExpress.XtraEditors.GroupControl();
            DevExpress.XtraEditors.LabelControl labelControl7 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl6 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(groupControl3)).BeginInit();
            groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtCreateUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtAuditUser.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl3
            // 
            groupControl3.Controls.Add(this.m_edtCreateUser);
            groupControl3.Controls.Add(this.m_edtAuditUser);
            groupControl3.Controls.Add(labelControl7);
            groupControl3.Controls.Add(labelControl6);
            groupControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            groupControl3.Location = new System.Drawing.Point(0, 0);
            groupControl3.Name = "groupControl3";
            groupControl3.Size = new System.Drawing.Size(359, 75);
            groupControl3.TabIndex = 4;
            groupControl3.Text = " Сотрудник ";
            // 
            // m_edtCreateUser
            // 
            this.m_edtCreateUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edtCreateUser.Location = new System.Drawing.Point(108, 24);
            this.m_edtCreateUser.Name = "m_edtCreateUser";
            this.m_edtCreateUser.Size = new System.Drawing.Size(243, 20);
            this.m_edtCreateUser.TabIndex = 0;
            // 
            // m_edtAuditUser
            // 
            this.m_edtAuditUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edtAuditUser.Location = new System.Drawing.Point(108, 48);
            this.m_edtAuditUser.Name = "m_edtAuditUser";
            this.m_edtAuditUser.Size = new System.Drawing.Size(243, 20);
            this.m_edtAuditUser.TabIndex = 1;
            // 
            // labelControl7
            // 
            labelControl7.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl7.Location = new System.Drawing.Point(8, 24);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new System.Drawing.Size(100, 20);
            labelControl7.TabIndex = 3;
            labelControl7.Text = "Зарегистрировал:";
            // 
            // labelControl6
            // 
            labelControl6.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl6.Location = new System.Drawing.Point(8, 48);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(100, 20);
            labelControl6.TabIndex = 2;
            labelControl6.Text = "Корректировал:";
            // 
            // RecordUserViewer
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupControl3);
            this.MinimumSize = new System.Drawing.Size(359, 75);
            this.Name = "RecordUserViewer";
            this.Size = new System.Drawing.Size(359, 75);
            ((System.ComponentModel.ISupportInitialize)(groupControl3)).EndInit();
            groupControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtCreateUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtAuditUser.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.TextEdit m_edtCreateUser;
        private DevExpress.XtraEditors.TextEdit m_edtAuditUser;
    }
}
