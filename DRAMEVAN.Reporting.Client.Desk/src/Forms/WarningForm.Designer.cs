namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    partial class WarningForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblImage = new DevExpress.XtraEditors.LabelControl();
            this.m_edtWarn = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // m_btnOK
            // 
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(264, 177);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(116, 24);
            this.m_btnOK.TabIndex = 3;
            this.m_btnOK.Text = "OK";
            // 
            // m_lblImage
            // 
            this.m_lblImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblImage.Appearance.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.warning;
            this.m_lblImage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.m_lblImage.Location = new System.Drawing.Point(8, 11);
            this.m_lblImage.Name = "m_lblImage";
            this.m_lblImage.Size = new System.Drawing.Size(32, 32);
            this.m_lblImage.TabIndex = 4;
            // 
            // m_edtWarn
            // 
            this.m_edtWarn.AllowWebBrowserDrop = false;
            this.m_edtWarn.IsWebBrowserContextMenuEnabled = false;
            this.m_edtWarn.Location = new System.Drawing.Point(47, 8);
            this.m_edtWarn.MinimumSize = new System.Drawing.Size(20, 20);
            this.m_edtWarn.Name = "m_edtWarn";
            this.m_edtWarn.ScrollBarsEnabled = false;
            this.m_edtWarn.Size = new System.Drawing.Size(333, 163);
            this.m_edtWarn.TabIndex = 5;
            this.m_edtWarn.WebBrowserShortcutsEnabled = false;
            this.m_edtWarn.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.m_edtWarn_Navigating);
            // 
            // WarningForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnOK;
            this.ClientSize = new System.Drawing.Size(392, 213);
            this.Controls.Add(this.m_edtWarn);
            this.Controls.Add(this.m_lblImage);
            this.Controls.Add(this.m_btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WarningForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ошибка";
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraEditors.SimpleButton m_btnOK;
        private DevExpress.XtraEditors.LabelControl m_lblImage;
        private System.Windows.Forms.WebBrowser m_edtWarn;
    }
}
