/*
 * Merges server XML describing templates, template files, file versions, state history and
 * responses into the local entities of a request, wraps the template manager service calls for
 * chunked file download and upload, and builds alert lists from collected notifications. The merge
 * descends level by level (template, template file, file version, state; response, response file,
 * file version, state). Each level except state history finds or creates its entity by the "id"
 * attribute, overwrites fields only when the node's "timestamp" exceeds the stored
 * ServerTimeStamp, and then walks its child nodes whatever the timestamp. The UpdateProcessInfo
 * passed down the chain is where file state notifications are collected. The transfer methods turn
 * service fault details into plain exceptions and report an expired ticket by returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraBars.Alerter;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Common.Misc;
using CommonService = DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
	public abstract partial class RemoteServerBase
	{
		/// <summary>
		/// A node without an "id" is skipped with all its files. The template comes from
		/// _dataAccess by guid and is added to request.Templates only when no entry with that Guid
		/// is there yet, so repeated updates don't add it twice.
		/// </summary>
		private void _ProcessTemplateUpdate(Request request, XElement templateNode, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(templateNode, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			Template template = _dataAccess.AddTemplate(request.Session, guid);
			if (request.Templates.FirstOrDefault(x => x.Guid == guid) == null)
				request.Templates.Add(template);

			// With no timestamp attribute ts is 0, so fields change only if the stored stamp is
			// below zero. For example, a stored 100 and an incoming 150 refresh the fields and
			// store 150, while an incoming 100 leaves everything as it is. Each attribute falls
			// back to the current value, so absent attributes keep what was there.
			long ts = XmlUtils.SafeGetAttribute(templateNode, "timestamp", 0L);
			if (template.ServerTimeStamp < ts)
			{
				template.Code = XmlUtils.SafeGetAttribute(templateNode, "code", template.Code);
				template.Name = XmlUtils.SafeGetAttribute(templateNode, "name", template.Name);
				template.Description = XmlUtils.SafeGetAttribute(templateNode, "fullName", template.Description);
				template.StartDate = XmlUtils.SafeGetAttribute(templateNode, "sendDate", template.StartDate);
				template.EndDate = XmlUtils.SafeGetAttribute(templateNode, "endDate", template.EndDate);
				template.ServerTimeStamp = ts;
				// Any exception while reading or assigning the version clears it to an empty
				// string instead of aborting the whole update.
				try
				{
					template.CurrentVersion = XmlUtils.SafeGetAttribute(templateNode, "version", template.CurrentVersion);
				}
				catch (Exception)
				{
					template.CurrentVersion = "";
				}
			}
			// Files are walked even when the template header was not newer, because each file and
			// version carries its own timestamp.
			foreach (XElement fileNode in templateNode.Elements("templateFile"))
			{
				_ProcessTemplateFileUpdate(template, fileNode, upi);
			}
		}

		private void _ProcessTemplateFileUpdate(Template template, XElement fileNode, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(fileNode, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			// Files are matched by Guid only within this template's Files collection.
			TemplateFile templateFile = template.Files.FirstOrDefault(x => x.Guid == guid);
			if (templateFile == null)
			{
				// Создаем новый шаблон.
				templateFile = new TemplateFile(template.Session) {Guid = guid};
				template.Files.Add(templateFile);
			}
			// Проверяем время последней модификации.
			long ts = XmlUtils.SafeGetAttribute(fileNode, "timestamp", 0L);
			if (templateFile.ServerTimeStamp < ts)
			{
				var fileType = XmlUtils.SafeGetAttribute(fileNode, "fileType", templateFile.FileType);
				// An unknown type becomes "OTHR". An absent attribute falls back to the current
				// FileType, which goes through the same check.
				templateFile.FileType = FileTypes.All.Contains(fileType) ? fileType : "OTHR";
				templateFile.Comments = XmlUtils.SafeGetAttribute(fileNode, "comments", templateFile.Comments);
				// Unlike the other fields, this one has no fallback: only the exact value "Y"
				// gives true, and an absent or different value resets it to false.
				templateFile.IsGeneric = XmlUtils.SafeGetAttribute(fileNode, "isGeneric", string.Empty) == "Y";
				templateFile.ServerTimeStamp = ts;
			}
			foreach (XElement versionNode in fileNode.Elements("file"))
			{
				 _ProcessTemplateFileVersionUpdate(templateFile, versionNode, upi);
			}
		}

		private void _ProcessTemplateFileVersionUpdate(TemplateFile templateFile, XElement fileNode, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(fileNode, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			// Versions are matched by Guid within this template file only.
			FileVersion fileVersion = templateFile.FileVersions.FirstOrDefault(x => x.Guid == guid);
			if (fileVersion == null)
			{
				// Создаем новую версию файла.
				fileVersion = new FileVersion(templateFile.Session) {Guid = guid};
				templateFile.FileVersions.Add(fileVersion);
			}
			// Проверяем время последней модификации.
			long ts = XmlUtils.SafeGetAttribute(fileNode, "timestamp", 0L);
			if (fileVersion.ServerTimeStamp < ts)
			{
				fileVersion.FileName = XmlUtils.SafeGetAttribute(fileNode, "fileName", fileVersion.FileName);
				fileVersion.MimeType = XmlUtils.SafeGetAttribute(fileNode, "fileMime", fileVersion.MimeType);
				fileVersion.FileLength = XmlUtils.SafeGetAttribute(fileNode, "fileLength", fileVersion.FileLength);
				var fileVersionStatus = XmlUtils.SafeGetAttribute(fileNode, "fileStatus", fileVersion.Status);
				// A status not listed in FileVersionStatuses.All is stored as an empty string.
				fileVersion.Status = FileVersionStatuses.All.Contains(fileVersionStatus) ? fileVersionStatus : "";
				int ver = XmlUtils.SafeGetAttribute(fileNode, "version", fileVersion.Version);
				// ver is compared with the old Version before it is overwritten below. Only a
				// higher server version drops the cached content from both the persistent and the
				// transfer stores and clears IsContentLoaded, so the content has to be loaded
				// again.
				if (ver > fileVersion.Version)
				{
					// Файл на сервере обновился, следует удалить локальный кэш.
					_fileStoreRepository.PersistentFileStore.Delete(fileVersion.Guid);
					fileVersion.IsContentLoaded = false;
					_fileStoreRepository.TranferFileStore.Delete(fileVersion.Transfer.Guid);
					fileVersion.PurgeFile();
				}
				fileVersion.Version = ver;
				// The file date is derived from the same timestamp that gated the update.
				fileVersion.FileDate = Utils.FromTicks(ts);
				fileVersion.ServerTimeStamp = ts;
			}
			foreach (XElement stateNode in fileNode.Elements("state"))
			{
				_ProcessFileStateHistoryUpdate(fileVersion, stateNode, upi);
			}
		}

		private void _ProcessFileStateHistoryUpdate(FileVersion fileVersion, XElement node, UpdateProcessInfo upi)
		{
			// Each state node always adds a new history entry, with no lookup for an existing one.
			var stateHistory = new FileStateHistory(fileVersion.Session);
			fileVersion.StateHistory.Add(stateHistory);
			stateHistory.State = XmlUtils.SafeGetAttribute(node, "value", stateHistory.State);
			// Without a timestamp attribute the entry's own current StateDate ticks are used.
			stateHistory.StateDate = Utils.FromTicks(XmlUtils.SafeGetAttribute(node, "timestamp", stateHistory.StateDate.Ticks));
			stateHistory.Comments = XmlUtils.SafeGetAttribute(node, "comments", stateHistory.Comments);

			// A notification is queued only inside a transaction, when the version belongs to a
			// response file of a request that is not "CNCL", upi.InitialTimestamp is non-zero, and
			// the state is one of "RJCT", "APPR" or "ERRS".
			if (stateHistory.Session.InTransaction)
			{
				// A version with no ResponseFile yields a null request here, and no notification
				// is queued.
				var request = stateHistory.FileVersion.ResponseFile?.Response.Request;
				if (request != null && request.RequestStatus != "CNCL"
				    && upi.InitialTimestamp != 0 && stateHistory.State.In("RJCT", "APPR", "ERRS"))
				{
					upi.FileStatesNotifications.Items.Add(stateHistory);
				}
			}
		}

		private void _ProcessResponseUpdate(Request request, XElement node, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(node, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			Response response = request.Responses.FirstOrDefault(x => x.Guid == guid);
			if (response == null)
			{
				// Создаем новый ответ
				response = new Response(request.Session) {Request = request, Guid = guid, UserLogin = Login};
				request.Responses.Add(response);
			}

			// Проверяем время последней модификации.
			long ts = XmlUtils.SafeGetAttribute(node, "timestamp", 0L);
			if (response.ServerTimeStamp < ts)
			{
				response.Comments = XmlUtils.SafeGetAttribute(node, "comments", response.Comments);
				// The status is read before _UpdateResponder but only validated and stored after
				// it. A value outside AskForRespondStatuses.All becomes an empty string.
				var askForRespondStatus = XmlUtils.SafeGetAttribute(node, "askForRespondStatus", response.AskForRespondStatus);
				_UpdateResponder(response, node);
				response.AskForRespondStatus = AskForRespondStatuses.All.Contains(askForRespondStatus)
					? askForRespondStatus
					: "";
				response.ServerTimeStamp = ts;
			}

			foreach (XElement fileNode in node.Elements("responseFile"))
			{
				_ProcessResponseFileUpdate(response, fileNode, upi);
			}

			// Изменяем статус ответа.
			response.AdjustState(false);
		}

		private void _ProcessResponseFileUpdate(Response response, XElement node, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(node, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			ResponseFile responseFile = response.Files.FirstOrDefault(x => x.Guid == guid);
			if (responseFile == null)
			{
				// Создаем новый файл ответа
				responseFile = new ResponseFile(response.Session) {Guid = guid};
				response.Files.Add(responseFile);
				// Создаем привязку к шаблону
				var templateId = XmlUtils.SafeGetAttribute(node, "templateId", string.Empty);
				// The template binding is made only when the file is created. A later change of
				// templateId is not applied, and an unknown id leaves the file unbound.
				response.Request.Templates.Lookup(templateId)?.ResponseFiles.Add(responseFile);
			}

			// Проверяем время последней модификации.
			long ts = XmlUtils.SafeGetAttribute(node, "timestamp", 0L);
			if (responseFile.ServerTimeStamp < ts)
			{
				var fileTypeAttr = XmlUtils.SafeGetAttribute(node, "fileType", responseFile.FileType);
				// An unknown file type falls back to "OTHR", as it does for template files.
				responseFile.FileType = FileTypes.All.Contains(fileTypeAttr) ? fileTypeAttr : "OTHR";
				responseFile.Comments = XmlUtils.SafeGetAttribute(node, "comments", responseFile.Comments);
				responseFile.ServerTimeStamp = ts;
			}

			foreach (XElement versionNode in node.Elements("file"))
			{
				_ProcessResponseFileVersionUpdate(responseFile, versionNode, upi);
			}
		}

		private void _ProcessResponseFileVersionUpdate(ResponseFile responseFile, XElement node, UpdateProcessInfo upi)
		{
			var guid = XmlUtils.SafeGetAttribute(node, "id", string.Empty);
			if (string.IsNullOrEmpty(guid)) return;

			FileVersion version = responseFile.FileVersions.FirstOrDefault(x => x.Guid == guid);
			if (version == null)
			{
				// Создаем новую версию файла
				version = new FileVersion(responseFile.Session) {Guid = guid};
				responseFile.FileVersions.Add(version);
			}

			// Проверяем время последней модификации.
			long ts = XmlUtils.SafeGetAttribute(node, "timestamp", version.ServerTimeStamp);
			if (version.ServerTimeStamp < ts)
			{
				version.FileName = XmlUtils.SafeGetAttribute(node, "fileName", version.FileName);
				version.MimeType = XmlUtils.SafeGetAttribute(node, "fileMime", version.MimeType);
				version.FileLength = XmlUtils.SafeGetAttribute(node, "fileLength", version.FileLength);
				// Response file versions take the new version number without purging any cached
				// content and without reading a status.
				version.Version = XmlUtils.SafeGetAttribute(node, "version", version.Version);
				version.FileDate = Utils.FromTicks(ts);
				version.ServerTimeStamp = ts;
			}

			foreach (XElement stateNode in node.Elements("state"))
			{
				_ProcessFileStateHistoryUpdate(version, stateNode, upi);
			}
		}

		private void _UpdateResponder(Response response, XElement node)
		{
			// With a userGuid present, the responder fields are refreshed and login and name keep
			// their old values when absent. Otherwise ResponderGuid is set to Guid.Empty in "D"
			// format and login and name are left unchanged.
			var guid = XmlUtils.SafeGetAttribute(node, "userGuid", string.Empty);
			if (!Utils.IsEmpty(guid))
			{
				response.ResponderGuid = guid;
				response.ResponderLogin = XmlUtils.SafeGetAttribute(node, "userCode", response.ResponderLogin);
				response.ResponderName = XmlUtils.SafeGetAttribute(node, "userName", response.ResponderName);
			}
			else
				response.ResponderGuid = Guid.Empty.ToString("D");
		}

		public Ticket StartFileDownload(string fileId, int desiredPartSize)
		{
			try
			{
				// A malformed fileId makes the Guid constructor throw a FormatException, which
				// none of the handlers below catch. The finally block closes the channel on every
				// outcome.
				return TemplateManagerService.StartTransferFromServer(_sessionKey, new Guid(fileId), desiredPartSize);
			}
			catch (FaultException<CommonService.CertificateInvalidFault> fault)
			{
				// Each fault handler rethrows only the detail message as a plain Exception, so
				// callers no longer see the fault type.
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			finally
			{
				_CloseChannel(TemplateManagerService.InnerChannel);
			}
		}

		public bool DownloadFilePart(Ticket ticket, int partNumber, out byte[] buffer)
		{
			try
			{
				var data = new TransferingData();
				// data is passed by ref through InvokeWithProxyPreAuthentificate, and the part
				// arrives in data.Data. The channel is closed only when the call returns normally.
				InvokeWithProxyPreAuthentificate(service => service.ITemplateManager_GetPart(_sessionKey, ticket, partNumber, ref data));
				_CloseChannel(TemplateManagerService.InnerChannel);

				buffer = data.Data;
				// This exception is not a FaultException, so it leaves the method uncaught instead
				// of returning false.
				if (buffer == null) throw new Exception("Сервер не вернул данные по файлу.");
				return true;
			}
			catch (FaultException<CommonService.TicketExpiredFault>)
			{
				// An expired ticket is reported as false with a null buffer, not as an exception.
				buffer = null;
				return false;
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
		}

		public bool EndFileDownload(Ticket ticket, out byte[] buffer)
		{
			try
			{
				buffer = TemplateManagerService.EndTransferFromServer(_sessionKey, ticket);
				_CloseChannel(TemplateManagerService.InnerChannel);
				// A null result from EndTransferFromServer throws, while an expired ticket returns
				// false with a null buffer.
				if (buffer == null) throw new Exception("Сервер не вернул данные по подписи файла.");
				return true;
			}
			catch (FaultException<CommonService.TicketExpiredFault>)
			{
				buffer = null;
				return false;
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
		}

		/// <summary>
		/// Создает на сервере новый ответ и связанные с ним сущности версии файла.
		/// </summary>
		/// <param name="responseInfo">Данные, необходимые для создания ответа.</param>
		/// <returns>Время модификации новосозданного ответа на сервере.</returns>
		public long UploadResponse(ResponseInfo responseInfo)
		{
			try
			{
				// Returns the server's value for the saved response, and the channel is closed
				// only on success.
				var result = TemplateManagerService.SaveResponse(_sessionKey, responseInfo);
				_CloseChannel(TemplateManagerService.InnerChannel);
				return result;
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
		}

		public StartTransferInfo StartFileUpload(ResponseFileInfo responseFileInfo, byte[] fileHash, Dictionary<string, string> auxiliaryParams)
		{
			try
			{
				// Starts an upload with the file info and hash and returns the server's transfer
				// info. auxiliaryParams is not sent.
				var result = TemplateManagerService.StartTransferToServer(_sessionKey, responseFileInfo, fileHash);
				_CloseChannel(TemplateManagerService.InnerChannel);
				return result;
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
		}

		public bool UploadFilePart(Ticket ticket, byte[] data)
		{
			try
			{
				// Only TicketExpiredFault is handled here and gives false. Any other fault
				// propagates as a FaultException.
				InvokeWithProxyPreAuthentificate(service => service.ITemplateManager_AppendPart(_sessionKey, ticket, data));
				_CloseChannel(TemplateManagerService.InnerChannel);
				return true;
			}
			catch (FaultException<CommonService.TicketExpiredFault>)
			{
				return false;
			}
		}

		public bool EndFileUpload(Ticket ticket, byte[] signature, out bool fileCurrupted, out string claimCheck, out byte[] ccSignature)
		{
			// The out values get defaults first, so every return path leaves them defined. On any
			// fault ccSignature stays an empty array.
			fileCurrupted = false;
			claimCheck = string.Empty;
			ccSignature = new byte[] {};
			try
			{
				// The ticket's hash bytes become uppercase hex, for example {0x0A, 0xFF} gives
				// "0AFF". This string is later compared exactly with each "md5" attribute.
				var fileHash = string.Concat(ticket.FileHash.Select(e => e.ToString("X2")));
				var claimCheckResult = TemplateManagerService.EndTransferToServer(_sessionKey, ticket, signature);
				_CloseChannel(TemplateManagerService.InnerChannel);

				var ccData = claimCheckResult.Item1;
				// Item1 holds the compressed claim check and Item2 its signature. ccSignature is
				// set before the length check, so a false return on empty data still hands the
				// signature back.
				var ccSign = ccSignature = claimCheckResult.Item2;
				if (ccData.Length == 0) return false;

				// The detached signature is checked against the raw compressed bytes before they
				// are decompressed and parsed.
				CryptoHelper.VerifyDetachedSignature(ccData, ccSign);

				var xml = Utils.DecompressString(ccData);
				claimCheck = xml;
				var claimCheckXml = XDocument.Parse(xml);

				var sdErrorFlag = true;
				if (claimCheckXml.Root != null && claimCheckXml.Root.HasElements)
				{
					var reference = from el in claimCheckXml.Root.Elements("signedDocument")
									where XmlUtils.SafeGetAttribute(el, "md5", string.Empty) == fileHash
									select el;
					sdErrorFlag = !reference.Any();
				}
				// A missing root, a root without children, or no "signedDocument" matching the
				// hash only shows a warning. The method still returns true.
				if (sdErrorFlag)
				{
					MsgBox.ShowWarningBox(null, "Квитанция не содержит сведений о переданных документах. Доставка не гарантирована.");
				}
				return true;
			}
			catch (FaultException<CommonService.TicketExpiredFault>)
			{
				return false;
			}
			catch (FaultException<CommonService.FileCorruptedFault>)
			{
				// A corrupted file is reported through the out flag with a true return, so callers
				// must check fileCurrupted as well as the result.
				fileCurrupted = true;
				return true;
			}
			catch (FaultException<CommonService.ServiceFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
			catch (FaultException<CommonService.SecurityFault> fault)
			{
				throw new Exception(fault.Detail.Message);
			}
		}

		private void _AddRequestToNotificationAlert(NotificationAlert<Request> newRequestsNotification, NotificationAlert<Request> newTemplateBlankNotification, Request request, string requestKind)
		{
			// Kind "RQST" goes to the new requests alert and "TSET" to the template blank alert.
			// Any other kind is ignored.
			if (requestKind == "RQST")
			{
				newRequestsNotification.Items.Add(request);
			}
			else if (requestKind == "TSET")
			{
				newTemplateBlankNotification.Items.Add(request);
			}
		}

		private void _AddRequestDataToNotificationAlert(NotificationAlert<Request> newRequestsNotification, NotificationAlert<Request> newTemplateBlankNotification, Request request)
		{
			// The entry equal to request is replaced in place with the given instance. The
			// requests list is checked first, so only it is touched when both lists contain the
			// request.
			if (newRequestsNotification.Items.Contains(request))
			{
				newRequestsNotification.Items[newRequestsNotification.Items.IndexOf(request)] = request;
			}
			else if (newTemplateBlankNotification.Items.Contains(request))
			{
				newTemplateBlankNotification.Items[newTemplateBlankNotification.Items.IndexOf(request)] = request;
			}
		}

		/// <summary>
		/// Удаляет запрос из списка уведомлений, если срок ответа на него ещё не наступил
		/// или уже истёк, запрос отменён или на него уже есть ответы.
		/// </summary>
		private void _AdditionalNotificationsAlertHandle(NotificationAlert<Request> newRequestsNotification, Request request)
		{
			var reqIndex = newRequestsNotification.Items.IndexOf(request);
			if (reqIndex != -1)
			{
				var rq = newRequestsNotification.Items[reqIndex];
				// The response window opens PeriodFirstDayDate plus DayPeriodStart minus one days,
				// with 0 treated as 1. For example, a first day of the 1st with DayPeriodStart 5
				// opens on the 5th. SysTime minus its TimeOfDay is today's midnight, so a period
				// ending before today is dropped.
				if (rq.PeriodFirstDayDate.AddDays((rq.DayPeriodStart == 0 ? 1 : rq.DayPeriodStart) - 1) > SysDate ||
				    rq.PeriodEndDate < SysTime.Subtract(SysTime.TimeOfDay) ||
				    rq.RequestStatus == "CNCL" ||
				    rq.Responses.Count > 0)
				{
					newRequestsNotification.Items.Remove(rq);
				}
			}
		}

		private List<AlertInfo> _GetRequestsAlertInfo(NotificationAlert<Request> newRequestsNotification)
		{
			var result = new List<AlertInfo>();
			// Builds one alert per pending request, using the notification caption, the server
			// name with the quoted request name as text, and the request as Tag for later
			// handling.
			result.AddRange(from rq in newRequestsNotification.Items
							select new AlertInfo(newRequestsNotification.Caption, ServerName + ", \"" + rq.Name + "\"")
							{
								Image = Properties.Resources.files_up_64,
								Tag = rq
							});
			return result;
		}

		private List<AlertInfo> _GetTemplateBlanksAlertInfo(NotificationAlert<Request> newTemplateBlankNotification)
		{
			var result = new List<AlertInfo>();
			// Same shape as the request alerts, but with a different image for template blank
			// requests.
			foreach (var rq in newTemplateBlankNotification.Items)
			{
				var capt = ServerName + ", \"" + rq.Name + "\"";
				var alert = new AlertInfo(newTemplateBlankNotification.Caption, capt)
				{
					Image = Properties.Resources.files_down_64,
					Tag = rq
				};
				result.Add(alert);
			}
			return result;
		}

		private List<AlertInfo> _GetNewResponseStatesAlertInfo(NotificationAlert<FileStateHistory> newFileStatesNotification)
		{
			var result = new List<AlertInfo>();

			// для каждого запроса создаем сообщение о только последнем статусе файла ответа
			foreach (var resp in _GetLatestResponses(newFileStatesNotification.Items).Where(resp => resp.State.In("APPR",
				"ERRS", "RJCT")))
			{
				var req = resp.Request;

				if (req != null)
				{
					// The caption embeds bold and color tags: green for "APPR" and red for "ERRS"
					// or "RJCT". It also says whether the request is a query or a report and
					// appends the response's state comment.
					var capt = ServerName + ", <b><color=" + (resp.State == "APPR" ? "0, 140, 0" : "255, 0, 0") + ">" +
					           resp.GetStateName("регулятором") + "</color></b>: " +
					           (req.IsRequest ? "запрос" : "отчет") + " \"" + req.Name + "\", \"" +
					           resp.StateComment + "\"";
					var alert = new AlertInfo(newFileStatesNotification.Caption, capt)
					{
						Image =
							(resp.State == "APPR"
								? Properties.Resources.response_accepted_32
								: Properties.Resources.response_rejected_32),
						Tag = resp
					};

					result.Add(alert);
				}
			}

			return result;
		}

		/// <summary>
		/// Collects distinct responses in order of first appearance and skips states whose version
		/// has no response file. For example, states on responses 1, 2 and 1 give [1, 2].
		/// </summary>
		private IEnumerable<Response> _GetLatestResponses(IEnumerable<FileStateHistory> states)
		{
			var result = new List<Response>();

			foreach (var state in states)
			{
				var fileVersion = state.FileVersion;
				var response = fileVersion?.ResponseFile?.Response;
				if (response != null)
				{
					if (!result.Contains(response))
					{
						result.Add(response);
					}
				}
			}

			return result;
		}
	}
}
