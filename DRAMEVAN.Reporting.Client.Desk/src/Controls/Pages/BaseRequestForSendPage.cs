/*
 * Loads a request or application form by the GUID in the page data, lets subclasses trim its
 * responses and render it, then hands it to the responses panel. Init loads the object into the
 * page's unit of work, then calls FilterRequestResponses, ShowRequest and the panel's Init, in
 * that order. Subclasses must override ShowRequest, because the base version throws. Editing in
 * the panel is allowed unless the edition is limited or the status is "CNCL". When the panel's
 * filter changes, the bottom-right button is refreshed; under filter "FSND" it passes the panel's
 * current items on to a responses page.
 */
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Content;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DevExpress.Xpo;
using DRAMEVAN.Tools.Common.Properties;
using DRAMEVAN.Reporting.Client.API;
using PELMEDOR.Tools.Client.CoreForms;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	/// <summary>
	/// Базовый класс для формы просмотра отправки бланков заявления и запросов
	/// </summary>
	partial class BaseRequestForSendPage : BasePageControl
	{
		#region Поля и свойства
		/// <summary>
		/// Данные для навигации на страницу
		/// </summary>
		internal RequestPageData PageData { get { return base.PageData as RequestPageData; } }
		/// <summary>
		/// Запрос/бланк заявления
		/// </summary>
		protected Request Request;

		/// <summary>
		/// Что составляем - запросы (true) или бланк заявления (false)
		/// </summary>
		internal virtual bool IsRequest { get { return true; } }
		/// <summary>
		/// Цвет кнопки справа внизу
		/// </summary>
		internal override System.Drawing.Color RightBottomButtonBackColor { get { return System.Drawing.Color.Green; } }

		#endregion

		#region Конструктор
		/// <summary>
		/// Конструктор
		/// </summary>
		public BaseRequestForSendPage()
			: base()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Реализация BasePageControl
		/// <summary>
		/// Инициализирует содержимое страницы
		/// </summary>
		/// <param name="pageData">Объект с данными для страницы</param>
		internal override void Init(object pageData)
		{
			// The single-argument overload always hides the check-box column.
			Init(pageData, false);
		}
		/// <summary>
		/// Инициализирует содержимое страницы
		/// </summary>
		/// <param name="pageData">Объект с данными для страницы</param>
		/// <param name="showCheckBoxColumn">Отображать ли столбец с чек-боксами</param>
		internal void Init(object pageData, bool showCheckBoxColumn)
		{
			base.Init(pageData);

			// PageData casts the base data with "as", so data of any other type comes back null
			// and is rejected here.
			if (PageData == null)
			{
				throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
			}
			// загрузить запрос/ бланк заявления
			Request = MainForm.Global.DataAccess.LoadObject<Request>(Uow, PageData.RequestGuid);
			if (Request == null)
			{
				throw new ArgumentException("Передан " + (IsRequest ? "неизвестный запрос." : "неизвестный бланк заявления."));
			}

			// Filtering runs before ShowRequest and the panel's Init so that both see only the
			// remaining responses.
			FilterRequestResponses(ref Request);

			ShowRequest();
			// отобразим заполняемые ответы
			m_responsePanel.Init(ThisNavItem,  Request, !AppSettings.Global.Common.LimitedEdition && Request.RequestStatus != "CNCL", showCheckBoxColumn);
		}
		/// <summary>
		/// Обрабатывает события обновления данных
		/// </summary>
		/// <param name="type">Тип обновления</param>
		public override void ProcessDataUpdates(UpdateType type)
		{
			// Reloading goes through the single-argument Init, so after an update the check-box
			// column is shown hidden, whatever the earlier call used.
			Init(this.PageData);
		}
		#endregion

		#region Вложенные методы
		/// <summary>
		/// Фильтрует ответы в запросе
		/// </summary>
		/// <param name="request">запрос</param>
		protected virtual void FilterRequestResponses(ref Request request)
		{
			//по умолчанию ответы не фильтруются
		}
		/// <summary>
		/// Фильтрует ответы в запросе; удаляет ответы адресованные не себе
		/// </summary>
		/// <param name="request">запрос</param>
		protected void DefaultFilterRequestResponses(ref Request request)
		{
			if (request == null)
				throw new ArgumentException("Не указан запрос для отображения списка ответов.");

			// Collects "participantGUID_serverId" keys for connected servers only, and skips a
			// system server logged in as the support user.
			List<string> contactsGuidList = new List<string>();
			foreach (RemoteServerBase server in MainForm.Global.ServerManager.ServersList)
				if (server.IsConnected)
				{
					if (!(server is RemoteServerSystem && server.Login == Settings.Default.SupportUserLogin))
						contactsGuidList.Add(server.ParticipantGUID + "_" + server.ServerId);
				}

			// The loop walks a copy of the list, so removing items from request.Responses inside
			// it does not disturb the enumeration.
			List<Response> responses = new List<Response>(request.Responses);

			using (UnitOfWork messageUow = MainForm.Global.DataAccess.GetMessagesDataUnitOfWork())
			{
				//кэш участников
				Dictionary<string, User> responders = new Dictionary<string, User>();
				foreach (Response response in responses)
				{
					string responderGuidPlusServerId = response.ResponderGuid + "_" + request.ServerGuid;
					User responder;
					if (responders.ContainsKey(responderGuidPlusServerId))
						responder = responders[responderGuidPlusServerId];
					else
					{
						responder = MainForm.Global.DataAccess.LoadObject<User>(messageUow, responderGuidPlusServerId);
						responders.Add(responderGuidPlusServerId, responder);
					}

					// A response is dropped when its responder is not found although its responder
					// GUID is non-empty and not all zeros, or when the responder is found, has a
					// non-empty participant GUID, and that GUID is absent from the contact list;
					// responses with an empty or zero GUID and no user are kept.
					if((responder == null && !string.IsNullOrEmpty(response.ResponderGuid) && response.ResponderGuid != String.Empty && response.ResponderGuid != "00000000-0000-0000-0000-000000000000") || (responder != null && responder.Participant.Guid != "" && !contactsGuidList.Contains(responder.Participant.Guid)))
						request.Responses.Remove(response);
				} 
			}

		}
		/// <summary>
		/// Отображает запрос
		/// </summary>
		protected virtual void ShowRequest()
		{
			// Init calls this unconditionally, so every concrete page has to override it.
			throw new Exception(CommonResources.ErrorMethodNotRealized);
		}
		/// <summary>
		/// Событие при получении фокуса текстовым полем
		/// </summary>
		protected void OnTextEditEnter(object sender)
		{
			// Senders other than TextEdit give null and are ignored.
			TextEdit textEdit = sender as TextEdit;
            textEdit?.DeselectAll();
		}

		protected override void UpdateBottomRightButton()
		{
			// Sending is offered only for a loaded, non-cancelled request while the panel shows
			// the "FSND" filter; otherwise the button is disabled and reads "Далее".
			if (Request != null && Request.RequestStatus != "CNCL" && m_responsePanel.CurrentFilterSet == "FSND")
			{
				m_btnRight.Enabled = true;
				m_btnRight.Text = "Отправить набор";
				m_btnRight.BackColor = RightBottomButtonBackColor;
			}
			else
			{
				m_btnRight.Enabled = false;
				m_btnRight.Text = "Далее";
				m_btnRight.BackColor = RightBottomButtonBackColor;
			}
		}
		protected override void OnRightButtonClick()
		{

			// Nothing happens unless the filter is "FSND" and at least one item is present;
			// IsRequest picks the target page.
			if (m_responsePanel.CurrentFilterSet == "FSND")
			{
				var responses = m_responsePanel.CurrentItems;
				if (responses != null && responses.Count > 0)
					MainForm.Global.NavigateTo(IsRequest? ResponsesPage.NavItem: TariffSetResponsesPage.NavItem, true, new ResponsePageData(Request.Guid, responses));
			}
		}
		#endregion Вложенные методы

		#region События
		protected virtual void m_responseList_ResponseClick(object sender, ResponseClickEventArgs e)
		{
			// Without a response object the GUID is empty, which the target page receives as-is.
			string responseGuid = (e.ResponseData.Response != null ? e.ResponseData.Response.Guid : string.Empty);
			// Both existing and new single responses open the same page; a new multiple response
			// passes true and opens the list page instead.
			if (e.ResponseData.Type == ResponseButtonDataType.Response || e.ResponseData.Type == ResponseButtonDataType.NewResponse)
				MainForm.Global.NavigateTo(ResponsePage.NavItem, true, new ResponsePageData(this.Request.Guid, responseGuid));
			else if (e.ResponseData.Type == ResponseButtonDataType.NewMultipleResponse)
				MainForm.Global.NavigateTo(ResponsesPage.NavItem, true, new ResponsePageData(this.Request.Guid, responseGuid, true));
			else
				throw new Exception("Неизвестная операция");
		}

		private void m_responsePanel_FilterSet(object sender, FilterSetEventArgs e)
		{
			UpdateBottomRightButton();
		}
		private void m_responsePanel_LocalBufferClick(object sender, LocalBufferClickEventArgs e)
		{
			// Opens the local files list for the request's first template, so at least one
			// template must exist.
			MainForm.Global.NavigateTo(LocalFilesListPage.NavItem, true, new LocalFilesPageData(this.Request.Guid, this.Request.Templates[0]));
		}
		#endregion
	}
}
