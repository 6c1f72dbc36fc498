/*
 * Shows a request's template repository as a page: the header editors are filled from the request
 * and the chosen template, then locked so they cannot be edited. The bottom-right button sends
 * files, and it is enabled only when a template is set, the request is not cancelled and the
 * limited edition is off. Sending first checks that every local file exists and has a state. It
 * then saves, uploads only when at least one file is signed, saves again and refreshes the
 * response side.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAMEVAN.Reporting.Client.API.DataSource;
using RemoteServer = DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Client.WinForms;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	internal class LocalFilesListPage : BaseLocalFilesListPage
	{
		/// <summary>
		/// Shared by every instance of the page, so each one reports the same navigation entry
		/// through ThisNavItem.
		/// </summary>
		internal static readonly NavigationItem NavItem = new NavigationItem("LocalFilesListPage", "Репозиторий шаблона",
																	 "Добавьте, пожалуйста, свою версию выбранного шаблона или сохраните необходимый вам файл",
																	 Resources.files_up_64);

		internal override NavigationItem ThisNavItem { get { return NavItem; } }
		/// <summary>
		/// True marks this page as serving a request, unlike the unsolicited-response page.
		/// </summary>
		internal override Boolean IsRequest { get { return true; } }

		#region UI Services

		/// <summary>
		/// Request and tpl are both dereferenced here, so neither may be null when the base page
		/// calls this.
		/// </summary>
		protected override void ShowFilesList( Template tpl )
		{
			m_edtRequestName.Text = Request.Name;
			m_edtRequestDescription.Text = Request.Description;
			m_cbxTemplType.Text = tpl.Code;
			// The main server is shown by a fixed label; any other server is shown by the
			// request's own server name.
			m_edtServer.Text = MainForm.GetServer(Request).IsMainServer
								   ? "ФАС"
								   : Request.ServerName;
			// Runs after the fields are set, so the designer's sample texts are replaced before
			// the state and buttons are refreshed.
			UpdateStates();
			UpdateBottomButtons();
		}

		protected override void UpdateStates()
		{
			// The lower-cased word is passed to the request to build its state text.
			m_edtRequestState.Text = Request.GetStateName(("Регулятором").ToLower());
		}

		#endregion

		#region Data States' Management

		protected override void AdjustDataStates()
		{
			Request.AdjustState(false);
		}

		#endregion

		#region Bottom Buttons Management

		/// <summary>
		/// The enabled flag starts from whether a template is set. With no request, the image and
		/// text are left as they were and only the flag is applied. Example: a template is set and
		/// the status is "CNCL", so true &amp;&amp; false gives a disabled button.
		/// </summary>
		protected override void UpdateBottomRightButton()
		{
			Boolean bEnabled = Template != null;
			if (Request != null)
			{
				m_btnRight.Image = Resources.symbol_upload_20_75;
				m_btnRight.BackColor = RightBottomButtonBackColor;
				m_btnRight.Text = "Отправить...";
				// A cancelled request ("CNCL") or the limited edition keeps the send button
				// disabled even when a template is selected.
				bEnabled &= Request.RequestStatus != "CNCL" &&  
					!AppSettings.Global.Common.LimitedEdition;
			}
			m_btnRight.Enabled = bEnabled; 
            
		}
		
		/// <summary>
		/// Template is used without a null check, so this relies on the button being enabled only
		/// when a template is set.
		/// </summary>
		protected override void OnRightButtonClick()
		{
			// An empty repository is refused before any per-file check, so the loop below never
			// runs on zero files.
			if (Template.LocalFiles.Count == 0)
			{
				MsgBox.ShowErrorBox(ParentForm, "Нельзя сохранить состояние репозитория, когда не загружены файлы.");
				return;
			}
			// Example: file states "DRAFT" and "SIGN" give false | true = true, so the upload
			// runs. States "DRAFT" and "DRAFT" give false, and the info box is shown after the
			// save.
			Boolean bUploadNeeded = false;
			foreach (LocalFileXLS file in Template.LocalFiles)
			{
				// Any missing entry or a file with an empty state stops the whole send; nothing is
				// saved in that case.
				if (file == null || file.State == string.Empty)
				{
					MsgBox.ShowErrorBox(ParentForm, "Нельзя сохранить состояние репозитория, так как не все файлы загружены.");
					return;
				}
				// Only files in state "SIGN" call for an upload; the page still saves first even
				// when none do, then reports that nothing was sent.
				bUploadNeeded |= file.State == "SIGN";
			}
			// Data is saved before the upload so the upload form works from the stored state; if
			// saving fails, nothing is sent.
			if (!_SaveData()) return;

			if (bUploadNeeded)
			{
				try
				{
					UploadLocalFileForm.Execute(ParentForm, Request.Guid, Template.Guid); //Выполняем отправку файла на сервер.
					// The second save stores the states the upload changed; it runs only if the
					// upload did not throw.
					_SaveData(); //Сохраняем статусы для обработанных файлов.
					// Only the response side is refreshed after the upload, not the whole request.
					ProcessDataUpdates(RemoteServer.UpdateType.ResponseOnly);//Обновляем состояние страницы.
				}
				catch (Exception ex)
				{
					// The failure is logged and also shown to the user. The page is not refreshed
					// in this case.
					ApplicationLogger.Error(ex.FormatError("Application"));
					MsgBox.ShowErrorBox(ParentForm, "Ошибка при сохранении состояния репозитория.", ex);
				}				
			}
			else
			{
				MsgBox.ShowInfoBox(ParentForm, "Отправка не произведена. Отсутствуют подписанные файлы, требующие отправки.");
			}
		}

		/// <summary>
		/// Wired to the Enter event of all four header editors in InitializeComponent, and
		/// forwarded to the base page's handler.
		/// </summary>
		private void _textEdit_Enter(object sender, EventArgs e)
		{
			OnTextEditEnter(sender);
		}

		#endregion

		#region Object Cycle

		protected override void OnLoad( EventArgs e )
		{
			// The base load runs first, so its setup is done before the header fields are locked
			// below.
			base.OnLoad( e );

			// The designer also runs OnLoad, so locking the fields is skipped there.
			if ( DesignMode )
				return;
			
			//Заблокировать возможность внесения любых изменений в поля.
			EditorHelpers.EnableEditControl( false, m_edtRequestName, m_edtRequestDescription, m_edtRequestState, m_edtServer, m_cbxTemplType);
		}

		/// <summary>
		/// InitializeComponent builds the header layout and places it inside the inherited top
		/// panel.
		/// </summary>
		public LocalFilesListPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then always hands off to
		/// the base page.
		/// </summary>
		protected override void Dispose( Boolean disposing )
		{
			if (disposing && (components != null)) {
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalFilesListPage));
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtServer = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRequestDescription = new DevExpress.XtraEditors.MemoEdit();
            this.m_edtRequestState = new DevExpress.XtraEditors.TextEdit();
            this.m_edtRequestName = new DevExpress.XtraEditors.TextEdit();
            this.m_cbxTemplType = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.XlsFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
            this.m_panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbxTemplType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelTop
            // 
            this.m_panelTop.Controls.Add(this.m_layout);
            this.m_panelTop.Size = new System.Drawing.Size(896, 108);
            // 
            // m_localFiles
            // 
            this.m_localFiles.Location = new System.Drawing.Point(4, 122);
            this.m_localFiles.Size = new System.Drawing.Size(896, 310);
            // 
            // m_lblDivider
            // 
            this.m_lblDivider.Location = new System.Drawing.Point(4, 112);
            this.m_lblDivider.Size = new System.Drawing.Size(896, 10);
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtServer);
            this.m_layout.Controls.Add(this.m_edtRequestDescription);
            this.m_layout.Controls.Add(this.m_edtRequestState);
            this.m_layout.Controls.Add(this.m_edtRequestName);
            this.m_layout.Controls.Add(this.m_cbxTemplType);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_layout.Location = new System.Drawing.Point(0, 0);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInGroupsRecursive;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(896, 108);
            this.m_layout.TabIndex = 4;
            this.m_layout.Text = "layoutControl1";
            // 
            // m_edtServer
            // 
            this.m_edtServer.EditValue = "Региональный сервер";
            this.m_edtServer.Location = new System.Drawing.Point(599, 4);
            this.m_edtServer.Name = "m_edtServer";
            this.m_edtServer.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtServer.Properties.Appearance.Options.UseFont = true;
            this.m_edtServer.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtServer.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtServer.Size = new System.Drawing.Size(293, 22);
            this.m_edtServer.StyleController = this.m_layout;
            this.m_edtServer.TabIndex = 9;
            // 
            // m_edtRequestDescription
            // 
            this.m_edtRequestDescription.EditValue = resources.GetString("m_edtRequestDescription.EditValue");
            this.m_edtRequestDescription.Location = new System.Drawing.Point(97, 34);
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
            this.m_edtRequestState.Location = new System.Drawing.Point(528, 82);
            this.m_edtRequestState.Name = "m_edtRequestState";
            this.m_edtRequestState.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestState.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestState.Properties.Appearance.Options.UseTextOptions = true;
            this.m_edtRequestState.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_edtRequestState.Size = new System.Drawing.Size(364, 22);
            this.m_edtRequestState.StyleController = this.m_layout;
            this.m_edtRequestState.TabIndex = 6;
            this.m_edtRequestState.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_edtRequestName
            // 
            this.m_edtRequestName.EditValue = "Предложения по увеличению предельных индексов - 2009";
            this.m_edtRequestName.Location = new System.Drawing.Point(97, 4);
            this.m_edtRequestName.Name = "m_edtRequestName";
            this.m_edtRequestName.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtRequestName.Properties.Appearance.Options.UseFont = true;
            this.m_edtRequestName.Size = new System.Drawing.Size(416, 22);
            this.m_edtRequestName.StyleController = this.m_layout;
            this.m_edtRequestName.TabIndex = 7;
            this.m_edtRequestName.Enter += new System.EventHandler(this._textEdit_Enter);
            // 
            // m_cbxTemplType
            // 
            this.m_cbxTemplType.EditValue = "EE.2REK.ODNOSTAV.Q4.2010.4.78";
            this.m_cbxTemplType.Location = new System.Drawing.Point(97, 82);
            this.m_cbxTemplType.Name = "m_cbxTemplType";
            this.m_cbxTemplType.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_cbxTemplType.Properties.Appearance.Options.UseFont = true;
            this.m_cbxTemplType.Properties.Appearance.Options.UseTextOptions = true;
            this.m_cbxTemplType.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_cbxTemplType.Size = new System.Drawing.Size(315, 22);
            this.m_cbxTemplType.StyleController = this.m_layout;
            this.m_cbxTemplType.TabIndex = 7;
            this.m_cbxTemplType.Enter += new System.EventHandler(this._textEdit_Enter);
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
            this.layoutControlItem5,
            this.layoutControlItem2,
            this.layoutControlItem7,
            this.layoutControlItem4,
            this.layoutControlItem1});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "m_layoutRoot";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(896, 108);
            this.m_layoutRoot.Text = "m_layoutRoot";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.m_edtRequestName;
            this.layoutControlItem5.CustomizationFormText = "Название:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem5.Size = new System.Drawing.Size(517, 30);
            this.layoutControlItem5.Text = "Мониторинг";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem5.TextToControlDistance = 8;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.m_edtRequestDescription;
            this.layoutControlItem2.CustomizationFormText = "Описание:";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 30);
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
            this.layoutControlItem7.Control = this.m_cbxTemplType;
            this.layoutControlItem7.CustomizationFormText = "Срок:";
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 78);
            this.layoutControlItem7.MinSize = new System.Drawing.Size(50, 25);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem7.Size = new System.Drawing.Size(416, 30);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.Text = "Шаблон";
            this.layoutControlItem7.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(85, 20);
            this.layoutControlItem7.TextToControlDistance = 8;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.m_edtRequestState;
            this.layoutControlItem4.CustomizationFormText = "Состояние:";
            this.layoutControlItem4.Location = new System.Drawing.Point(416, 78);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(480, 30);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(180, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem4.Size = new System.Drawing.Size(480, 30);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "Состояние";
            this.layoutControlItem4.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(100, 20);
            this.layoutControlItem4.TextToControlDistance = 8;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtServer;
            this.layoutControlItem1.CustomizationFormText = "Регулятор:";
            this.layoutControlItem1.Location = new System.Drawing.Point(517, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(379, 30);
            this.layoutControlItem1.Text = "Регулятор";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(70, 20);
            // 
            // LocalFilesListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "LocalFilesListPage";
            ((System.ComponentModel.ISupportInitialize)(this.XlsFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
            this.m_panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtRequestName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbxTemplType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Hosts the five header editors, arranged by m_layoutRoot into three rows.
		/// </summary>
		private DevExpress.XtraLayout.LayoutControl m_layout;
		private DevExpress.XtraEditors.MemoEdit m_edtRequestDescription;
		private DevExpress.XtraEditors.TextEdit m_edtRequestName;
		private DevExpress.XtraEditors.TextEdit m_edtRequestState;
		private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
		/// <summary>
		/// Its designer text is only a placeholder until ShowFilesList sets the server caption.
		/// </summary>
		private DevExpress.XtraEditors.TextEdit m_edtServer;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		/// <summary>
		/// Shows the template code that ShowFilesList sets, and is locked in OnLoad like the other
		/// editors.
		/// </summary>
		private DevExpress.XtraEditors.TextEdit m_cbxTemplType;
		#endregion

		#endregion
	}
}
