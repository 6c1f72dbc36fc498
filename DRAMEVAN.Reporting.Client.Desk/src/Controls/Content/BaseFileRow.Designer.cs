using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Tools.Client.Controls;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
	partial class BaseFileRow
	{
		/// <summary> 
		/// Требуется переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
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
		/// Обязательный метод для поддержки конструктора - не изменяйте 
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_lblBackground = new DRAMEVAN.Tools.Client.Controls.LabelControlEx();
            this.m_edtFile = new DevExpress.XtraEditors.CheckEdit();
            this.m_lblState = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFile.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblBackground
            // 
            this.m_lblBackground.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblBackground.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_lblBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblBackground.Location = new System.Drawing.Point(0, 0);
            this.m_lblBackground.Name = "m_lblBackground";
            this.m_lblBackground.Size = new System.Drawing.Size(788, 58);
            this.m_lblBackground.TabIndex = 17;
            // 
            // m_edtFile
            // 
            this.m_edtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_edtFile.Location = new System.Drawing.Point(2, 1);
            this.m_edtFile.Name = "m_edtFile";
            this.m_edtFile.Properties.AllowFocused = false;
            this.m_edtFile.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.m_edtFile.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFile.Properties.Appearance.Options.UseFont = true;
            this.m_edtFile.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtFile.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_edtFile.Properties.AutoHeight = false;
            this.m_edtFile.Properties.Caption = "<b>(название шаблона)";
            this.m_edtFile.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Style14;
            this.m_edtFile.Properties.RadioGroupIndex = 1;
            this.m_edtFile.Size = new System.Drawing.Size(500, 26);
            this.m_edtFile.TabIndex = 18;
            this.m_edtFile.TabStop = false;
            this.m_edtFile.CheckedChanged += new System.EventHandler(this.m_edtFile_CheckedChanged);
            this.m_edtFile.MouseDown += new System.Windows.Forms.MouseEventHandler(this._Control_MouseDown);
            // 
            // m_lblState
            // 
            this.m_lblState.AllowHtmlString = true;
            this.m_lblState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblState.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_lblState.Appearance.Options.UseFont = true;
            this.m_lblState.Appearance.Options.UseTextOptions = true;
            this.m_lblState.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblState.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.m_lblState.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblState.Location = new System.Drawing.Point(500, 1);
            this.m_lblState.Name = "m_lblState";
            this.m_lblState.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.m_lblState.Size = new System.Drawing.Size(284, 26);
            this.m_lblState.TabIndex = 19;
            this.m_lblState.Text = string.Format("<b>Отклонено {0}</b> 31.12.2009 12:00", @"Регулятором".ToLower());
            this.m_lblState.MouseDown += new System.Windows.Forms.MouseEventHandler(this._Control_MouseDown);
            // 
            // BaseFileRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lblState);
            this.Controls.Add(this.m_edtFile);
            this.Controls.Add(this.m_lblBackground);
            this.Name = "BaseFileRow";
            this.Size = new System.Drawing.Size(788, 58);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this._Control_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFile.Properties)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

        protected LabelControlEx m_lblBackground;
        protected CheckEdit m_edtFile;
        protected LabelControl m_lblState;
	}
}
