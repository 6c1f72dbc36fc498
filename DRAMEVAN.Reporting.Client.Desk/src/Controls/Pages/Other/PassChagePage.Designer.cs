using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages.Other
{
    partial class PassChagePage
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
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PassChagePage));
            this.m_panel_disabled = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.m_toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            this.m_panel_disabled.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_panel_disabled);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            this.m_panelContent.TabIndex = 0;
            // 
            // m_btnRight
            // 
            this.m_btnRight.Image = ((System.Drawing.Image)(resources.GetObject("m_btnRight.Image")));
            this.m_btnRight.Text = "Сохранить...";
            // 
            // m_panel_disabled
            // 
            this.m_panel_disabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.m_panel_disabled.Controls.Add(this.label2);
            this.m_panel_disabled.Controls.Add(this.linkLabel1);
            this.m_panel_disabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel_disabled.Location = new System.Drawing.Point(4, 4);
            this.m_panel_disabled.Name = "m_panel_disabled";
            this.m_panel_disabled.Size = new System.Drawing.Size(896, 428);
            this.m_panel_disabled.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(226, 189);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(355, 19);
            this.label2.TabIndex = 5;
            this.label2.Text = "Для смены пароля вы можете воспользоваться";
            // 
            // linkLabel1
            // 
            this.linkLabel1.BackColor = System.Drawing.SystemColors.Control;
            this.linkLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel1.Font = new System.Drawing.Font("Times New Roman", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.linkLabel1.Location = new System.Drawing.Point(579, 189);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(91, 26);
            this.linkLabel1.TabIndex = 3;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "порталом.";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_toolTipController
            // 
            this.m_toolTipController.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.m_toolTipController.Appearance.Options.UseFont = true;
            this.m_toolTipController.CloseOnClick = DevExpress.Utils.DefaultBoolean.True;
            this.m_toolTipController.Rounded = true;
            this.m_toolTipController.ShowBeak = true;
            this.m_toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            // 
            // PassChagePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "PassChagePage";
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            this.m_panel_disabled.ResumeLayout(false);
            this.m_panel_disabled.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.Utils.ToolTipController m_toolTipController;
        private LinkLabel linkLabel1;
        private Panel m_panel_disabled;
        private Label label2;
    }
}
