namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    partial class AboutForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_picture = new System.Windows.Forms.PictureBox();
            this.m_lblProduct = new DevExpress.XtraEditors.LabelControl();
            this.m_lblVersion = new DevExpress.XtraEditors.LabelControl();
            this.m_lblCopyright = new DevExpress.XtraEditors.LabelControl();
            this.m_edtDescription = new DevExpress.XtraEditors.MemoEdit();
            this.m_btnOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_picture
            // 
            this.m_picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_picture.Location = new System.Drawing.Point(8, 8);
            this.m_picture.Name = "m_picture";
            this.m_picture.Size = new System.Drawing.Size(120, 262);
            this.m_picture.TabIndex = 13;
            this.m_picture.TabStop = false;
            // 
            // m_lblProduct
            // 
            this.m_lblProduct.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblProduct.Location = new System.Drawing.Point(136, 8);
            this.m_lblProduct.Name = "m_lblProduct";
            this.m_lblProduct.Size = new System.Drawing.Size(292, 27);
            this.m_lblProduct.TabIndex = 1;
            this.m_lblProduct.Text = "(Product)";
            // 
            // m_lblVersion
            // 
            this.m_lblVersion.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblVersion.Location = new System.Drawing.Point(136, 40);
            this.m_lblVersion.Name = "m_lblVersion";
            this.m_lblVersion.Size = new System.Drawing.Size(292, 20);
            this.m_lblVersion.TabIndex = 2;
            this.m_lblVersion.Text = "(Version)";
            // 
            // m_lblCopyright
            // 
            this.m_lblCopyright.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.m_lblCopyright.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblCopyright.Location = new System.Drawing.Point(136, 65);
            this.m_lblCopyright.Name = "m_lblCopyright";
            this.m_lblCopyright.Size = new System.Drawing.Size(292, 35);
            this.m_lblCopyright.TabIndex = 3;
            this.m_lblCopyright.Text = "(Copyright)";
            // 
            // m_edtDescription
            // 
            this.m_edtDescription.EditValue = "";
            this.m_edtDescription.Location = new System.Drawing.Point(136, 104);
            this.m_edtDescription.Name = "m_edtDescription";
            this.m_edtDescription.Properties.ReadOnly = true;
            this.m_edtDescription.Size = new System.Drawing.Size(292, 140);
            this.m_edtDescription.TabIndex = 4;
            // 
            // m_btnOK
            // 
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(328, 248);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(100, 24);
            this.m_btnOK.TabIndex = 0;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // AboutForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.CancelButton = this.m_btnOK;
            this.ClientSize = new System.Drawing.Size(438, 280);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_edtDescription);
            this.Controls.Add(this.m_lblCopyright);
            this.Controls.Add(this.m_lblVersion);
            this.Controls.Add(this.m_lblProduct);
            this.Controls.Add(this.m_picture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "О программе";
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtDescription.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.LabelControl m_lblProduct;
        private DevExpress.XtraEditors.LabelControl m_lblVersion;
        private DevExpress.XtraEditors.LabelControl m_lblCopyright;
        private DevExpress.XtraEditors.MemoEdit m_edtDescription;
        private DevExpress.XtraEditors.SimpleButton m_btnOK;
        protected System.Windows.Forms.PictureBox m_picture;
    }
}
