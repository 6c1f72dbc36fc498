namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	partial class ChildrenResponsePage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChildrenResponsePage));
			this.m_layout = new DevExpress.XtraLayout.LayoutControl();
			this.m_edtUserName = new DevExpress.XtraEditors.TextEdit();
			this.m_edtParticipant = new DevExpress.XtraEditors.TextEdit();
			this.m_edtRecentResponseDate = new DevExpress.XtraEditors.TextEdit();
			this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
			this.m_edtResponseState = new DevExpress.XtraEditors.MemoEdit();
			this.m_edtEndDate = new DevExpress.XtraEditors.TextEdit();
			this.m_edtRequestDescription = new DevExpress.XtraEditors.MemoEdit();
			this.m_edtRequestState = new DevExpress.XtraEditors.TextEdit();
			this.m_edtComments = new DevExpress.XtraEditors.MemoEdit();
			this.m_edtRequestName = new DevExpress.XtraEditors.TextEdit();
			this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			this.m_lciComments = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_lciResponseState = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_lciServer = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_lciRecentResponseDate = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			this.m_popComments = new DevExpress.XtraEditors.PopupContainerControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnAccept = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_edtActionComment = new DevExpress.XtraRichEdit.RichEditControl();
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
			this.m_panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
			this.m_layout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_edtUserName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtParticipant.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRecentResponseDate.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtResponseState.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciResponseState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciRecentResponseDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_popComments)).BeginInit();
			this.m_popComments.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panelTop
			// 
			this.m_panelTop.Controls.Add(this.m_layout);
			this.m_panelTop.Size = new System.Drawing.Size(896, 188);
			// 
			// m_responseFiles
			// 
			this.m_responseFiles.Location = new System.Drawing.Point(4, 194);
			this.m_responseFiles.Size = new System.Drawing.Size(896, 238);
			// 
			// m_lblDivider
			// 
			this.m_lblDivider.Location = new System.Drawing.Point(4, 192);
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_popComments);
			this.m_panelContent.Controls.SetChildIndex(this.m_panelTop, 0);
			this.m_panelContent.Controls.SetChildIndex(this.m_lblDivider, 0);
			this.m_panelContent.Controls.SetChildIndex(this.m_responseFiles, 0);
			this.m_panelContent.Controls.SetChildIndex(this.m_popComments, 0);
			// 
			// m_layout
			// 
			this.m_layout.AllowCustomization = false;
			this.m_layout.Controls.Add(this.m_edtUserName);
			this.m_layout.Controls.Add(this.m_edtParticipant);
			this.m_layout.Controls.Add(this.m_edtRecentResponseDate);
			this.m_layout.Controls.Add(this.m_edtServer);
			this.m_layout.Controls.Add(this.m_edtResponseState);
			this.m_layout.Controls.Add(this.m_edtEndDate);
			this.m_layout.Controls.Add(this.m_edtRequestDescription);
			this.m_layout.Controls.Add(this.m_edtRequestState);
			this.m_layout.Controls.Add(this.m_edtComments);
			this.m_layout.Controls.Add(this.m_edtRequestName);
			this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_layout.Location = new System.Drawing.Point(0, 0);
			this.m_layout.Name = "m_layout";
			this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
			this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
			this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
			this.m_layout.OptionsView.HighlightFocusedItem = true;
			this.m_layout.Root = this.m_layoutRoot;
			this.m_layout.Size = new System.Drawing.Size(896, 188);
			this.m_layout.TabIndex = 4;
			this.m_layout.Text = "layoutControl1";
			// 
			// m_edtUserName
			// 
			this.m_edtUserName.EditValue = "ФИО пользователя";
			this.m_edtUserName.Location = new System.Drawing.Point(544, 4);
			this.m_edtUserName.Name = "m_edtUserName";
			this.m_edtUserName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtUserName.Properties.Appearance.Options.UseFont = true;
			this.m_edtUserName.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtUserName.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtUserName.Size = new System.Drawing.Size(348, 22);
			this.m_edtUserName.StyleController = this.m_layout;
			this.m_edtUserName.TabIndex = 12;
			// 
			// m_edtParticipant
			// 
			this.m_edtParticipant.EditValue = "Название участника";
			this.m_edtParticipant.Location = new System.Drawing.Point(97, 4);
			this.m_edtParticipant.Name = "m_edtParticipant";
			this.m_edtParticipant.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtParticipant.Properties.Appearance.Options.UseFont = true;
			this.m_edtParticipant.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtParticipant.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtParticipant.Size = new System.Drawing.Size(346, 22);
			this.m_edtParticipant.StyleController = this.m_layout;
			this.m_edtParticipant.TabIndex = 11;
			// 
			// m_edtRecentResponseDate
			// 
			this.m_edtRecentResponseDate.EditValue = "06.03.2009 18:30";
			this.m_edtRecentResponseDate.Location = new System.Drawing.Point(374, 112);
			this.m_edtRecentResponseDate.Name = "m_edtRecentResponseDate";
			this.m_edtRecentResponseDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.m_edtRecentResponseDate.Properties.Appearance.Options.UseFont = true;
			this.m_edtRecentResponseDate.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtRecentResponseDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtRecentResponseDate.Size = new System.Drawing.Size(122, 22);
			this.m_edtRecentResponseDate.StyleController = this.m_layout;
			this.m_edtRecentResponseDate.TabIndex = 10;
			// 
			// m_edtServer
			// 
			this.m_edtServer.EditValue = "Региональный сервер";
			this.m_edtServer.Location = new System.Drawing.Point(630, 34);
			this.m_edtServer.Name = "m_edtServer";
			this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtServer.Properties.Appearance.Options.UseFont = true;
			this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtServer.Size = new System.Drawing.Size(262, 22);
			this.m_edtServer.StyleController = this.m_layout;
			this.m_edtServer.TabIndex = 9;
			// 
			// m_edtResponseState
			// 
			this.m_edtResponseState.EditValue = "Отклонено регулятором 12.12.2008 18:30";
			this.m_edtResponseState.Location = new System.Drawing.Point(714, 142);
			this.m_edtResponseState.Name = "m_edtResponseState";
			this.m_edtResponseState.Properties.AcceptsReturn = false;
			this.m_edtResponseState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtResponseState.Properties.Appearance.Options.UseFont = true;
			this.m_edtResponseState.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtResponseState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtResponseState.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.m_edtResponseState.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.m_edtResponseState.Size = new System.Drawing.Size(178, 40);
			this.m_edtResponseState.StyleController = this.m_layout;
			this.m_edtResponseState.TabIndex = 5;
			this.m_edtResponseState.UseOptimizedRendering = true;
			this.m_edtResponseState.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_edtEndDate
			// 
			this.m_edtEndDate.EditValue = "06.03.2009, осталось 355 дн.";
			this.m_edtEndDate.Location = new System.Drawing.Point(97, 112);
			this.m_edtEndDate.Name = "m_edtEndDate";
			this.m_edtEndDate.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtEndDate.Properties.Appearance.Options.UseFont = true;
			this.m_edtEndDate.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtEndDate.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtEndDate.Size = new System.Drawing.Size(199, 22);
			this.m_edtEndDate.StyleController = this.m_layout;
			this.m_edtEndDate.TabIndex = 7;
			this.m_edtEndDate.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_edtRequestDescription
			// 
			this.m_edtRequestDescription.EditValue = resources.GetString("m_edtRequestDescription.EditValue");
			this.m_edtRequestDescription.Location = new System.Drawing.Point(97, 64);
			this.m_edtRequestDescription.Name = "m_edtRequestDescription";
			this.m_edtRequestDescription.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtRequestDescription.Properties.Appearance.Options.UseFont = true;
			this.m_edtRequestDescription.Size = new System.Drawing.Size(795, 40);
			this.m_edtRequestDescription.StyleController = this.m_layout;
			this.m_edtRequestDescription.TabIndex = 5;
			this.m_edtRequestDescription.UseOptimizedRendering = true;
			this.m_edtRequestDescription.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_edtRequestState
			// 
			this.m_edtRequestState.EditValue = "На заполнение";
			this.m_edtRequestState.Location = new System.Drawing.Point(580, 112);
			this.m_edtRequestState.Name = "m_edtRequestState";
			this.m_edtRequestState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtRequestState.Properties.Appearance.Options.UseFont = true;
			this.m_edtRequestState.Properties.Appearance.Options.UseTextOptions = true;
			this.m_edtRequestState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_edtRequestState.Size = new System.Drawing.Size(312, 22);
			this.m_edtRequestState.StyleController = this.m_layout;
			this.m_edtRequestState.TabIndex = 6;
			this.m_edtRequestState.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_edtComments
			// 
			this.m_edtComments.EditValue = resources.GetString("m_edtComments.EditValue");
			this.m_edtComments.Location = new System.Drawing.Point(97, 142);
			this.m_edtComments.Name = "m_edtComments";
			this.m_edtComments.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtComments.Properties.Appearance.Options.UseFont = true;
			this.m_edtComments.Size = new System.Drawing.Size(526, 40);
			this.m_edtComments.StyleController = this.m_layout;
			this.m_edtComments.TabIndex = 4;
			this.m_edtComments.UseOptimizedRendering = true;
			this.m_edtComments.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_edtRequestName
			// 
			this.m_edtRequestName.EditValue = "Предложения по увеличению предельных индексов - 2009";
			this.m_edtRequestName.Location = new System.Drawing.Point(97, 34);
			this.m_edtRequestName.Name = "m_edtRequestName";
			this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
			this.m_edtRequestName.Size = new System.Drawing.Size(420, 22);
			this.m_edtRequestName.StyleController = this.m_layout;
			this.m_edtRequestName.TabIndex = 7;
			this.m_edtRequestName.Enter += new System.EventHandler(this._textEdit_Enter);
			// 
			// m_layoutRoot
			// 
			this.m_layoutRoot.AllowDrawBackground = false;
			this.m_layoutRoot.AllowHide = false;
			this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
			this.m_layoutRoot.AppearanceGroup.Options.UseTextOptions = true;
			this.m_layoutRoot.AppearanceGroup.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
			this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
			this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
			this.m_layoutRoot.GroupBordersVisible = false;
			this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
			this.m_lciComments,
			this.layoutControlItem5,
			this.layoutControlItem2,
			this.layoutControlItem7,
			this.layoutControlItem4,
			this.m_lciResponseState,
			this.m_lciServer,
			this.m_lciRecentResponseDate,
			this.layoutControlItem1,
			this.layoutControlItem3});
			this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
			this.m_layoutRoot.Name = "m_layoutRoot";
			this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
			this.m_layoutRoot.Size = new System.Drawing.Size(896, 188);
			this.m_layoutRoot.Text = "m_layoutRoot";
			this.m_layoutRoot.TextVisible = false;
			// 
			// m_lciComments
			// 
			this.m_lciComments.Control = this.m_edtComments;
			this.m_lciComments.CustomizationFormText = "Название";
			this.m_lciComments.Location = new System.Drawing.Point(0, 138);
			this.m_lciComments.MaxSize = new System.Drawing.Size(0, 48);
			this.m_lciComments.MinSize = new System.Drawing.Size(100, 48);
			this.m_lciComments.Name = "m_lciComments";
			this.m_lciComments.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_lciComments.Size = new System.Drawing.Size(627, 50);
			this.m_lciComments.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.m_lciComments.Text = "Комментарии";
			this.m_lciComments.TextSize = new System.Drawing.Size(85, 20);
			this.m_lciComments.TextToControlDistance = 8;
			// 
			// layoutControlItem5
			// 
			this.layoutControlItem5.Control = this.m_edtRequestName;
			this.layoutControlItem5.CustomizationFormText = "Название";
			this.layoutControlItem5.Location = new System.Drawing.Point(0, 30);
			this.layoutControlItem5.Name = "layoutControlItem5";
			this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem5.Size = new System.Drawing.Size(521, 30);
			this.layoutControlItem5.Text = "Мониторинг";
			this.layoutControlItem5.TextSize = new System.Drawing.Size(85, 20);
			this.layoutControlItem5.TextToControlDistance = 8;
			// 
			// layoutControlItem2
			// 
			this.layoutControlItem2.Control = this.m_edtRequestDescription;
			this.layoutControlItem2.CustomizationFormText = "Описание";
			this.layoutControlItem2.Location = new System.Drawing.Point(0, 60);
			this.layoutControlItem2.MaxSize = new System.Drawing.Size(0, 48);
			this.layoutControlItem2.MinSize = new System.Drawing.Size(111, 48);
			this.layoutControlItem2.Name = "layoutControlItem2";
			this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem2.Size = new System.Drawing.Size(896, 48);
			this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem2.Text = "Описание";
			this.layoutControlItem2.TextSize = new System.Drawing.Size(85, 20);
			this.layoutControlItem2.TextToControlDistance = 8;
			// 
			// layoutControlItem7
			// 
			this.layoutControlItem7.Control = this.m_edtEndDate;
			this.layoutControlItem7.CustomizationFormText = "Срок";
			this.layoutControlItem7.Location = new System.Drawing.Point(0, 108);
			this.layoutControlItem7.MaxSize = new System.Drawing.Size(300, 30);
			this.layoutControlItem7.MinSize = new System.Drawing.Size(300, 30);
			this.layoutControlItem7.Name = "layoutControlItem7";
			this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem7.Size = new System.Drawing.Size(300, 30);
			this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem7.Text = "Срок";
			this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.layoutControlItem7.TextSize = new System.Drawing.Size(85, 20);
			this.layoutControlItem7.TextToControlDistance = 8;
			// 
			// layoutControlItem4
			// 
			this.layoutControlItem4.Control = this.m_edtRequestState;
			this.layoutControlItem4.CustomizationFormText = "Состояние";
			this.layoutControlItem4.Location = new System.Drawing.Point(500, 108);
			this.layoutControlItem4.MaxSize = new System.Drawing.Size(480, 30);
			this.layoutControlItem4.MinSize = new System.Drawing.Size(180, 30);
			this.layoutControlItem4.Name = "layoutControlItem4";
			this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem4.Size = new System.Drawing.Size(396, 30);
			this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem4.Text = "Состояние";
			this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
			this.layoutControlItem4.TextSize = new System.Drawing.Size(68, 20);
			this.layoutControlItem4.TextToControlDistance = 8;
			// 
			// m_lciResponseState
			// 
			this.m_lciResponseState.Control = this.m_edtResponseState;
			this.m_lciResponseState.CustomizationFormText = "Статус";
			this.m_lciResponseState.Location = new System.Drawing.Point(627, 138);
			this.m_lciResponseState.MaxSize = new System.Drawing.Size(0, 48);
			this.m_lciResponseState.MinSize = new System.Drawing.Size(264, 48);
			this.m_lciResponseState.Name = "m_lciResponseState";
			this.m_lciResponseState.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_lciResponseState.Size = new System.Drawing.Size(269, 50);
			this.m_lciResponseState.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.m_lciResponseState.Text = "Состояние";
			this.m_lciResponseState.TextSize = new System.Drawing.Size(75, 20);
			this.m_lciResponseState.TextToControlDistance = 8;
			// 
			// m_lciServer
			// 
			this.m_lciServer.Control = this.m_edtServer;
			this.m_lciServer.CustomizationFormText = "Регулятор";
			this.m_lciServer.Location = new System.Drawing.Point(521, 30);
			this.m_lciServer.Name = "m_lciServer";
			this.m_lciServer.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_lciServer.Size = new System.Drawing.Size(375, 30);
			this.m_lciServer.Text = "Регулятор";
			this.m_lciServer.TextSize = new System.Drawing.Size(97, 20);
			// 
			// m_lciRecentResponseDate
			// 
			this.m_lciRecentResponseDate.Control = this.m_edtRecentResponseDate;
			this.m_lciRecentResponseDate.CustomizationFormText = "Отвечено";
			this.m_lciRecentResponseDate.Location = new System.Drawing.Point(300, 108);
			this.m_lciRecentResponseDate.MaxSize = new System.Drawing.Size(200, 30);
			this.m_lciRecentResponseDate.MinSize = new System.Drawing.Size(200, 30);
			this.m_lciRecentResponseDate.Name = "m_lciRecentResponseDate";
			this.m_lciRecentResponseDate.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.m_lciRecentResponseDate.Size = new System.Drawing.Size(200, 30);
			this.m_lciRecentResponseDate.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.m_lciRecentResponseDate.Text = "Отвечено";
			this.m_lciRecentResponseDate.TextSize = new System.Drawing.Size(62, 20);
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.m_edtParticipant;
			this.layoutControlItem1.CustomizationFormText = "Участник";
			this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem1.Size = new System.Drawing.Size(447, 30);
			this.layoutControlItem1.Text = "Участник";
			this.layoutControlItem1.TextSize = new System.Drawing.Size(85, 20);
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.m_edtUserName;
			this.layoutControlItem3.CustomizationFormText = "Сотрудник";
			this.layoutControlItem3.Location = new System.Drawing.Point(447, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
			this.layoutControlItem3.Size = new System.Drawing.Size(449, 30);
			this.layoutControlItem3.Text = "Сотрудник";
			this.layoutControlItem3.TextSize = new System.Drawing.Size(85, 20);
			// 
			// m_popComments
			// 
			this.m_popComments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_popComments.Controls.Add(this.labelControl1);
			this.m_popComments.Controls.Add(this.m_btnCancel);
			this.m_popComments.Controls.Add(this.m_btnAccept);
			this.m_popComments.Controls.Add(this.m_edtActionComment);
			this.m_popComments.Location = new System.Drawing.Point(263, 225);
			this.m_popComments.Name = "m_popComments";
			this.m_popComments.Size = new System.Drawing.Size(505, 185);
			this.m_popComments.TabIndex = 15;
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 19F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.labelControl1.Appearance.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelControl1.Location = new System.Drawing.Point(3, 156);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(283, 23);
			this.labelControl1.TabIndex = 3;
			this.labelControl1.Text = "Введите ваш комментарий...";
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
			this.m_btnCancel.BackColor = System.Drawing.Color.Maroon;
			this.m_btnCancel.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Flag")));
			this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnCancel.Location = new System.Drawing.Point(419, 159);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.ShowToolTips = false;
			this.m_btnCancel.Size = new System.Drawing.Size(83, 23);
			this.m_btnCancel.TabIndex = 2;
			this.m_btnCancel.Text = "Отмена";
			this.m_btnCancel.ToolTip = null;
			this.m_btnCancel.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
			this.m_btnCancel.ToolTipTitle = null;
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_btnAccept
			// 
			this.m_btnAccept.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
			this.m_btnAccept.BackColor = System.Drawing.Color.Green;
			this.m_btnAccept.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnAccept.Flag")));
			this.m_btnAccept.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnAccept.Location = new System.Drawing.Point(330, 159);
			this.m_btnAccept.Name = "m_btnAccept";
			this.m_btnAccept.ShowToolTips = false;
			this.m_btnAccept.Size = new System.Drawing.Size(83, 23);
			this.m_btnAccept.TabIndex = 1;
			this.m_btnAccept.Text = "Ок";
			this.m_btnAccept.ToolTip = null;
			this.m_btnAccept.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
			this.m_btnAccept.ToolTipTitle = null;
			this.m_btnAccept.Click += new System.EventHandler(this.m_btnAccept_Click);
			// 
			// m_edtActionComment
			// 
			this.m_edtActionComment.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
			this.m_edtActionComment.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_edtActionComment.Location = new System.Drawing.Point(0, 0);
			this.m_edtActionComment.Name = "m_edtActionComment";
			this.m_edtActionComment.Options.Fields.UseCurrentCultureDateTimeFormat = false;
			this.m_edtActionComment.Options.MailMerge.KeepLastParagraph = false;
			this.m_edtActionComment.Size = new System.Drawing.Size(505, 153);
			this.m_edtActionComment.TabIndex = 0;
			// 
			// ChildrenResponsePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "ChildrenResponsePage";
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
			this.m_panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
			this.m_layout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_edtUserName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtParticipant.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRecentResponseDate.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtResponseState.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtEndDate.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtComments.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciComments)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciResponseState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lciRecentResponseDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_popComments)).EndInit();
			this.m_popComments.ResumeLayout(false);
			this.m_popComments.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraLayout.LayoutControl m_layout;
		private DevExpress.XtraEditors.MemoEdit m_edtResponseState;
		private DevExpress.XtraEditors.TextEdit m_edtEndDate;
		private DevExpress.XtraEditors.MemoEdit m_edtRequestDescription;
		private DevExpress.XtraEditors.TextEdit m_edtRequestName;
		private DevExpress.XtraEditors.TextEdit m_edtRequestState;
		private DevExpress.XtraEditors.MemoEdit m_edtComments;
		private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
		private DevExpress.XtraLayout.LayoutControlItem m_lciComments;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		private DevExpress.XtraLayout.LayoutControlItem m_lciResponseState;
		private DevExpress.XtraEditors.TextEdit m_edtServer;
		private DevExpress.XtraLayout.LayoutControlItem m_lciServer;
		private DevExpress.XtraEditors.TextEdit m_edtRecentResponseDate;
		private DevExpress.XtraLayout.LayoutControlItem m_lciRecentResponseDate;
		private DevExpress.XtraEditors.TextEdit m_edtUserName;
		private DevExpress.XtraEditors.TextEdit m_edtParticipant;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
		private DevExpress.XtraEditors.PopupContainerControl m_popComments;
		private DevExpress.XtraRichEdit.RichEditControl m_edtActionComment;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnCancel;
		private DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton m_btnAccept;
		private DevExpress.XtraEditors.LabelControl labelControl1;
	}
}
