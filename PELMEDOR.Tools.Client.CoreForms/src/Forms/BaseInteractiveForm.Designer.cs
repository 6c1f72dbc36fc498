namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    partial class BaseInteractiveForm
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
            this.m_asyncTaskController = new PELMEDOR.Tools.Client.CoreForms.Controls.AsyncTaskController();
            this.SuspendLayout();
            // 
            // BaseInteractiveForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 380);
            this.DoubleBuffered = true;
            this.Name = "BaseInteractiveForm";
            this.Text = "BaseInteractiveForm";
            this.ResumeLayout(false);
        }

        private PELMEDOR.Tools.Client.CoreForms.Controls.AsyncTaskController m_asyncTaskController;
    }
}
