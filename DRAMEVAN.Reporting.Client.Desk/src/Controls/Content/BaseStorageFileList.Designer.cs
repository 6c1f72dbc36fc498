using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using System;
using System.Drawing;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Tools.Client.Helpers;
using DevExpress.XtraLayout.Utils;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    partial class BaseStorageFileList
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
            this.m_groupFiles = new DevExpress.XtraEditors.GroupControl();
            this.m_panel_main = new System.Windows.Forms.Panel();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).BeginInit();
            this.m_groupFiles.SuspendLayout();
            this.m_panel_main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            this.SuspendLayout();
            // 
            // m_groupFiles
            // 
            this.m_groupFiles.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.m_groupFiles.Appearance.Options.UseBackColor = true;
            this.m_groupFiles.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupFiles.AppearanceCaption.Options.UseFont = true;
            this.m_groupFiles.Controls.Add(this.m_panel_main);
            this.m_groupFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_groupFiles.Location = new System.Drawing.Point(0, 0);
            this.m_groupFiles.Name = "m_groupFiles";
            this.m_groupFiles.Size = new System.Drawing.Size(792, 236);
            this.m_groupFiles.TabIndex = 2;
            this.m_groupFiles.Text = "(текст заголовка группы)";
            // 
            // m_panel_main
            // 
            this.m_panel_main.AutoScroll = true;
            this.m_panel_main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.m_panel_main.Controls.Add(this.m_layout);
            this.m_panel_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel_main.Location = new System.Drawing.Point(2, 24);
            this.m_panel_main.Name = "m_panel_main";
            this.m_panel_main.Size = new System.Drawing.Size(788, 210);
            this.m_panel_main.TabIndex = 4;
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_layout.AutoScroll = false;
            this.m_layout.Location = new System.Drawing.Point(3, 3);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroups;
            this.m_layout.OptionsView.UseSkinIndents = false;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(783, 204);
            this.m_layout.TabIndex = 1;
            this.m_layout.Text = "layoutControl1";
            this.m_layout.Changed += new System.EventHandler(this.m_layout_Changed);
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.m_layoutRoot.Size = new System.Drawing.Size(783, 204);
            this.m_layoutRoot.Spacing = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // BaseStorageFileList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_groupFiles);
            this.Name = "BaseStorageFileList";
            this.Size = new System.Drawing.Size(792, 236);
            ((System.ComponentModel.ISupportInitialize)(this.m_groupFiles)).EndInit();
            this.m_groupFiles.ResumeLayout(false);
            this.m_panel_main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Methods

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

        #endregion
    }
}
