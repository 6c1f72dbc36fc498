/*
 * Shows one request and its response: ShowResponse copies request and response fields into
 * editors, and OnLoad makes every editor except the comments box read-only. UpdateStates and
 * UpdateBottomButtons run after each refresh. UpdateBottomRightButton picks the right button's
 * look from the request's expiry-permission flags and enables it from the response, ViewOnly, the
 * request status and the edition. OnRightButtonClick runs a fixed chain of checks (comment, expiry
 * permission, files, file states), saves, and then either opens the upload form or reports that
 * the response was already sent. Comment text returns to _response through SaveResponseParameters,
 * which trims it, and the Validated handler, which does not.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.DataSource;
using RemoteServer = DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;


namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Страница просмотра запроса или ответа на запрос.
	/// </summary>
	internal partial class ResponsePage : BaseSingleResponsePage
	{
		/// <summary>
		/// One static instance is shared by every page of this type, and ThisNavItem returns it.
		/// </summary>
		internal static NavigationItem NavItem =
				new NavigationItem(
						"ResponsePage",
						"Отправить отчет",
						"Добавьте, пожалуйста, в ответ заполненные файлы шаблонов и дополнительных материалов или замените ранее добавленные файлы.",
						Desk.Properties.Resources.files_up_64);

		public ResponsePage()
		{
			InitializeComponent();
		}

		internal override NavigationItem ThisNavItem
		{
			get { return NavItem; }
		}

		/// <summary>
		/// Always true here, so every IsRequest ternary in this class picks the request wording.
		/// </summary>
		internal override bool IsRequest
		{
			get { return true; }
		}

		protected override void ShowResponse()
		{
			m_edtRequestName.Text = _request.Name;
			m_edtRequestDescription.Text = _request.Description;
			m_edtEndDate.Text = _request.EndDateDescription;
			m_edtComments.Text = _response.Comments;
			m_edtServer.Text = _request.ServerName;

			// Выводим время получения или отправки ответа.
			if (_response.RecentResponseReceivedDate != DateTime.MinValue)
			{
				// DateTime.MinValue counts as "no date", and the whole layout row is hidden
				// instead of showing an empty box. The "g" format is the current culture's short
				// date and short time.
				m_lciRecentResponseDate.Visibility = LayoutVisibility.Always;
				m_edtRecentResponseDate.Text = _response.RecentResponseReceivedDate.ToString("g");
			}
			else
			{
				m_lciRecentResponseDate.Visibility = LayoutVisibility.Never;
			}

			// States and buttons are refreshed only after the fields above are filled, because
			// both read the same _request and _response.
			UpdateStates();
			UpdateBottomButtons();
		}

		protected override void UpdateStates()
		{
			m_edtRequestState.Text = _request.GetStateName("Регулятором".ToLower());

			if (!Utils.IsEmpty(_response.StateDate))
			{
				// With a state date, the memo shows two lines, the state name and then the date.
				// For example, a date of 12 Dec 2008 18:30 gives "<name>\r\n12.12.2008 18:30".
				m_edtResponseState.Text = string.Format("{0}\r\n{1:dd.MM.yyyy HH:mm}", _response.GetStateName("Регулятором".ToLower()), _response.StateDate);
			}
			else
			{
				m_edtResponseState.Text = _response.GetStateName("Регулятором".ToLower());
			}

			if (!Utils.IsEmpty(_response.StateComment))
			{
				// A tooltip is built only when the response has a state comment.
				m_edtResponseState.SuperTip = _CreateSuperTip("Состояние ответа", _response.StateComment, Desk.Properties.Resources.comments_32);
			}
		}

		protected override void AdjustDataStates()
		{
			_response.AdjustState(false);
			_request.AdjustState(false);
		}

		protected override void SaveResponseParameters()
		{
			// The setter is called only when the trimmed text differs. For example, stored "ok"
			// and typed "ok  " compare equal, so nothing is written.
			if (_response.Comments != m_edtComments.Text.TrimEnd())
			{
				_response.Comments = m_edtComments.Text.TrimEnd();
			}
		}

		protected override void UpdateBottomRightButton()
		{
			// The request checks below can only turn this off with &=, never on. With no request,
			// the button's look is left unchanged.
			var rightEnabled =
					_response != null &&
					!_response.IsNewAndEmpty() &&
					!ViewOnly;

			if (_request != null)
			{
				// Expired requests that need permission get their caption, image and color from
				// _SetRightButtonForExpiredRequest.
				if (_request.AskForPermissionNeeded)
				{
					_SetRightButtonForExpiredRequest();
				}
				else
				{
					m_btnRight.Image = Desk.Properties.Resources.symbol_upload_20_75;
					m_btnRight.BackColor = RightBottomButtonBackColor;
					m_btnRight.Text = "Отправить...";
				}

				rightEnabled &= _request.RequestStatus != "CNCL" && !AppSettings.Global.Common.LimitedEdition;
			}

			m_btnRight.Enabled = rightEnabled;
		}

		protected override void OnRightButtonClick()
		{
			// Expiry is checked on _response.Request, but CommentRequired is read from _request.
			var request = _response.Request;
			if (request == null)
				throw new Exception("Не найден запрос для ответа");

			// Проверяем наличие комментариев.
			if (_response.Comments.Trim() == string.Empty && _request.CommentRequired)
			{
				// A whitespace-only comment counts as missing. It blocks only when the request
				// requires a comment.
				MsgBox.ShowWarningBox(ParentForm, string.Format("При ответе на данн{0} необходимо добавить комментарий.", IsRequest ? "ый запрос" : "ое заявление"));
				return;
			}

			// Пытаемся отправить ответ на запрос с истекшим сроком
			if (request.EndDate < MainForm.GetServerDate(request) && request.AskForPermssionIfExpired)
			{
				// Если этот ответ практически не редактировался - сразу отправляем запрос на отправку
				if (_response.SendPermissionRequired)
				{
					// On this branch the click asks for permission instead of sending files: it
					// uploads the permission request, saves, and refreshes. It returns in every
					// outcome, so the file checks are never reached, and errors are logged and
					// shown.
					try
					{
						_UploadExpiredResponse();

						// Т.к. мы непосредственно сейчас информацию по ответу сервера не загружали - запрашиваем обновление
						// для того, чтобы получить в том числе  время модификации на сервере
						if (!_SaveData())
							return;

						ProcessDataUpdates(RemoteServer.UpdateType.UploadResponse);
					}
					catch (Exception ex)
					{
						ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
						MsgBox.ShowErrorBox(ParentForm, string.Format("Ошибка при отправке {0}.", IsRequest ? "ответа на запрос" : "заявления"), ex);
					}
					return;
				}

				// Иначе, пытаемся выяснить не разрешена ли отправка уже (признак - статус ответа)
				if (_response.AskForRespondStatus == "EXPR") // Запрошено разрешение
				{
					// Only the "requested" status blocks here. Other statuses, such as the allowed
					// one, fall through to normal sending.
					MsgBox.ShowWarningBox(ParentForm,
							"Разрешение на отправку ответа по истекшему запросу запрошено, но еще не получено." +
							"\r\n\r\nДождитесь разрешения администратора.");
					return;
				}
			}

			// Проверяем наличие файлов
			if (_response.Files.Any() == false)
			{
				MsgBox.ShowErrorBox(ParentForm, string.Format("Нельзя отправить {0} не загружены файлы.", IsRequest ? "ответ на запрос, в который" : "заявление, в которое"));
				return;
			}

			// Проверяем, что все файлы загружены.
			var existUnsigned = false;
			// The loop stops at the first file with no recent version, an empty state or "ADDD",
			// even if an earlier file had "SIGN". The upload runs only if at least one file is in
			// "SIGN".
			foreach (var file in _response.Files)
			{
				var version = file.RecentFileVersion;
				if (version == null || version.RecentState == "")
				{
					MsgBox.ShowErrorBox(ParentForm, string.Format("Нельзя отправить {0}, так как не все файлы загружены.", IsRequest ? "ответ на запрос" : "заявление"));
					return;
				}

				if (version.RecentState == "ADDD")
				{
					MsgBox.ShowErrorBox(ParentForm, string.Format("Нельзя отправить {0}, так как файл '{1}' не подписан.", IsRequest ? "ответ на запрос" : "заявление", version.FileName));
					return;
				}
				existUnsigned |= version.RecentState == "SIGN";
			}

			// Сохраняем все параметры.
			if (!_SaveData()) return;

			// Если есть, что отправлять...
			if (existUnsigned)
			{
				// Data is saved before this branch, so the "already sent" path also saves. A
				// failed save skips both paths.
				try
				{
					UploadResponseForm.Execute(ParentForm, _response.Guid, false);
					ProcessDataUpdates(RemoteServer.UpdateType.UploadResponse);
				}
				catch (Exception ex)
				{
					ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
					MsgBox.ShowErrorBox(ParentForm, string.Format("Ошибка при отправке {0}.", IsRequest ? "ответа на запрос" : "заявления"), ex);
				}
			}
			else
			{
				MsgBox.ShowInfoBox(ParentForm, IsRequest ? "Ответ на запрос уже был отправлен ранее." : "Заявление уже было отправлено ранее.");
			}
		}

		/// <summary>
		/// If no case below matches, the button keeps the look it had before.
		/// </summary>
		private void _SetRightButtonForExpiredRequest()
		{
			// Первая отправка запроса на разрешение
			if (_response.SendPermissionRequired)
			{
				m_btnRight.Image = Desk.Properties.Resources.symbol_upload_20_75;
				m_btnRight.BackColor = Color.DarkOrange;
				m_btnRight.Text = "Запросить разрешение";
				return;
			}

			// Ожидается решение администратора
			if (_response.AskForRespondStatus == "EXPR") // Запрошено разрешение
			{
				m_btnRight.Image = Desk.Properties.Resources.symbol_forbidden_20_75;
				m_btnRight.BackColor = Color.DarkGray;
				m_btnRight.Text = "Ожидается разрешение";
				return;
			}

			// Разрешено, хотя и с истекшим сроком приема
			if (_response.AskForRespondStatus == "ALLW")
			{
				m_btnRight.Image = Desk.Properties.Resources.symbol_upload_20_75;
				m_btnRight.BackColor = RightBottomButtonBackColor;
				m_btnRight.Text = "Отправить...";
			}
		}

		/// <summary>
		/// All read-only editors and the comments box share this handler, which passes the sender
		/// to OnTextEditEnter.
		/// </summary>
		private void _textEdit_Enter(object sender, EventArgs e)
		{
			OnTextEditEnter(sender);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// В дизайнере не используем
			if (!DesignMode)
			{
				// Inside DesignMode the single-line designer captions stay; at run time they are
				// split over two lines.
				m_lciComments.Text = "Комментарии" + Environment.NewLine + "к ответу:";

				m_lciResponseState.Text = "Состояние" + Environment.NewLine + "ответа:";

				// The comments box is left out, so it is the only editable field on the page.
				EditorHelpers.EnableEditControl(false, m_edtRequestName, m_edtRequestDescription, m_edtEndDate, m_edtRequestState, m_edtResponseState, m_edtServer, m_edtRecentResponseDate);

				_ViewCustomizations();
			}
		}

		private void _ViewCustomizations()
		{
			// Переименуем признак сервера...
			m_lciServer.Text = "Регулятор";
		}

		/// <summary>
		/// new Guid throws FormatException if either stored Guid string is malformed. Setting the
		/// status to "EXPR" locally makes the button and the click logic show the waiting state
		/// without reloading.
		/// </summary>
		private void _UploadExpiredResponse()
		{
			// Запрос на разрешение на отправку ответа с истекшим сроком
			var respInfo = new ResponseInfo();
			respInfo.ResponseId = new Guid(_response.Guid);
			respInfo.RequestId = new Guid(_response.Request.Guid);
			respInfo.Comments = _response.Comments;
			respInfo.Expired = true;

			// Отправка запроса
			_response.ServerTimeStamp = MainForm.Global.ServerManager.UploadResponse(_GetServerId(_response), respInfo);

			// Выставляем требуемый статус - нужно запросить разрешение
			_response.AskForRespondStatus = "EXPR";

			MsgBox.ShowInfoBox(ParentForm, "Разрешение на отправку ответа на запрос с истекшим сроком запрошено.\r\n\r\nОжидайте решения администратора.");
		}

		/// <summary>
		/// This throws when the response has no request, because there is then no server to
		/// address.
		/// </summary>
		private string _GetServerId(Response response)
		{
			var request = response.Request;
			if (request == null)
				throw new Exception("Не найден запрос, которому принадлежит ответ");

			return request.ServerGuid;
		}

		private void m_edtComments_Validated(object sender, EventArgs e)
		{
			// Unlike SaveResponseParameters, this copies the text untrimmed. A page left with the focus here
			// (a status bar link takes none) is validated after CanLeave saved it and let the response go.
			if (_response != null)
				_response.Comments = m_edtComments.Text;
		}


	}
}
