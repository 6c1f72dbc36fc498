/*
 * Builds a 25-pixel strip of two left-docked glass buttons whose images come from the control's
 * resources, limits its width to between 500 and 1024, and wires mouse-down to a handler.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public partial class NavigationList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationList));
            this.xtraGlassButton2 = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.xtraGlassButton1 = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
            this.SuspendLayout();
            // 
            // xtraGlassButton2
            // 
            this.xtraGlassButton2.BackColor = System.Drawing.Color.SteelBlue;
            this.xtraGlassButton2.Dock = System.Windows.Forms.DockStyle.Left;
            this.xtraGlassButton2.Flag = ((System.Drawing.Image)(resources.GetObject("xtraGlassButton2.Flag")));
            this.xtraGlassButton2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.xtraGlassButton2.Image = ((System.Drawing.Image)(resources.GetObject("xtraGlassButton2.Image")));
            this.xtraGlassButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xtraGlassButton2.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.xtraGlassButton2.Location = new System.Drawing.Point(72, 0);
            this.xtraGlassButton2.Name = "xtraGlassButton2";
            this.xtraGlassButton2.Padding = new System.Windows.Forms.Padding(5);
            this.xtraGlassButton2.Size = new System.Drawing.Size(156, 25);
            this.xtraGlassButton2.TabIndex = 1;
            this.xtraGlassButton2.Text = "Запросы регулятора";
            this.xtraGlassButton2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // xtraGlassButton1
            // 
            this.xtraGlassButton1.BackColor = System.Drawing.Color.SteelBlue;
            this.xtraGlassButton1.Dock = System.Windows.Forms.DockStyle.Left;
            this.xtraGlassButton1.Flag = ((System.Drawing.Image)(resources.GetObject("xtraGlassButton1.Flag")));
            this.xtraGlassButton1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.xtraGlassButton1.Image = ((System.Drawing.Image)(resources.GetObject("xtraGlassButton1.Image")));
            this.xtraGlassButton1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xtraGlassButton1.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
            this.xtraGlassButton1.Location = new System.Drawing.Point(0, 0);
            this.xtraGlassButton1.Name = "xtraGlassButton1";
            this.xtraGlassButton1.Padding = new System.Windows.Forms.Padding(5);
            this.xtraGlassButton1.Size = new System.Drawing.Size(72, 25);
            this.xtraGlassButton1.TabIndex = 0;
            this.xtraGlassButton1.Text = "МЕНЮ";
            this.xtraGlassButton1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NavigationList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.xtraGlassButton2);
            this.Controls.Add(this.xtraGlassButton1);
            this.MaximumSize = new System.Drawing.Size(1024, 25);
            this.MinimumSize = new System.Drawing.Size(500, 25);
            this.Name = "NavigationList";
            this.Size = new System.Drawing.Size(571, 25);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this._Control_MouseDown);
            this.ResumeLayout(false);
        }

        #endregion

        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton xtraGlassButton1;
        private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton xtraGlassButton2;

        #region Methods

        /// <summary>
        /// Disposes the container only on an explicit dispose, and always calls the base so the
        /// child buttons are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
