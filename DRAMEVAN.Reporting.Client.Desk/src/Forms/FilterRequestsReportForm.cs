/*
 * Shows a small dialog where the user picks a From/To period and exports one server's requests for
 * that period to an Excel file. The constructor stores the server and sets the end date to the
 * server's clock. The OK button stays disabled until both dates are set and From is not later than
 * To; this is rechecked whenever either date editor raises DateTimeChanged. On OK the requests for
 * the period and this single server id are fetched. An empty result shows a message and leaves the
 * form open; otherwise a save dialog picks the file, the report is written, the user may open it,
 * and the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;

using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
	internal class FilterRequestsReportForm : DevExpress.XtraEditors.XtraForm
	{
		#region Поля

		private RemoteServerBase _server;
		private IContainer components;
		protected DevExpress.XtraEditors.LabelControl m_lblShowRequests;
		protected DevExpress.XtraEditors.LabelControl m_lblPeriodFrom;
		protected DevExpress.XtraEditors.LabelControl m_lblPeriodTo;
		protected XtraGlassButton m_btnOK;
		protected XtraGlassButton m_btnCancel;
		private DevExpress.XtraEditors.DateEdit m_deditTo;
		private DevExpress.XtraEditors.DateEdit m_deditFrom;

		#endregion

		#region Конструктор

		public FilterRequestsReportForm(RemoteServerBase server)
		{
			_server = server;

			// Must run before the next line, which needs the editors created here; From is still
			// empty then, so OK stays disabled until a start date is chosen.
			InitializeComponent();

			// Конец периода - текущее время сервера
			m_deditTo.DateTime = server.SysTime;
		}

		#endregion

		#region События

		private void ExportToExcel()
		{
			try
			{
				var requests = new List<Request>();

				// Запрос курсора выбранных запросов для экспорта
				requests = PageHelper.GetRequestsForPeriod(MainForm.Global.DataAccess.CreateUnitOfWork(), 
					false,
					m_deditFrom.DateTime,
					m_deditTo.DateTime,
					new[] { _server.ServerId });

				// Проверка наличия заявок
				if (requests.Count == 0)
				{
					MsgBox.ShowInfoBox(this.ParentForm, "В выбранный период активных запросов не найдено");
					return;
				}

				// Выбираем файл хранения
				using (var saveFileDialog1 = new SaveFileDialog())
				{
					saveFileDialog1.Filter = "Книга Microsoft Office Excel (*.xls)|*.xls|Все файлы (*.*)|*.*";
					saveFileDialog1.FilterIndex = 1;
					saveFileDialog1.RestoreDirectory = true;
					saveFileDialog1.CheckPathExists = true;
					// With this off, choosing an existing file asks for no confirmation before the
					// export writes to it.
					saveFileDialog1.OverwritePrompt = false;

					// Пользователь выбрал файл
					if (saveFileDialog1.ShowDialog() == DialogResult.OK)
					{
						Cursor.Current = Cursors.WaitCursor;

						OfficeHelpers.ExportRequestsReport(saveFileDialog1.FileName, 
							new MainMenuRequestCommandData(_server, requests), m_deditFrom.DateTime, m_deditTo.DateTime);

						// Экспорт завершен
						if (MsgBox.ShowYesNoConfirmBox(this.ParentForm, "Данные успешно экспортированы в файл \"" +
							saveFileDialog1.FileName + "\" \nОткрыть файл?"))
						{
							System.Diagnostics.Process.Start(saveFileDialog1.FileName);
						}

						// Reached only after the save dialog returned OK; cancelling the save
						// dialog leaves this form open so the period can be changed.
						this.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in the query, the dialog or the export is logged, the form is closed
				// and an error box is shown to the parent.
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				this.Close();
				MsgBox.ShowErrorBox(this.ParentForm, @"Ошибка при экспорте данных.", ex);
			}
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			// Set before closing so a caller of ShowDialog sees Cancel.
			DialogResult = DialogResult.Cancel;

			this.Close();
		}
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			ExportToExcel();
		}

		private void m_DateTimesChanged(object sender, EventArgs e)
		{
			// The null checks come first so the casts never see an empty editor. Equal dates keep
			// OK enabled because the test is <=; for example From 10:00 and To 09:00 on the same
			// day disables it.
			m_btnOK.Enabled = m_deditFrom.EditValue != null && m_deditTo.EditValue != null && 
				(DateTime)m_deditFrom.EditValue <= (DateTime)m_deditTo.EditValue;
		}
		#endregion

		#region Компоненты формы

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterRequestsReportForm));
			this.m_lblShowRequests = new DevExpress.XtraEditors.LabelControl();
			this.m_lblPeriodFrom = new DevExpress.XtraEditors.LabelControl();
			this.m_lblPeriodTo = new DevExpress.XtraEditors.LabelControl();
			this.m_deditTo = new DevExpress.XtraEditors.DateEdit();
			this.m_deditFrom = new DevExpress.XtraEditors.DateEdit();
			this.m_btnOK = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			this.m_btnCancel = new DRAMEVAN.Reporting.Client.Desk.Controls.Misc.XtraGlassButton();
			((System.ComponentModel.ISupportInitialize)(this.m_deditTo.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditTo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditFrom.Properties.VistaTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditFrom.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblShowRequests
			// 
			this.m_lblShowRequests.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblShowRequests.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_lblShowRequests.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.m_lblShowRequests.Location = new System.Drawing.Point(5, 5);
			this.m_lblShowRequests.Name = "m_lblShowRequests";
			this.m_lblShowRequests.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.m_lblShowRequests.Size = new System.Drawing.Size(133, 22);
			this.m_lblShowRequests.TabIndex = 20;
			this.m_lblShowRequests.Text = "Отобразить запросы";
			// 
			// m_lblPeriodFrom
			// 
			this.m_lblPeriodFrom.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblPeriodFrom.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_lblPeriodFrom.Location = new System.Drawing.Point(12, 33);
			this.m_lblPeriodFrom.Name = "m_lblPeriodFrom";
			this.m_lblPeriodFrom.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.m_lblPeriodFrom.Size = new System.Drawing.Size(12, 16);
			this.m_lblPeriodFrom.TabIndex = 23;
			this.m_lblPeriodFrom.Text = "C";
			// 
			// m_lblPeriodTo
			// 
			this.m_lblPeriodTo.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_lblPeriodTo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_lblPeriodTo.Location = new System.Drawing.Point(166, 32);
			this.m_lblPeriodTo.Name = "m_lblPeriodTo";
			this.m_lblPeriodTo.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.m_lblPeriodTo.Size = new System.Drawing.Size(19, 16);
			this.m_lblPeriodTo.TabIndex = 24;
			this.m_lblPeriodTo.Text = "По";
			// 
			// m_deditTo
			// 
			this.m_deditTo.EditValue = null;
			this.m_deditTo.Location = new System.Drawing.Point(189, 28);
			this.m_deditTo.Name = "m_deditTo";
			this.m_deditTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.m_deditTo.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
			this.m_deditTo.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this.m_deditTo.Size = new System.Drawing.Size(124, 20);
			this.m_deditTo.TabIndex = 29;
			this.m_deditTo.DateTimeChanged += new System.EventHandler(this.m_DateTimesChanged);
			// 
			// m_deditFrom
			// 
			this.m_deditFrom.EditValue = null;
			this.m_deditFrom.Location = new System.Drawing.Point(28, 28);
			this.m_deditFrom.Name = "m_deditFrom";
			this.m_deditFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.m_deditFrom.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
			this.m_deditFrom.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this.m_deditFrom.Size = new System.Drawing.Size(124, 20);
			this.m_deditFrom.TabIndex = 30;
			this.m_deditFrom.DateTimeChanged += new System.EventHandler(this.m_DateTimesChanged);
			// 
			// m_btnOK
			// 
			this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnOK.BackColor = System.Drawing.Color.DarkGreen;
			this.m_btnOK.Enabled = false;
			this.m_btnOK.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnOK.Flag")));
			this.m_btnOK.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnOK.Image = ((System.Drawing.Image)(resources.GetObject("m_btnOK.Image")));
			this.m_btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnOK.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnOK.Location = new System.Drawing.Point(63, 74);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnOK.Size = new System.Drawing.Size(124, 26);
			this.m_btnOK.TabIndex = 26;
			this.m_btnOK.Text = "  Выгрузить";
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.BackColor = System.Drawing.Color.DarkRed;
			this.m_btnCancel.Flag = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Flag")));
			this.m_btnCancel.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.m_btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Image")));
			this.m_btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnCancel.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
			this.m_btnCancel.Location = new System.Drawing.Point(191, 74);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.m_btnCancel.Size = new System.Drawing.Size(124, 26);
			this.m_btnCancel.TabIndex = 27;
			this.m_btnCancel.Text = "Отмена";
			this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// FilterRequestsReportForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(325, 108);
			this.Controls.Add(this.m_deditFrom);
			this.Controls.Add(this.m_deditTo);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_lblPeriodTo);
			this.Controls.Add(this.m_lblPeriodFrom);
			this.Controls.Add(this.m_lblShowRequests);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterRequestsReportForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Выбор рассматриваемого периода";
			((System.ComponentModel.ISupportInitialize)(this.m_deditTo.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditTo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditFrom.Properties.VistaTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_deditFrom.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
