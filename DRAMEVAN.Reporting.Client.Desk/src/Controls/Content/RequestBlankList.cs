/*
 * Shows request objects in a layout grid. It gives the base list the caption, the field names and
 * a filter pattern over eight fields. Each row's image comes from the remote server that owns the
 * request. The state column is coloured by the request's stored state code. Init passes the
 * requests to the generic InitList, and the base class then calls back into these overrides for
 * each row.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Layout.Events;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content {
	internal class RequestBlankList: BaseObjectList {
		/// <summary>
		/// {0} is repeated in eight like-clauses, so one search text is matched against name,
		/// description, regulation type, server, state, year, end date and template code at once.
		/// </summary>
		private static readonly string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayDescription like '%{0}%' or DisplayRegulationType like '%{0}%' or DisplayServerName like '%{0}%' or StateHtmlName like '%{0}%' or DisplayYear like '%{0}%' or EndDateDescription like '%{0}%' or TemplateCode like '%{0}%')";

		private IContainer components;

		protected override string ListCaption {
			get {
				return "Запросы";
			}
		}

		protected override Image SuperTipImage {
			get {
				return Resources.invoice_up_64;
			}
		}

		protected override string FilterStringFormat {
			get {
				return _filterStringFormat;
			}
		}

		protected override string DisplayNameFieldName {
			get {
				return "DisplayName";
			}
		}

		protected override string DisplayStateFieldName {
			get {
				return "DisplayState";
			}
		}

		protected override string DisplayDescriptionFieldName {
			get {
				return "DisplayDescription";
			}
		}

		protected override string DisplayRegulationTypeFieldName {
			get {
				return "DisplayRegulationType";
			}
		}

		protected override string DisplayServerName {
			get {
				return "DisplayServerName";
			}
		}

		protected override string DisplayEndDate {
			get {
				return "EndDateDescription";
			}
		}

		protected override bool IsDisplayStateFieldVisible {
			get {
				return false;
			}
		}

		public RequestBlankList() {
			this.InitializeComponent();
		}

		internal void Init(List<Request> requestSetBlanks) {
			this.InitList<Request>(requestSetBlanks);
		}

		/// <summary>
		/// Casts twice. Returns null for anything that is not a Request.
		/// </summary>
		protected override string GetObjectGuid(XPCustomObject obj) {
			return ((obj as Request) != null) ? (obj as Request).Guid : null;
		}

		/// <summary>
		/// Looks up the request's server through MainForm.GetServer and returns that server's
		/// image. Returns null when Utils.IsNull reports the request or when the server has no
		/// image.
		/// </summary>
		protected override Image GetObjectImage(XPCustomObject obj) {
			Request req = obj as Request;
			if (!Utils.IsNull(req)) {
				RemoteServerBase rs = MainForm.GetServer(req);
				if (rs == null) {
					// If a request has no matching server, this throws from the image callback
					// rather than drawing the row without an image.
					throw new Exception("Не найден сервер для запроса " + (req != null ? req.Name : null));
				}
				Image img = rs.ServerImage;
				if (img != null) {
					return img;
				}
			}
			return null;
		}

		/// <summary>
		/// The super tip is titled with the request name. Its body is a blank line, then the
		/// regulation type, then the description. Object carries the guid.
		/// </summary>
		protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj) {
			Request req = obj as Request;
			if (req != null) {
				return new ToolTipControlInfo {
					Object = ((req != null) ? req.Guid : null),
					ToolTipType = ToolTipType.SuperTip,
					SuperTip = CreateSuperTip(req.Name, "\r\n" + req.DisplayRegulationType + "\r\n" + req.Description)
				};
			}
			return null;
		}

		internal override void m_gv_CustomFieldValueStyle(object sender, LayoutViewFieldValueStyleEventArgs e) {
			base.m_gv_CustomFieldValueStyle(sender, e);
			try {
				if (e.Column.FieldName == DisplayStateFieldName) {
					Request req = m_gv.GetRow(e.RowHandle) as Request;
					if (req != null) {
						// Maps each stored state code to a text colour. Any code not listed,
						// including null, falls to black; for example, "APPR" is shown green.
						switch (req.StatePersistent) {
						case "RJCT":
							e.Appearance.ForeColor = Color.Red;
							break;
						case "FFIL":
							e.Appearance.ForeColor = Color.Blue;
							break;
						case "APPR":
							e.Appearance.ForeColor = Color.Green;
							break;
						case "SENT":
							e.Appearance.ForeColor = Color.Orange;
							break;
						case "ERRS":
							e.Appearance.ForeColor = Color.Maroon;
							break;
						default:
							e.Appearance.ForeColor = Color.Black;
							break;
						}
					}
					// This refresh runs for every state cell, even when the row is not a Request.
					m_gv.RefreshRow(e.RowHandle);
				}
			} catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(base.ParentForm, "Ошибка обработки статуса.", ex);
			}
		}

		/// <summary>
		/// InitializeComponent here never assigns components, so the first branch is skipped and
		/// disposal passes straight to the base.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the scale base to 6 by 13 and the control name. SuspendLayout and
		/// ResumeLayout(false) wrap these steps so no layout pass runs in between.
		/// </summary>
		private void InitializeComponent() {
			SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.Name = "RequestBlankList";
			ResumeLayout(false);
		}
	}
}
