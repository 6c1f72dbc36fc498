namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	partial class BasePageControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null )
					components.Dispose();

				if ( Uow != null ) {
					Uow.Dispose();
					_uow = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasePageControl));
			this.m_panelContent = new DevExpress.XtraEditors.PanelControl();
			this.m_panelButtons = new DevExpress.XtraEditors.PanelControl();
			this.m_btnRight = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnCenter = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnLeft = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panelContent.Location = new System.Drawing.Point(0, 0);
			this.m_panelContent.Name = "m_panelContent";
			this.m_panelContent.Size = new System.Drawing.Size(904, 436);
			this.m_panelContent.TabIndex = 2;
			// 
			// m_panelButtons
			// 
			this.m_panelButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_panelButtons.Controls.Add(this.m_btnRight);
			this.m_panelButtons.Controls.Add(this.m_btnCenter);
			this.m_panelButtons.Controls.Add(this.m_btnLeft);
			this.m_panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_panelButtons.Location = new System.Drawing.Point(0, 436);
			this.m_panelButtons.Name = "m_panelButtons";
			this.m_panelButtons.Size = new System.Drawing.Size(904, 32);
			this.m_panelButtons.TabIndex = 3;
			// 
			// m_btnRight
			// 
			this.m_btnRight.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
			this.m_btnRight.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.m_btnRight.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_btnRight.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnRight.Flag")));
			this.m_btnRight.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_forward_24_75;
			this.m_btnRight.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_btnRight.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnRight.Location = new System.Drawing.Point(608, 0);
			this.m_btnRight.Name = "m_btnRight";
			this.m_btnRight.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnRight.ShowToolTips = false;
			this.m_btnRight.Size = new System.Drawing.Size(274, 32);
			this.m_btnRight.TabIndex = 2;
			this.m_btnRight.TabStop = false;
			this.m_btnRight.Text = "Далее";
			this.m_btnRight.ToolTip = null;
			this.m_btnRight.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
			this.m_btnRight.ToolTipTitle = null;
			this.m_btnRight.Click += new System.EventHandler(this.m_btnRight_Click);
			// 
			// m_btnCenter
			// 
			this.m_btnCenter.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
			this.m_btnCenter.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.m_btnCenter.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_btnCenter.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnCenter.Flag")));
			this.m_btnCenter.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnCenter.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.main_menu_24_75;
			this.m_btnCenter.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnCenter.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnCenter.Location = new System.Drawing.Point(316, 0);
			this.m_btnCenter.Name = "m_btnCenter";
			this.m_btnCenter.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnCenter.ShowToolTips = false;
			this.m_btnCenter.Size = new System.Drawing.Size(274, 32);
			this.m_btnCenter.TabIndex = 1;
			this.m_btnCenter.TabStop = false;
			this.m_btnCenter.Text = "В меню";
			this.m_btnCenter.ToolTip = null;
			this.m_btnCenter.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
			this.m_btnCenter.ToolTipTitle = null;
			this.m_btnCenter.Click += new System.EventHandler(this.m_btnCenter_Click);
			// 
			// m_btnLeft
			// 
			this.m_btnLeft.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
			this.m_btnLeft.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.m_btnLeft.Cursor = System.Windows.Forms.Cursors.Hand;
			this.m_btnLeft.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnLeft.Flag")));
			this.m_btnLeft.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnLeft.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.arrow_back_24_75;
			this.m_btnLeft.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnLeft.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnLeft.Location = new System.Drawing.Point(24, 0);
			this.m_btnLeft.Name = "m_btnLeft";
			this.m_btnLeft.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnLeft.ShowToolTips = false;
			this.m_btnLeft.Size = new System.Drawing.Size(274, 32);
			this.m_btnLeft.TabIndex = 0;
			this.m_btnLeft.TabStop = false;
			this.m_btnLeft.Text = "Назад";
			this.m_btnLeft.ToolTip = null;
			this.m_btnLeft.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
			this.m_btnLeft.ToolTipTitle = null;
			this.m_btnLeft.Click += new System.EventHandler(this.m_btnLeft_Click);
			// 
			// BasePageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_panelContent);
			this.Controls.Add(this.m_panelButtons);
			this.Name = "BasePageControl";
			this.Size = new System.Drawing.Size(904, 468);
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Контрол панели для размещения основного контента.
		/// </summary>
		protected DevExpress.XtraEditors.PanelControl m_panelContent;

		/// <summary>
		/// Контрол панели для удержания кнопок внизу страницы.
		/// </summary>
		protected DevExpress.XtraEditors.PanelControl m_panelButtons;

		/// <summary>
		/// Кнопка вправо внизу страницы.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnRight;

		/// <summary>
		/// Кнопка в центре внизу страницы.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCenter;

		/// <summary>
		/// Кнопка влево внизу страницы.
		/// </summary>
		protected DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnLeft;
	}
}
