using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Customization;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Controls.Misc;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.DataSource;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <seealso cref="BaseSingleResponsePage"/>
	/// <summary>
	/// Страница отчетов, расположенных в дочернем ответе
	/// </summary>
	internal partial class ChildrenResponsePage : BaseSingleResponsePage
	{
		/// <summary>
		/// описатель страницы отчета, расположенного в дочернем ответе
		/// </summary>
		internal static NavigationItem NavItem = new NavigationItem(
			"ChildrenResponsePage"
			, "Контролировать отчет"
			, "Пожалуйста, проверьте заполненные файлы шаблонов и дополнительных материалов и произведите согласование или отправьте на доработку."
			, Resources.files_up_64
			);

		override internal NavigationItem ThisNavItem { get { return NavItem; } }
		override internal bool IsRequest { get { return true; } }
		override internal bool ViewOnly { get { return true; } }

		private XtraGlassButton _rightButton1;
		private XtraGlassButton _rightButton2;

		/// <summary>
		/// Конструктор
		/// </summary>
		public ChildrenResponsePage()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Показывает контрол с соответствующими данными текущего ответа
		/// </summary>
		protected override void ShowResponse()
		{
			// запоминаем информацию о запросе

			m_edtRequestName.Text = _request.Name;
			m_edtRequestDescription.Text = _request.Description;
			m_edtEndDate.Text = _request.EndDateDescription;
			m_edtComments.Text = _response.Comments;
			// For the main server a fixed label is shown instead of the request's server name.
			RemoteServerBase requestServer = MainForm.GetServer(_request);
			m_edtServer.Text = (requestServer != null && requestServer.IsMainServer) ? "ZALLENEX" : _request.ServerName;

			// обновляем состояние

			_response.AdjustState(false);

			// запоминаем информацию о участнике и ответственном лице

			if (_response.ResponderGuid == Guid.Empty.ToString("D"))
			{
				RemoteServerBase server = MainForm.GetServer(_request);
				if (server != null)
				{
					m_edtUserName.Text = server.UserDescription;
					m_edtParticipant.Text = server.ParticipantDescription;
				}
				else
					return;
			}
			else
			{
				m_edtUserName.Text = _response.ResponderName;
				using (UnitOfWork uow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
					m_edtParticipant.Text = MainForm.Global.DataAccess.LoadObject<User>(uow, _response.ResponderGuid + "_" + _request.ServerGuid).Participant.Name;
			}

			// отображаем дату предыдущего ответа если таковой имеется

			if (_response.RecentResponseReceivedDate != DateTime.MinValue)
			{
				m_lciRecentResponseDate.Visibility = LayoutVisibility.Always;
				m_edtRecentResponseDate.Text = _response.RecentResponseReceivedDate.ToString("g");
			}
			else
				m_lciRecentResponseDate.Visibility = LayoutVisibility.Never;

			// запоминаем информацию о состояниях запроса и ответа

			UpdateStates();

			UpdateBottomButtons();
		}

		/// <summary>
		/// Обновляет состояния ответа и запроса
		/// </summary>
		protected override void UpdateStates()
		{
			m_edtRequestState.Text = _request.GetStateName("Регулятором".ToLower());
			// When a state date is stored, the date is shown on a second line under the state
			// name, as dd.MM.yyyy HH:mm.
			m_edtResponseState.Text = (!Utils.IsEmpty(_response.StateDatePersistent))
				? String.Format("{0}\r\n{1:dd.MM.yyyy HH:mm}", _response.GetStateName("Регулятором".ToLower()), _response.StateDate)
				: _response.GetStateName("Регулятором".ToLower());

			// The state comment appears only as a tooltip. If the comment is empty, the tooltip is
			// left as it was.
			if (!Utils.IsEmpty(_response.StateComment))
				m_edtResponseState.SuperTip = _CreateSuperTip("Состояние ответа", _response.StateComment, Resources.comments_32);

		}

		/// <summary>
		/// Производит корректировку записанных в БД состояний запроса и ответа исходя из фактических состояний файлов
		/// </summary>
		protected override void AdjustDataStates()
		{
			// корректируем состояние текущего ответа
			_response.AdjustState(false);
			// перепроверяем состояния других ответов
			_request.AdjustState(true);
		}

		/// <summary>
		/// Сохраняет параметры ответа
		/// </summary>
		protected override void SaveResponseParameters()
		{
			// The comparison uses the trimmed text so trailing whitespace alone does not mark the
			// response as changed.
			if (_response.Comments != m_edtComments.Text.TrimEnd())
				_response.Comments = m_edtComments.Text.TrimEnd();
		}

		/// <summary>
		/// Обработка нажатия правой кнопки - переход к следующей странице
		/// </summary>
		protected override void OnRightButtonClick()
		{
			MsgBox.ShowInfoBox(MainForm.Global, "Переход Далее не возможен!");
		}

		/// <summary>
		/// Обновляет правую нижнюю кнопку: для ответа на согласовании заменяет ее на кнопки "На доработку" и "Согласовать"
		/// </summary>
		protected override void UpdateBottomRightButton()
		{
			// Any split buttons left from a previous update are removed first. Otherwise each
			// update would add another pair to the panel.
			_InitButtons();

			// Only a response in state "CRDN" gets the "На доработку" and "Согласовать" pair. Any
			// other state falls through to a disabled "Далее" button.
			if (!Utils.IsNull(_response) && _response.State == "CRDN")
			{
				m_btnRight.Enabled = true;

				_CreateSplittedBottomRightButton(out _rightButton1, out _rightButton2);

				_SetButton(_rightButton1, _OnRightButton1Click, "На доработку", Color.Red, null);
				_SetButton(_rightButton2, _OnRightButton2Click, "Согласовать", Color.Green, null);

				if (_rightButton1 != null)
					_rightButton1.Enabled = true;

				if (_rightButton2 != null)
					_rightButton2.Enabled = true;

				// m_btnRight is hidden by now. It is also disabled so it stays inert if some other
				// path makes it visible again.
				m_btnRight.Enabled = false;
				return;
			}

			m_btnRight.BackColor = RightBottomButtonBackColor;
			m_btnRight.Text = "Далее";
			m_btnRight.Enabled = false;
			m_btnRight.Image = Resources.arrow_forward_24_75;
		}

		//---------------------------------------------------------------------
		// Эти методы прицепляются при необходимости к событиям child контролов.
		//---------------------------------------------------------------------
		#region Child handlers

		/// <summary>
		/// Нажатие кнопки "На доработку" в состоянии "На согласовании"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnRightButton1Click(object sender, EventArgs e)
		{
			if (!MsgBox.ShowYesNoConfirmBox(MainForm.Global, "Вы действительно хотите отправить этот ответ на доработку?"))
				return;

			_action = CoordinationAction.Rework;

			m_edtActionComment.Text = string.Empty;

			// The page and buttons stay disabled while the comment popup is open. Cancel or the
			// result handlers enable them again.
			SetControlsState(false);
			m_popComments.Show();
		}

		/// <summary>
		/// Нажатие кнопки "Согласовать" в состоянии "На согласовании"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnRightButton2Click(object sender, EventArgs e)
		{
			if (!MsgBox.ShowYesNoConfirmBox(MainForm.Global, "Вы действительно хотите согласовать этот ответ? \r\n\r\n Отмена этого действия невозможна!"))
				return;

			_action = CoordinationAction.Accept;

			m_edtActionComment.Text = string.Empty;

			SetControlsState(false);
			m_popComments.Show();
		}

		/// <summary>
		/// Завершает процесс согласования ответа
		/// </summary>
		/// <param name="sender"><seealso cref="RemoteServerBase"/></param>
		/// <param name="e">Результат запроса на согласование</param>
		private void srv_GotCoordinateActionResult(object sender, RemoteServerBase.GotProcessActionResultEventArgs e)
		{
			((RemoteServerBase)sender).GotProcessActionResult -= srv_GotCoordinateActionResult;

			if (e.Succeeded)
			{
				// This assumes the split buttons still exist; they were created when the page
				// showed a "CRDN" response.
				_rightButton1.Visible = _rightButton2.Visible = false;

				m_btnRight.Visible = true;
				m_btnRight.BackColor = RightBottomButtonBackColor;
				m_btnRight.Text = "Далее";
				m_btnRight.Enabled = false;
				m_btnRight.Image = Resources.arrow_forward_24_75;


				// A local history entry mirroring the server decision is added to the most recent
				// version of each "EXCL" file. The same filter is used when sending, so both sides
				// cover the same files.
				foreach (ResponseFile file in _response.Files)
				{
					if (file.FileType != "EXCL")
						continue;

					FileStateHistory processHistory = new FileStateHistory(_response.Session)
					{
						State = "PROC"
						,
						StateDate = MainForm.GetServerTime(_request)
						,
						Comments = "Ответ согласован"
					};

					file.RecentFileVersion.StateHistory.Add(processHistory);
					// States are recomputed after each added entry so the response and request
					// reflect the new file history before it is committed.
					_response.AdjustState(false);
					_request.AdjustState(true);

					// The commit happens only if the session has an open transaction; otherwise
					// the entry stays in the session as it is.
					if (_response.Session.InTransaction)
						_response.Session.CommitTransaction();
				}

				// запрашиваем обновление файла
				ProcessDataUpdates(UpdateType.DocumentsStates);

				// информируем об успешном согласовании
				MsgBox.ShowInfoBox(MainForm.Global, "Ответ согласован!");
			}
			else
			{
				MsgBox.ShowErrorBox(MainForm.Global, "Ответ НЕ согласован!");

				// After a failure the split buttons are shown again so the reviewer can retry.
				_rightButton1.Visible = _rightButton2.Visible = true;
			}

			SetControlsState(true);
			UseWaitCursor = false;
		}

		/// <summary>
		/// Завершает процесс наложения резолюции об отказе на согласование ответа
		/// </summary>
		/// <param name="sender"><seealso cref="RemoteServerBase"/></param>
		/// <param name="e">Состояние ответа</param>
		private void srv_GotReworkActionResult(object sender, RemoteServerBase.GotProcessActionResultEventArgs e)
		{
			((RemoteServerBase)sender).GotProcessActionResult -= srv_GotReworkActionResult;

			if (e.Succeeded)
			{
				_rightButton1.Visible = _rightButton2.Visible = false;

				m_btnRight.Visible = true;
				m_btnRight.BackColor = RightBottomButtonBackColor;
				m_btnRight.Text = "Далее";
				m_btnRight.Enabled = false;
				m_btnRight.Image = Resources.arrow_forward_24_75;

				foreach (ResponseFile file in _response.Files)
				{
					if (file.FileType != "EXCL")
						continue;

					FileStateHistory rejectHistory = new FileStateHistory(_response.Session)
					{
						State = "RWRK"
						,
						StateDate = MainForm.GetServerTime(_request)
						,
						Comments = "Ответ отправлен на доработку"
					};

					file.RecentFileVersion.StateHistory.Add(rejectHistory);
					_response.AdjustState(false);
					_request.AdjustState(true);

					if (_response.Session.InTransaction)
						_response.Session.CommitTransaction();
				}

				// запрашиваем обновление файла
				ProcessDataUpdates(UpdateType.DocumentsStates);

				// информируем успешном отрицании
				MsgBox.ShowInfoBox(MainForm.Global, "Ответ отправлен на доработку!");
			}
			else
			{
				MsgBox.ShowErrorBox(MainForm.Global, "Произошла ошибка при отклонении.");

				_rightButton1.Visible = _rightButton2.Visible = true;
			}

			UseWaitCursor = false;
			SetControlsState(true);
		}
		#endregion

		/// <summary>
		/// Удаляет ранее созданные кнопки согласования и восстанавливает кнопку продолжения
		/// </summary>
		private void _InitButtons()
		{
			// If no split buttons were ever created, there is nothing to remove, and the panel is
			// not put through BeginInit/EndInit.
			if (((_rightButton1 == null) && (_rightButton2 == null)))
				return;

			// EndInit runs in finally so the panels are always taken out of init mode, even when
			// removing a control throws.
			try
			{
				m_panelContent.BeginInit();
				m_panelButtons.BeginInit();

				if (m_panelButtons.Controls.Contains(_rightButton1))
					m_panelButtons.Controls.Remove(_rightButton1);

				if (m_panelButtons.Controls.Contains(_rightButton2))
					m_panelButtons.Controls.Remove(_rightButton2);

				// The fields are cleared so later null checks, and the next _InitButtons call,
				// treat the pair as gone.
				_rightButton1 = _rightButton2 = null;
				m_btnRight.Visible = true;
			}
			finally
			{
				m_panelContent.EndInit();
				m_panelButtons.EndInit();
			}
		}

		/// <summary>
		/// Производит подмену кнопки продолжения в нижней панели на две которые описаны как параметры
		/// </summary>
		/// <param name="rightButton1">Кнопка "На доработку"</param>
		/// <param name="rightButton2">Кнопка "Согласовать"</param>
		private void _CreateSplittedBottomRightButton(out XtraGlassButton rightButton1, out XtraGlassButton rightButton2)
		{
			try
			{
				m_panelContent.BeginInit();
				m_panelButtons.BeginInit();

				// The standard button is hidden, not removed. _InitButtons and the result handlers
				// show it again in the same place.
				m_btnRight.Visible = false;// !! УПРАВЛЕНИЕ ВИДИМОСТЬЮ

				rightButton1 = new XtraGlassButton();
				rightButton2 = new XtraGlassButton();

				rightButton1.Anchor = rightButton2.Anchor = m_btnRight.Anchor;
				rightButton1.Cursor = rightButton2.Cursor = m_btnRight.Cursor;
				rightButton1.Font = rightButton2.Font = m_btnRight.Font;
				rightButton1.ImageAlign = rightButton2.ImageAlign = m_btnRight.ImageAlign;
				rightButton1.ImageAlignToText = rightButton2.ImageAlignToText = m_btnRight.ImageAlignToText;
				rightButton1.Padding = rightButton2.Padding = m_btnRight.Padding;

				// The two buttons share the bounds of m_btnRight, which they replace: the first
				// takes its left half and the second the rest.
				var half = m_btnRight.Width / 2;
				rightButton1.Bounds = new System.Drawing.Rectangle(m_btnRight.Left, m_btnRight.Top, half, m_btnRight.Height);
				rightButton2.Bounds = new System.Drawing.Rectangle(m_btnRight.Left + half, m_btnRight.Top, m_btnRight.Width - half, m_btnRight.Height);

				m_panelButtons.Controls.AddRange(new System.Windows.Forms.Control[]{
					rightButton1
					,rightButton2
				});

			}
			finally
			{
				m_panelContent.EndInit();
				m_panelButtons.EndInit();
			}
		}

		/// <summary>
		/// устанавливает параметры кнопки действия
		/// </summary>
		/// <param name="button">Кнопка</param>
		/// <param name="onClick">Обработчик нажатия на кнопку</param>
		/// <param name="text">Текст надписи к кнопке</param>
		/// <param name="backColor">Назначить цвет кнопке</param>
		/// <param name="image">Назначить изображение кнопке</param>
		private void _SetButton(XtraGlassButton button, EventHandler onClick, string text, System.Drawing.Color backColor, System.Drawing.Image image)
		{
			// Each handler is attached once per button instance. The instances are recreated on
			// every update, so handlers do not pile up on one button.
			button.Click += onClick;
			_SetButton(button, text, backColor, image);
		}

		/// <summary>
		/// устанавливает параметры кнопки действия
		/// </summary>
		/// <param name="button">Кнопка</param>
		/// <param name="text">Текст надписи к кнопке</param>
		/// <param name="backColor">Назначить цвет кнопке</param>
		/// <param name="image">Назначить изображение кнопке</param>
		private void _SetButton(XtraGlassButton button, string text, System.Drawing.Color backColor, System.Drawing.Image image)
		{
			button.Text = text;
			button.BackColor = backColor;
			button.Image = image;
		}

		private void _textEdit_Enter(object sender, EventArgs e)
		{
			OnTextEditEnter(sender);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Captions and read-only settings are applied only at run time, which keeps the
			// designer view editable.
			if (!DesignMode)
			{
				m_lciComments.Text = "Комментарии\r\nк ответу:";
				m_lciResponseState.Text = "Состояние\r\nответа:";

				EditorHelpers.EnableEditControl(false,
					m_edtRequestName
				, m_edtRequestDescription
				, m_edtEndDate
				, m_edtRequestState
				, m_edtResponseState
					, m_edtServer
				, m_edtRecentResponseDate
				, m_edtComments
					, m_edtParticipant
				, m_edtUserName
				);

				_ViewCustomizations();
			}
		}

		private void SetControlsState(bool enabled)
		{
			try
			{
				m_layoutRoot.Enabled = enabled;
				if (_rightButton2 != null)
					_rightButton2.Enabled = enabled;
				if (_rightButton1 != null)
					_rightButton1.Enabled = enabled;
				m_btnCenter.Enabled = enabled;
				m_btnLeft.Enabled = enabled;
			}
			catch (Exception ex)
			{
				ApplicationLogger.Error(Errors.FormatError(ex, "Application"));
			}
		}

		/// <summary>
		/// Установить наименования контролов для регулятора
		/// </summary>
		private void _ViewCustomizations()
		{
			// подписи для регулятора
			m_lciServer.Text = "Регулятор";
		}

		/// <summary>
		/// Получить ид активного сервера - источник данных для страницы запроса
		/// </summary>
		/// <param name="response">Ответ</param>
		/// <returns></returns>
		private string _GetServerId(Response response)
		{
			// A response without a request is treated as an error, since the server id comes from
			// the request.
			Request request = response.Request;
			if (request == null)
				throw new Exception("Не найден запрос, которому принадлежит ответ");

			return request.ServerGuid;
		}


		/// <summary>
		/// Обработка нажатия кнопки Отменить
		/// </summary>
		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			m_popComments.Hide();
			SetControlsState(true);

			_action = CoordinationAction.Undefined;
		}

		/// <summary>
		/// Обработка нажатия на кнопку Ок
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_btnAccept_Click(object sender, EventArgs e)
		{
			m_popComments.Hide();
			SetControlsState(false);

			string comment = m_edtActionComment.Text.Trim();

			// A blank or whitespace-only comment is replaced with a fixed placeholder, so the
			// server always receives some text.
			if (comment.Length == 0)
				comment = "(Без комментариев)";


			if ((_action == CoordinationAction.Rework || _action == CoordinationAction.Accept)
				&& !_response.Files.Any(f => f.FileType == "EXCL"))
			{
				SetControlsState(true);
				_action = CoordinationAction.Undefined;
				return;
			}

			RemoteServerBase server = MainForm.GetServer(_request);

			switch (_action)
			{
				case CoordinationAction.Rework:
					UseWaitCursor = true;
					// The handler is attached before any request is sent so the result cannot
					// arrive unobserved. It detaches itself on the first GotProcessActionResult,
					// even when several "EXCL" files were sent.
					server.GotProcessActionResult += srv_GotReworkActionResult;

					// Only files of type "EXCL" are sent, each by the guid of its most recent
					// version. A response without them is handled before the switch.
					foreach (ResponseFile file in _response.Files.Where(file => file.FileType == "EXCL"))
						server.CoordinationCoordinate(file.RecentFileVersion.Guid, "RWRK", comment);

					break;
				case CoordinationAction.Accept:
					UseWaitCursor = true;
					server.GotProcessActionResult += srv_GotCoordinateActionResult;

					foreach (ResponseFile file in _response.Files.Where(file => file.FileType == "EXCL"))
						server.CoordinationCoordinate(file.RecentFileVersion.Guid, "PROC", comment);

					break;
				case CoordinationAction.Undefined:
					// Undefined leaves the popup hidden and the controls disabled, and returns
					// before _action is reset.
					return;
			}

			// The action is reset so a later OK in the popup cannot repeat the previous decision.
			_action = CoordinationAction.Undefined;
		}

		private CoordinationAction _action = CoordinationAction.Undefined;

		/// <summary>
		/// Типа действия при обработке нажатия на кнопку готов, согласовано
		/// </summary>
		private enum CoordinationAction
		{
			/// <summary>
			/// Не определено - действие не определено
			/// </summary>
			Undefined,
			/// <summary>
			/// Принять решение о согласовании ответа
			/// </summary>
			Accept,
			/// <summary>
			/// Отказать в согласовании ответа
			/// </summary>
			Rework
		}
	}
}
