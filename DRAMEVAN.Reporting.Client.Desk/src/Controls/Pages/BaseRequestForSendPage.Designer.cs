namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	partial class BaseRequestForSendPage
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
			this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
			this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
			this.m_responsePanel = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.ResponsesPanel();

			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_responsePanel);
			this.m_panelContent.Controls.Add(this.m_lblDivider);
			this.m_panelContent.Controls.Add(this.m_panelTop);
			this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);

			// 
			// m_panelTop
			// 
			this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelTop.Location = new System.Drawing.Point(4, 4);
			this.m_panelTop.Name = "m_panelTop";
			this.m_panelTop.Size = new System.Drawing.Size(896, 111);
			this.m_panelTop.TabIndex = 2;

			// 
			// m_lblDivider
			// 
			this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblDivider.Location = new System.Drawing.Point(4, 115);
			this.m_lblDivider.Name = "m_lblDivider";
			this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
			this.m_lblDivider.TabIndex = 6;
			// 
			// m_responsePanel
			// 
			this.m_responsePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_responsePanel.IsChildrenResponces = false;
			this.m_responsePanel.Location = new System.Drawing.Point(4, 117);
			this.m_responsePanel.Name = "m_responsePanel";
			this.m_responsePanel.Size = new System.Drawing.Size(896, 315);
			this.m_responsePanel.TabIndex = 7;
			this.m_responsePanel.ResponseClick += new Reporting.Client.Desk.Controls.Content.ResponsesPanel.ResponseClickEventHandler(this.m_responseList_ResponseClick);
			this.m_responsePanel.LocalBufferClick += new Reporting.Client.Desk.Controls.Content.ResponsesPanel.LocalBufferClickEventHandler(this.m_responsePanel_LocalBufferClick);
			this.m_responsePanel.FilterSet += new Reporting.Client.Desk.Controls.Content.ResponsesPanel.FilterSetEventHandler(this.m_responsePanel_FilterSet);
			// 
			// BaseRequestForSendPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "BaseRequestForSendPage";

			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
			this.ResumeLayout(false);

		}


		#endregion

		protected DevExpress.XtraEditors.PanelControl m_panelTop;
		protected DevExpress.XtraEditors.LabelControl m_lblDivider;
		protected internal DRAMEVAN.Reporting.Client.Desk.Controls.Content.ResponsesPanel m_responsePanel;
	}
}
