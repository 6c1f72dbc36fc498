/*
 * Base page for viewing or editing a response to a request, or an application form, with derived
 * pages supplying the display and save logic. Init loads the request by GUID into the page's Uow,
 * then picks one of two modes. In the multiple-response mode it loads a list of responses;
 * otherwise it loads or creates a single response. Either way it hands the data to the
 * ResponseFileList, then calls ShowResponse and UpdateBottomButtons. IsRequest, ShowResponse,
 * UpdateStates and _SaveData throw in this class, so the paths that reach them depend on
 * overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMEVAN.Tools.Common.Helpers;

using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
	#region BaseResponsePage

	internal class BaseResponsePage : BasePageControl
	{
		/// <summary>
		/// Null when the page data is another type; Init rejects that case before anything else
		/// reads this.
		/// </summary>
		private ResponsePageData PageData
		{
			get { return base.PageData as ResponsePageData; }
		}

		internal override System.Drawing.Color RightBottomButtonBackColor
		{
			get { return System.Drawing.Color.Green; }
		}

		internal virtual bool IsRequest
		{
			get
			{
				throw new Exception(Tools.Common.Properties.CommonResources.ErrorMethodNotRealized);
			}
		}

		/// <summary>
		/// True only when the response has a request, its responder login is non-empty and differs
		/// from the current server's login. A null response or request, or any exception while
		/// resolving the server, yields false. This means the page stays editable when that check
		/// fails.
		/// </summary>
		internal virtual bool ViewOnly
		{
			get
			{
				try
				{
					if (_response == null || _response.Request == null)
						return false;
					Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase server = Forms.MainForm.GetServer(_response);
					return _response.ResponderLogin != server.Login && !_response.ResponderLogin.IsEmpty();
				}
				catch
				{ }
				return false;
			}
		}

		internal override void Init(object pageData)
		{
			base.Init(pageData);
			if (PageData == null)
				throw new ArgumentException("Данные для страницы имеют неизвестный формат.");
			_request = Desk.Forms.MainForm.Global.DataAccess.LoadObject<Reporting.Client.DataSource.Request>(Uow, PageData.RequestGuid);
			if (_request == null)
				throw new ArgumentException("Передан " + (IsRequest ? "неизвестный запрос." : "неизвестный бланк заявления."));
			// Multiple-response mode needs both the flag and exactly one template. A request with
			// two templates takes the single-response path even when MultipleResponses is set. An
			// empty Responses list leaves _responses as it already was.
			if (PageData.MultipleResponses && _request.Templates != null && _request.Templates.Count == 1)
			{
				if (PageData.Responses != null && PageData.Responses.Count > 0)
					_InitResponses(PageData.Responses);
				m_responseFiles.Init(_request, _responses, Uow, ViewOnly);
			}
			else
			{
				// An empty ResponseGuid means a new response, which is linked to the request and
				// seeded with one template file per template.
				if (PageData.ResponseGuid.IsEmpty())
				{
					_response = new Reporting.Client.DataSource.Response(Uow);
					_response.Request = _request;
					_AddTemplateFilesToResponse(_request, _response);
				}
				else
				{
					_response = Forms.MainForm.Global.DataAccess.LoadObject<Reporting.Client.DataSource.Response>(Uow, PageData.ResponseGuid);
					if (_response == null)
						throw new ArgumentException(IsRequest ? "Передан неизвестный ответ на запрос." : "Передано неизвестное заявление.");
					// A stored response with no files gets the same template seeding as a new one.
					if (!_response.Files.Any())
						_AddTemplateFilesToResponse(_request, _response);
				}
				m_responseFiles.Init(_request, _response, ViewOnly);
			}
			ShowResponse();
			UpdateBottomButtons();
		}

		public override void ProcessDataUpdates(Reporting.Client.API.DataSource.RemoteServer.UpdateType type)
		{
			// Reloads the request from its session, discarding cached state, before the view and
			// the file list are redrawn.
			_request.Session.Reload(_request, true);
			ShowResponse();
			m_responseFiles.UpdateFiles();
		}

		protected List<Reporting.Client.DataSource.Response> _responses = new List<Reporting.Client.DataSource.Response>();

		public BaseResponsePage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected virtual void ShowResponse()
		{
			throw new Exception(Tools.Common.Properties.CommonResources.ErrorMethodNotRealized);
		}

		protected virtual void UpdateStates()
		{
			throw new Exception(Tools.Common.Properties.CommonResources.ErrorMethodNotRealized);
		}

		protected virtual void SaveResponseParameters()
		{
		}

		protected void OnTextEditEnter(object sender)
		{
			if (sender is DevExpress.XtraEditors.TextEdit)
				(sender as DevExpress.XtraEditors.TextEdit).DeselectAll();
		}

		#region данные

		/// <summary>
		/// A false result from _SaveData keeps the user on the page. An exception is only logged,
		/// and leaving proceeds; both fields are then cleared.
		/// </summary>
		public override bool CanLeave()
		{
			try
			{
				if (!_SaveData())
					return false;
			}
			catch (Exception ex)
			{
				Tools.Common.Helpers.Logging.ApplicationLogger.Error(Tools.Common.Helpers.Errors.FormatError(ex, "Application"));
			}
			_request = null;
			_response = null;
			return true;
		}

		internal virtual bool CheckData()
		{
			return true;
		}

		protected virtual bool _SaveData()
		{
			throw new Exception(Tools.Common.Properties.CommonResources.ErrorMethodNotRealized);
		}

		#endregion

		#region обработка событий

		protected override void OnLeftButtonClick()
		{
			Forms.MainForm.Global.NavigateBack();
		}

		/// <summary>
		/// Saves first, so that AdjustDataStates and UpdateStates work on the persisted data before
		/// the buttons are refreshed.
		/// </summary>
		private void m_responseFiles_FileListChanged(object sender, EventArgs e)
		{
			_SaveData();
			AdjustDataStates();
			UpdateStates();
			UpdateBottomButtons();
		}

		protected virtual void AdjustDataStates()
		{
		}

		/// <summary>
		/// Reloads each response by its Guid inside this page's Uow, so the list holds objects of
		/// the page's own session. One missing response throws and aborts Init.
		/// </summary>
		private void _InitResponses(List<Reporting.Client.DataSource.Response> responses)
		{
			_responses = new List<Reporting.Client.DataSource.Response>();
			foreach (Reporting.Client.DataSource.Response response in responses)
			{
				Reporting.Client.DataSource.Response resp = Forms.MainForm.Global.DataAccess.LoadObject<Reporting.Client.DataSource.Response>(Uow, response.Guid);
				if (resp == null)
					throw new Exception("Не найден ответ");
				_responses.Add(resp);
			}
		}

		private void _AddTemplateFilesToResponse(Reporting.Client.DataSource.Request request, Reporting.Client.DataSource.Response response)
		{
			if (request == null)
				throw new ArgumentException("Передан неверный запрос");
			if (response == null)
				throw new ArgumentException("Передан неверный ответ");
			// Any existing EXCL file counts as already seeded, so a second call on the same
			// response throws instead of duplicating files.
			if (response.Files.Any(rf => rf.FileType == "EXCL"))
				throw new Exception("В ответ уже добавлен файл шаблона");
			// Adds one EXCL file with a fresh GUID per template. For example, two templates add
			// two files before AdjustState(false) runs.
			foreach (Template template in request.Templates)
			{
				ResponseFile responseFile = new ResponseFile(Uow)
				{
					Guid = Guid.NewGuid().ToString("D"),
					FileType = "EXCL",
					Template = template
				};
				response.Files.Add(responseFile);
			}

			response.AdjustState(false);
		}

		#endregion Данные

		#region Код компонентов

		private void InitializeComponent()
		{
			this.m_panelTop = new DevExpress.XtraEditors.PanelControl();
			this.m_responseFiles = new DRAMEVAN.Reporting.Client.Desk.Controls.Content.ResponseFileList();
			this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
			this.m_panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
			this.m_panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).BeginInit();
			this.SuspendLayout();
			// 
			// m_panelContent
			// 
			this.m_panelContent.Controls.Add(this.m_responseFiles);
			this.m_panelContent.Controls.Add(this.m_lblDivider);
			this.m_panelContent.Controls.Add(this.m_panelTop);
			this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
			// 
			// m_btnRight
			// 
			this.m_btnRight.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.symbol_upload_20_75;
			this.m_btnRight.Text = "Отправить...";
			// 
			// m_panelTop
			// 
			this.m_panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelTop.Location = new System.Drawing.Point(4, 4);
			this.m_panelTop.Name = "m_panelTop";
			this.m_panelTop.Size = new System.Drawing.Size(896, 159);
			this.m_panelTop.TabIndex = 0;
			// 
			// m_responseFiles
			// 
			this.m_responseFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_responseFiles.Location = new System.Drawing.Point(4, 165);
			this.m_responseFiles.Name = "m_responseFiles";
			this.m_responseFiles.Size = new System.Drawing.Size(896, 267);
			this.m_responseFiles.TabIndex = 2;
			this.m_responseFiles.FileListChanged += new System.EventHandler(this.m_responseFiles_FileListChanged);
			// 
			// m_lblDivider
			// 
			this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_lblDivider.Location = new System.Drawing.Point(4, 163);
			this.m_lblDivider.Name = "m_lblDivider";
			this.m_lblDivider.Size = new System.Drawing.Size(896, 2);
			this.m_lblDivider.TabIndex = 4;
			// 
			// BaseResponsePage
			// 
			this.Name = "BaseResponsePage";
			((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
			this.m_panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
			this.m_panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelTop)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion Код компонентов

		private const int _fileItemHeight = 30;
		private System.ComponentModel.IContainer components;
		protected DevExpress.XtraEditors.PanelControl m_panelTop;
		protected Controls.Content.ResponseFileList m_responseFiles;
		protected DevExpress.XtraEditors.LabelControl m_lblDivider;
		/// <summary>
		/// Set by Init and nulled by CanLeave; ProcessDataUpdates dereferences it and so relies on
		/// Init having run.
		/// </summary>
		protected Reporting.Client.DataSource.Request _request;
		protected Reporting.Client.DataSource.Response _response;
	}

	#endregion BaseResponsePage
}
