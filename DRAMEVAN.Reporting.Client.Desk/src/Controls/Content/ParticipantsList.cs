/*
 * Shows participant objects in a layout grid. The class only supplies what the base list asks for:
 * the caption, the tooltip image, a filter pattern, field names, and per-object guid, image and
 * tooltip. Init hands the participants to the generic InitList, and the base class calls these
 * overrides as it binds and draws rows. The search text is placed into the filter pattern, and the
 * base styling hook is extended for the state column.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Layout.Events;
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
	internal class ParticipantsList: BaseObjectList {
		/// <summary>
		/// {0} appears in three like-clauses, so one search text can match any of the three fields.
		/// For example, abc gives DisplayName like '%abc%' or DisplayORGInnKpp like '%abc%' or
		/// DisplayServerName like '%abc%'.
		/// </summary>
		private static string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayORGInnKpp like '%{0}%' or DisplayServerName like '%{0}%')";

		private IContainer components;

		protected override string ListCaption {
			get {
				return "Дочерние организации";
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

		/// <summary>
		/// The state field here is DisplayORGInnKpp, so the style handler below runs for that
		/// column.
		/// </summary>
		protected override string DisplayStateFieldName {
			get {
				return "DisplayORGInnKpp";
			}
		}

		protected override string DisplayServerName {
			get {
				return "DisplayServerName";
			}
		}

		/// <summary>
		/// The state field is hidden, even though it is styled below.
		/// </summary>
		protected override bool IsDisplayStateFieldVisible {
			get {
				return false;
			}
		}

		public ParticipantsList() {
			this.InitializeComponent();
		}

		internal void Init(List<Participant> participants) {
			this.InitList<Participant>(participants);
		}

		/// <summary>
		/// Returns null for any object that is not a Participant.
		/// </summary>
		protected override string GetObjectGuid(XPCustomObject obj) {
			Participant participant = obj as Participant;
			return (participant != null) ? participant.Guid : null;
		}

		/// <summary>
		/// Every row gets the same image, whatever the object.
		/// </summary>
		protected override Image GetObjectImage(XPCustomObject obj) {
			return Resources.file_unknown_16;
		}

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

		/// <summary>
		/// The base styling runs first. Only the state column gets the extra row refresh. Any
		/// exception is logged and shown in a message box instead of leaving this grid event.
		/// </summary>
		internal override void m_gv_CustomFieldValueStyle(object sender, LayoutViewFieldValueStyleEventArgs e) {
			base.m_gv_CustomFieldValueStyle(sender, e);
			try {
				if (e.Column.FieldName == DisplayStateFieldName) {
					m_gv.GetRow(e.RowHandle);
					m_gv.RefreshRow(e.RowHandle);
				}
			} catch (Exception ex) {
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
				MsgBox.ShowErrorBox(base.ParentForm, "Ошибка обработки статуса.", ex);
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
		}
	}
}
