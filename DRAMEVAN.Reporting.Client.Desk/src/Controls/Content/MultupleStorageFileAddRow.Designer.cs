using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content {
	public class MultupleStorageFileAddRow: BaseFileRow {
		internal class NewFilesAddedEventArgs: EventArgs {
			internal readonly List<string> FileNames;

			internal readonly RemoteServerBase Server;

			internal NewFilesAddedEventArgs(List<string> fileNames, RemoteServerBase server) {
				this.FileNames = fileNames;
				this.Server = server;
			}
		}

		internal delegate void NewFilesAddedEventHandler(object sender, NewFilesAddedEventArgs e);

		private IContainer components = null;

		private XtraGlassButton m_btnLoadFiles;

		private ComboBoxEdit m_editServerListCombo;

		private ToolTipController m_toolTipController;

		public BorderStyles BorderStyle {
			get {
				return m_lblBackground.BorderStyle;
			}
			set {
				m_lblBackground.BorderStyle = value;
			}
		}

		internal event NewFilesAddedEventHandler NewFilesAdded;

		public MultupleStorageFileAddRow() {
			this.InitializeComponent();
		}

		internal void Init() {
			this.InitServerList();
		}

		private void InitServerList() {
			foreach (RemoteServerBase server in MainForm.Global.ServerManager.ServersList.FindAll((RemoteServerBase serv) => {
				return serv.IsActive && serv.IsConnected;
			})) {
				m_editServerListCombo.Properties.Items.Add(server);
			}
			m_editServerListCombo.SelectedIndex = 0;
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			if (!base.DesignMode) {
				m_btnLoadFiles.BackColor = Color.Green;
				m_edtFile.Focus();
			}
		}

		protected override void OnLeave(EventArgs e) {
			base.OnLeave(e);
			base.Invalidate();
		}

		protected override void UpdateButtonsState() {
		}

		private void m_btnLoadFiles_Click(object sender, EventArgs e) {
			try {
				using (OpenFileDialog fd = new OpenFileDialog()) {
					fd.Filter = "Все файлы (*.*)|*.*";
					fd.FilterIndex = 1;
					fd.Multiselect = true;
					fd.RestoreDirectory = true;
					fd.CheckFileExists = true;
					fd.CheckPathExists = true;
					if (fd.ShowDialog(base.ParentForm) == DialogResult.OK) {
						Cursor.Current = Cursors.WaitCursor;
						this._OnNewFilesAdded(new List<string>(fd.FileNames));
						Cursor.Current = Cursors.Default;
						this._OnFileStateChanged();
					}
				}
			} catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(base.ParentForm, "Ошибка при загрузке файлов.", ex);
			}
			this.UpdateButtonsState();
		}

		private void _OnNewFilesAdded(List<string> fileNames) {
			if (this.NewFilesAdded != null) {
				this.NewFilesAdded(this, new NewFilesAddedEventArgs(fileNames, m_editServerListCombo.SelectedItem as RemoteServerBase));
			}
		}

		protected SuperToolTip _CreateSuperTip(string title, string text) {
			SuperToolTip superTip = new SuperToolTip();
			SuperToolTipSetupArgs args = new SuperToolTipSetupArgs();
			args.Title.Text = title;
			args.Contents.Image = Resources.file_add_copy_32;
			args.Contents.Text = text;
			superTip.Setup(args);
			return superTip;
		}

		private void m_lblBackground_Click(object sender, EventArgs e) {
			base.OnClick(e);
		}

		private void m_edtFile_Click(object sender, EventArgs e) {
			base.OnClick(e);
		}

		private void m_lblState_Click(object sender, EventArgs e) {
			base.OnClick(e);
		}

		private void m_toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) {
			RemoteServerBase server = m_editServerListCombo.SelectedItem as RemoteServerBase;
			if (server != null) {
				double mbQuota = (double)server.StorageFileQuota / 1048576.0;
				string text = string.Format("Вы можете добавить любое количество файлов, размером не более {0:0.00} мегабайт каждый", mbQuota);
				e.Info = new ToolTipControlInfo(e.SelectedControl, text, "Добавление файлов");
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DRAMEVAN.Reporting.Client.Desk.Controls.Content.MultupleStorageFileAddRow));
			m_btnLoadFiles = new XtraGlassButton();
			m_toolTipController = new ToolTipController(components);
			m_editServerListCombo = new ComboBoxEdit();
			((ISupportInitialize)m_edtFile.Properties).BeginInit();
			((ISupportInitialize)m_editServerListCombo.Properties).BeginInit();
			SuspendLayout();
			m_lblBackground.Margin = new Padding(3, 4, 3, 4);
			m_lblBackground.Size = new Size(752, 53);
			m_lblBackground.ToolTipController = m_toolTipController;
			m_lblBackground.Click += m_lblBackground_Click;
			m_edtFile.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
			m_edtFile.Cursor = Cursors.Default;
			m_edtFile.Margin = new Padding(3, 4, 3, 4);
			m_edtFile.Properties.Appearance.Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 204);
			m_edtFile.Properties.Appearance.Options.UseFont = true;
			m_edtFile.Properties.Appearance.Options.UseTextOptions = true;
			m_edtFile.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
			m_edtFile.Properties.Caption = "Выберите сервер:";
			m_edtFile.Size = new Size(120, 32);
			m_edtFile.ToolTipController = m_toolTipController;
			m_edtFile.Click += m_edtFile_Click;
			m_lblState.Appearance.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
			m_lblState.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
			m_lblState.Appearance.TextOptions.VAlignment = VertAlignment.Center;
			m_lblState.Cursor = Cursors.Hand;
			m_lblState.Location = new Point(376, 9);
			m_lblState.Margin = new Padding(3, 4, 3, 4);
			m_lblState.Padding = new Padding(0, 0, 5, 0);
			m_lblState.Size = new Size(139, 32);
			m_lblState.Text = "";
			m_lblState.Visible = false;
			m_lblState.Click += m_lblState_Click;
			m_btnLoadFiles.AllowHtmlTextInToolTip = DefaultBoolean.True;
			m_btnLoadFiles.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			m_btnLoadFiles.Cursor = Cursors.Hand;
			m_btnLoadFiles.Flag = (Image)resources.GetObject("m_btnLoadFiles.Flag");
			m_btnLoadFiles.Font = new Font("Tahoma", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 204);
			m_btnLoadFiles.Image = (Image)resources.GetObject("m_btnLoadFiles.Image");
			m_btnLoadFiles.ImageAlign = ContentAlignment.MiddleLeft;
			m_btnLoadFiles.ImageAlignToText = ImageAlignToText.None;
			m_btnLoadFiles.Location = new Point(554, 5);
			m_btnLoadFiles.Margin = new Padding(3, 4, 3, 4);
			m_btnLoadFiles.Name = "m_btnLoadFiles";
			m_btnLoadFiles.Padding = new Padding(0, 0, 0, 1);
			m_btnLoadFiles.ShowToolTips = false;
			m_btnLoadFiles.Size = new Size(193, 26);
			m_btnLoadFiles.TabIndex = 20;
			m_btnLoadFiles.TabStop = false;
			m_btnLoadFiles.Text = "    Загрузить файлы...";
			m_btnLoadFiles.ToolTip = null;
			m_btnLoadFiles.ToolTipController = m_toolTipController;
			m_btnLoadFiles.ToolTipIconType = ToolTipIconType.None;
			m_btnLoadFiles.ToolTipTitle = null;
			m_btnLoadFiles.Click += m_btnLoadFiles_Click;
			m_toolTipController.GetActiveObjectInfo += m_toolTipController_GetActiveObjectInfo;
			m_editServerListCombo.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			m_editServerListCombo.EditValue = "Платформа обучения";
			m_editServerListCombo.Location = new Point(128, 5);
			m_editServerListCombo.Margin = new Padding(3, 4, 3, 4);
			m_editServerListCombo.Name = "m_editServerListCombo";
			m_editServerListCombo.Properties.Appearance.Font = new Font("Tahoma", 11f);
			m_editServerListCombo.Properties.Appearance.Options.UseFont = true;
			m_editServerListCombo.Properties.AppearanceDropDown.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
			m_editServerListCombo.Properties.AppearanceDropDown.Options.UseFont = true;
			m_editServerListCombo.Properties.AutoHeight = false;
			m_editServerListCombo.Properties.Buttons.AddRange(new EditorButton[1] {
				new EditorButton(ButtonPredefines.Combo)
			});
			m_editServerListCombo.Properties.Sorted = true;
			m_editServerListCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			m_editServerListCombo.Size = new Size(387, 26);
			m_editServerListCombo.TabIndex = 21;
			m_editServerListCombo.ToolTipController = m_toolTipController;
			base.AutoScaleMode = AutoScaleMode.Inherit;
			base.Controls.Add(m_editServerListCombo);
			base.Controls.Add(m_btnLoadFiles);
			base.Margin = new Padding(3, 4, 3, 4);
			base.Name = "MultupleStorageFileAddRow";
			base.Size = new Size(752, 53);
			base.Controls.SetChildIndex(m_lblState, 0);
			base.Controls.SetChildIndex(m_lblBackground, 0);
			base.Controls.SetChildIndex(m_edtFile, 0);
			base.Controls.SetChildIndex(m_btnLoadFiles, 0);
			base.Controls.SetChildIndex(m_editServerListCombo, 0);
			((ISupportInitialize)m_edtFile.Properties).EndInit();
			((ISupportInitialize)m_editServerListCombo.Properties).EndInit();
			ResumeLayout(false);
		}
	}
}
