/*
 * Merges server-sent XML into local XPO objects, moves files to and from the server, and builds
 * alert pop-ups for new requests, norm documents and response-state changes. Responses are merged
 * as a chain: response, then response file, then file version, then state history. Norm documents
 * are merged as document, then attached file. Each level finds its object by the node's id
 * attribute, creates it if absent, overwrites fields only when the node's timestamp is newer,
 * commits, then walks its child nodes. Norm-document updates run as a background task guarded by
 * _getNormDocUpdatesAsyncTask, which the completion callback clears. The transfer methods rethrow
 * WCF fault details as plain exceptions, and most of them report an expired ticket by returning
 * false.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.API.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Helpers;
using System.Xml;
using DevExpress.XtraBars.Alerter;

namespace DRAMEVAN.Reporting.Client.API
{
    public abstract partial class RemoteServerBase
    {
        #region Методы


        /// <summary>
        /// Merges one response node into the request's Responses, matched by id. It then merges
        /// every responseFile child and recomputes the response state, so the caller only hands
        /// over the request and the node.
        /// </summary>
        private void _ProcessResponseUpdate( Request request, SafeXmlNode node, UpdateProcessInfo upi )
        {
            var responseGuid = node.ToString( "./@id" );
            var response = request.Responses.Lookup( responseGuid );
            if( response == null )
            {
                // The new response is built on the request's own session, so it joins the same
                // unit of work as its parent request.
                response = new Response( request.Session )
                               {
                                   Guid = responseGuid,
                               };
                request.Responses.Add( response );
            }
            var timestamp = node.ToInt64( "./@timestamp" );
            // The comparison is strict. With a stored 500 and a node timestamp of 500, the fields
            // stay as they are; with 501 they are overwritten. The child files are merged in both
            // cases.
            if( response.ServerTimeStamp < timestamp )
            {
                response.Comments = node.ToString( "./@comments" );
                var askStatus = node.ToString( "./@askForRespondStatus" );
                var userGuid = node.ToString( "./@userGuid" );
                _UpdateResponder( response, node );
                // An ask-for-respond status outside AskForRespondStatuses.All is stored as an
                // empty string, not as the raw value.
                if( AskForRespondStatuses.All.Contains( askStatus ) )
                {
                    response.AskForRespondStatus = askStatus;
                }
                else
                {
                    response.AskForRespondStatus = "";
                }
                // The timestamp is written after the fields, so the stored value marks the server
                // version these fields came from.
                response.ServerTimeStamp = timestamp;
            }
            // Commits the response's own changes before its files are walked, and only if the
            // session has an open transaction.
            if( response.Session.InTransaction ) response.Session.CommitTransaction();

            var nlFiles = node.SelectNodes( "./responseFile" );
            for( int i = 0; i < nlFiles.Count; i++ )
            {
                SafeXmlNode nodeFile = new SafeXmlNode( nlFiles[ i ] );
                _ProcessResponseFileUpdate( response, nodeFile, upi );
            }
            // Runs after every file node has been merged, so it works on the updated set of files,
            // versions and states.
            response.AdjustState();

            // A second commit persists whatever the file merges and AdjustState left in the
            // transaction.
            if( response.Session.InTransaction ) response.Session.CommitTransaction();
        }

        /// <summary>
        /// Merges one responseFile node into response.Files and then merges its file-version
        /// children. A file is linked to a template of the parent request only when the file is
        /// first created. A templateId that changes on a later update is therefore not applied. An
        /// id with no matching template leaves the file unlinked.
        /// </summary>
        private void _ProcessResponseFileUpdate( Response response, SafeXmlNode node, UpdateProcessInfo upi )
        {
            var responseFileGuid = node.ToString( "./@id" );
            var responseFile = response.Files.Lookup( responseFileGuid );
            if( responseFile == null )
            {
                responseFile = new ResponseFile( response.Session )
                                   {
                                       Guid = responseFileGuid,
                                   };
                response.Files.Add( responseFile );

                var templateId = node.ToString( "./@templateId" );
                var template = response.Request.Templates.Lookup( templateId );
                if( template != null )
                {
                    template.ResponseFiles.Add( responseFile );
                }
            }
            var timestamp = node.ToInt64( "./@timestamp" );
            if( responseFile.ServerTimeStamp < timestamp )
            {
                var fileType = node.ToString( "./@fileType" );
                // A file type not listed in FileTypes.All is stored as "OTHR".
                if( FileTypes.All.Contains( fileType ) )
                {
                    responseFile.FileType = fileType;
                }
                else
                {
                    responseFile.FileType = "OTHR";
                }
                responseFile.Comments = node.ToString( "./@comments" );

                responseFile.ServerTimeStamp = timestamp;
            }
            if( responseFile.Session.InTransaction ) responseFile.Session.CommitTransaction();

            // The child nodes named "file" are the versions of this response file. Each one goes
            // to the version merge.
            var nlFileVersions = node.SelectNodes( "./file" );
            for( int i = 0; i < nlFileVersions.Count; i++ )
            {
                SafeXmlNode nodeFileVersion = new SafeXmlNode( nlFileVersions[ i ] );
                _ProcessResponseFileVersionUpdate( responseFile, nodeFileVersion, upi );
            }
        }

        /// <summary>
        /// Merges one file version, matched by id, and then passes each of its state child nodes,
        /// together with upi, to the state-history merge. The state children are processed even
        /// when the version's own timestamp is not newer.
        /// </summary>
        private void _ProcessResponseFileVersionUpdate( ResponseFile responseFile, SafeXmlNode node, UpdateProcessInfo upi )
        {
            var fileVersionGuid = node.ToString( "./@id" );
            var fileVersion = responseFile.FileVersions.Lookup( fileVersionGuid );
            if( fileVersion == null )
            {
                fileVersion = new FileVersion( responseFile.Session )
                                  {
                                      Guid = fileVersionGuid,
                                  };
                responseFile.FileVersions.Add( fileVersion );
            }
            var timestamp = node.ToInt64( "./@timestamp" );
            if( fileVersion.ServerTimeStamp < timestamp )
            {
                fileVersion.FileName = node.ToString( "./@fileName" );
                fileVersion.MimeType = node.ToString( "./@fileMime" );
                fileVersion.FileLength = node.ToInt64( "./@fileLength" );
                fileVersion.Version = node.ToInt32( "./@version" );
                // The file date is not a separate attribute. It is derived from the same server
                // timestamp through Utils.FromUtcTicks.
                fileVersion.FileDate = Utils.FromUtcTicks( timestamp );
                fileVersion.ServerTimeStamp = timestamp;
            }
            if( fileVersion.Session.InTransaction ) fileVersion.Session.CommitTransaction();

            var nlStateHistoryItems = node.SelectNodes( "./state" );
            for( int i = 0; i < nlStateHistoryItems.Count; i++ )
            {
                SafeXmlNode nodeStateHistoryItem = new SafeXmlNode( nlStateHistoryItems[ i ] );
                _ProcessFileStateHistoryUpdate( fileVersion, nodeStateHistoryItem, upi );
            }
        }

        /// <summary>
        /// Copies the responder identity from the node. With a non-empty userGuid, the GUID, login
        /// and name are all taken from the node. Otherwise only ResponderGuid is reset, to
        /// Guid.Empty in "D" format, and the login and name keep their previous values.
        /// </summary>
        private void _UpdateResponder( Response response, SafeXmlNode node )
        {
            string responderGuid = node.ToString( @"./@userGuid" );
            if( !responderGuid.IsEmpty() )
            {
                response.ResponderGuid = responderGuid;
                response.ResponderLogin = node.ToString( @"./@userCode" );
                response.ResponderName = node.ToString( @"./@userName" );
            } else
            {
                response.ResponderGuid = Guid.Empty.ToString( "D" );
            }
        }
        #endregion
        #region IRemoteDataAcess

        #region Файлы

        /// <summary>
        /// Opens a download session for a file and returns the server's ticket, which the part and
        /// end calls need. fileID must be GUID text: the Guid constructor throws FormatException
        /// for anything else, and that exception is not caught here.
        /// </summary>
        public Ticket StartFileDownload( String fileID, int desiredPartSize )
        {
            try
            {
                return TemplateManagerService.StartTransferFromServer( _sessionKey, new Guid( fileID ),
                    desiredPartSize );
            }
            catch( FaultException<CertificateInvalidFault> ex ) 
            {
                // Only the fault detail's message is kept. The original fault type is lost to
                // callers, who see a plain Exception.
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } 
        }

        /// <summary>
        /// Fetches one numbered part of a download started with StartFileDownload. An expired
        /// ticket gives false and a null buffer. Other faults, and a reply without data, throw.
        /// </summary>
        public bool DownloadFilePart( Ticket ticket, int partNumber, out byte[] buffer )
        {
            try
            {
                var data = new TransferingData();
                // The service fills the TransferingData passed by reference. Its Data property
                // becomes the output buffer.
                TemplateManagerService.GetPart( _sessionKey, ticket, partNumber, ref data );
                _CloseChannel( TemplateManagerService.InnerChannel );
                buffer = data.Data;
                // This exception is a plain Exception raised inside the try block. None of the
                // fault handlers match it, so it reaches the caller unchanged.
                if( buffer == null )
                {
                    throw new Exception("Сервер не вернул данные по файлу.");
                }
                return true;
            }
            catch( FaultException<TicketExpiredFault> )
            {
                buffer = null;
                return false;
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } 
        }

        /// <summary>
        /// Finishes a download ticket and returns the final buffer from EndTransferFromServer. As
        /// with the parts, ticket expiry gives false, and a null buffer or a service or security
        /// fault throws.
        /// </summary>
        public bool EndFileDownload( Ticket ticket, out byte[] buffer )
        {
            try
            {
                buffer = TemplateManagerService.EndTransferFromServer( _sessionKey, ticket );
                _CloseChannel( TemplateManagerService.InnerChannel );
    
                if( buffer == null )
                {
                    throw new Exception("Сервер не вернул данные по подписи файла.");
                }
                return true;
            }
            catch( FaultException<TicketExpiredFault> )
            {
                buffer = null;
                return false;
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } 
        }

        /// <summary>
        /// Sends the response metadata and returns the long value from SaveResponse unchanged. Only
        /// service and security faults are rewrapped.
        /// </summary>
        public long UploadResponse( ResponseInfo responseInfo )
        {
            try
            {
                long ts = TemplateManagerService.SaveResponse( _sessionKey, responseInfo );
                _CloseChannel( TemplateManagerService.InnerChannel );
                return ts;
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } 
        }


        /// <summary>
        /// Starts an upload for one response file, passing its hash. The returned StartTransferInfo
        /// is what the caller uses for the following part and end calls.
        /// </summary>
        public StartTransferInfo StartFileUpload( ResponseFileInfo responseFileInfo, byte[] fileHash)
        {
            try
            {
                StartTransferInfo begInfo = TemplateManagerService.StartTransferToServer(
                    _sessionKey, responseFileInfo, fileHash );
                _CloseChannel( TemplateManagerService.InnerChannel );
                return begInfo;
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } 
        }

        /// <summary>
        /// Appends one chunk to an upload ticket. Only ticket expiry is handled, as a false result.
        /// Any other fault reaches the caller as its original FaultException type.
        /// </summary>
        public bool UploadFilePart( Ticket ticket, byte[] data )
        {
            try
            {
                TemplateManagerService.AppendPart( _sessionKey, ticket, data );
                _CloseChannel( TemplateManagerService.InnerChannel );
                return true;
            }
            catch( FaultException<TicketExpiredFault> )
            {
                return false;
            }
        }

        /// <summary>
        /// Has three outcomes: true with fileCurrupted false means the upload was accepted, false
        /// means the ticket expired, and true with fileCurrupted true means the server reported the
        /// file as corrupted. Service and security faults throw.
        /// </summary>
        public bool EndFileUpload( Ticket ticket, byte[] signature, out bool fileCurrupted )
        {
            // Assigned before the try block so that the out parameter has a value on every return
            // path.
            fileCurrupted = false;
            try
            {
                TemplateManagerService.EndTransferToServer( _sessionKey, ticket, signature );
                _CloseChannel( TemplateManagerService.InnerChannel );
            
                return true;
            }
            catch( FaultException<TicketExpiredFault> )
            {
                return false;
            }
            catch(FaultException<FileCorruptedFault>)
            {
                // A corrupted file still returns true, so callers must check fileCurrupted and not
                // only the return value.
                fileCurrupted = true;
                return true;
            } catch( FaultException<ServiceFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            } catch( FaultException<SecurityFault> ex )
            {
                throw new Exception(ex.Detail.Message);
            }
        }

        #endregion


        /// <summary>
        /// Routes a request by its kind code: "RQST" goes to the new-requests alert and "TSET" to
        /// the template-blank alert. Any other kind, including null, is ignored.
        /// </summary>
        private void _AddRequestToNotificationAlert( NotificationAlert<Request> newRequestsNotification, NotificationAlert<Request> newTemplateBlankNotification,
                                             Request request, string requestKind )
        {
            if( requestKind == "RQST" )
            {
                newRequestsNotification.Items.Add( request );
            }
            else
                if( requestKind == "TSET" )
                {
                    newTemplateBlankNotification.Items.Add( request );
                }
        }

        /// <summary>
        /// Replaces the matching entry with the given request object. The requests list is checked
        /// first, so a request found there is never looked up in the template-blank list. A request
        /// in neither list changes nothing.
        /// </summary>
        private void _AddRequestDataToNotificationAlert( NotificationAlert<Request> newRequestsNotification, NotificationAlert<Request> newTemplateBlankNotification,
                                                            Request request )
        {
            if( newRequestsNotification.Items.Contains( request ) )
            {
                newRequestsNotification.Items[ newRequestsNotification.Items.IndexOf( request ) ] = request;
            }
            else
                if( newTemplateBlankNotification.Items.Contains( request ) )
                {
                    newTemplateBlankNotification.Items[ newTemplateBlankNotification.Items.IndexOf( request ) ] = request;
                }
        }

        /// <summary>
        /// Drops a request from the new-requests alert when it no longer needs attention. Only the
        /// new-requests list is touched.
        /// </summary>
        private void _AdditionalNotificationsAlertHandle( NotificationAlert<Request> newRequestsNotification, NotificationAlert<Request> newTemplateBlankNotification,
                                                            Request request )
        {
            int index = newRequestsNotification.Items.IndexOf( request );
            if( index != -1 )
            {
                Request requestData = newRequestsNotification.Items[ index ];
                // The request is removed if its start day is after today, its end date is before
                // today, it is cancelled, or it already has responses. The start day is
                // PeriodFirstDayDate plus DayPeriodStart minus one, with 0 treated as 1. With
                // DayPeriodStart 5 the start is the fifth day; with 0 or 1 it is the first day.
                // Subtracting TimeOfDay from Now gives today at midnight.
                if( ( requestData.PeriodFirstDayDate.AddDays( ( requestData.DayPeriodStart == 0 ? 1 : requestData.DayPeriodStart ) - 1 ) > DateTime.Today ) ||
                    ( requestData.PeriodEndDate < DateTime.Now.Subtract( DateTime.Now.TimeOfDay ) ) ||
                    ( requestData.RequestStatus == "CNCL" ) ||
                    requestData.Responses.Count > 0 )
                    newRequestsNotification.Items.Remove( requestData );
            }
        }

        /// <summary>
        /// Builds one alert per queued request, using the notification caption, the text `server,
        /// "name"`, the upload icon, and the request as Tag. An empty list gives an empty result.
        /// </summary>
        private List<AlertInfo> _GetRequestsAlertInfo( NotificationAlert<Request> newRequestsNotification )
        {
            List<AlertInfo> requestAlerts = new List<AlertInfo>();
            string alertText = string.Empty;

            foreach( Request requestData in newRequestsNotification.Items )
            {
                // The doubled quotes in the verbatim string put literal quote marks around the
                // request name.
                alertText = string.Format( @"{0}, ""{1}""", ServerName, requestData.Name );
                AlertInfo ai = new AlertInfo( newRequestsNotification.Caption, alertText );
                ai.Image = Resources.files_up_64;
                ai.Tag = requestData;
                requestAlerts.Add( ai );
            }
            return requestAlerts;
        }

        /// <summary>
        /// Does the same as the request alerts but for template blanks, with the download icon
        /// instead.
        /// </summary>
        private List<AlertInfo> _GetTemplateBlanksAlertInfo( NotificationAlert<Request> newTemplateBlankNotification )
        {
            List<AlertInfo> requestAlerts = new List<AlertInfo>();
            string alertText = string.Empty;

            foreach( Request requestData in newTemplateBlankNotification.Items )
            {
                alertText = string.Format( @"{0}, ""{1}""", ServerName, requestData.Name );
                AlertInfo ai = new AlertInfo( newTemplateBlankNotification.Caption, alertText );
                ai.Image = Resources.files_down_64;
                ai.Tag = requestData;
                requestAlerts.Add( ai );
            }
            return requestAlerts;
        }

        /// <summary>
        /// Turns the queued state-history entries into at most one alert per distinct response.
        /// Only the states "APPR", "ERRS" and "RJCT" produce an alert. A response without a Request
        /// is skipped.
        /// </summary>
        private List<AlertInfo> _GetNewResponseStatesAlertInfo( NotificationAlert<FileStateHistory> newFileStatesNotification )
        {
            List<AlertInfo> fileStateAlerts = new List<AlertInfo>();
            string alertText = string.Empty;

            foreach( Response response in _GetLatestResponses( newFileStatesNotification.Items ) )
            {
                if( ( response.State == "APPR" ) ||
                    ( response.State == "ERRS" ) ||
                    ( response.State == "RJCT" ) )
                {
                    Request request = response.Request;
                    if( request != null )
                    {
                        // The b and color tags are alert markup. "APPR" colours the state name
                        // green (0, 140, 0), and "ERRS" or "RJCT" colour it red. The text then
                        // names the request as a query or a report according to IsRequest,
                        // followed by the state comment.
                        alertText = string.Format( @"{0}, <b><color={1}>{2}</color></b>: {3} ""{4}"", ""{5}""",
                            ServerName,
                            ( response.State == "APPR" ) ? "0, 140, 0" : "255, 0, 0",
                            response.GetStateName( "регулятором" ),
                            request.IsRequest ? "запрос" : "отчет",
                            request.Name,
                            response.StateComment );
                        AlertInfo ai = new AlertInfo( newFileStatesNotification.Caption, alertText );
                        ai.Image = ( response.State == "APPR" ) ? Resources.response_accepted_32 : Resources.response_rejected_32;
                        ai.Tag = response;
                        fileStateAlerts.Add( ai );
                    }
                }
           }
            return fileStateAlerts;
        }

        /// <summary>
        /// Follows each state entry up through FileVersion, then ResponseFile, then Response.
        /// Entries with a broken link anywhere in that chain are skipped.
        /// </summary>
        private List<Response> _GetLatestResponses( List<FileStateHistory> states )
        {
            List<Response> responses = new List<Response>();
            foreach( FileStateHistory state in states )
            {
                FileVersion fileVersion = state.FileVersion;
                if( ( fileVersion != null ) && ( fileVersion.ResponseFile != null ) && ( fileVersion.ResponseFile.Response != null ))
                {
                    Response response = fileVersion.ResponseFile.Response;
                    // Duplicates are dropped, and the order keeps the first time each response is
                    // seen. Contains makes this quadratic in the number of states.
                    if( !responses.Contains( response ) )
                    {
                        responses.Add( response );
                    }
                }
            }
            return responses;
        }

        /// <summary>
        /// Sends the new-request, template-blank and file-state alerts to AlertsManager.Global in
        /// that order, so they appear grouped by kind.
        /// </summary>
        private void _AddAlerts( UpdateProcessInfo upi )
        {
            List<AlertInfo> requestAlerts = _GetRequestsAlertInfo( upi.RequestsNotificaions );
            List<AlertInfo> templateBlankAlerts = _GetTemplateBlanksAlertInfo( upi.TemplateBlanksNotificaions );
            List<AlertInfo> newFileStateAlerts = _GetNewResponseStatesAlertInfo( upi.FileStatesNotifications );

            if( requestAlerts.Count > 0 )
            {
                foreach( AlertInfo ai in requestAlerts )
                {
                    AlertsManager.Global.AddAlert( ai );
                }
            }

            if( templateBlankAlerts.Count > 0 )
            {
                foreach( AlertInfo ai in templateBlankAlerts )
                {
                    AlertsManager.Global.AddAlert( ai );
                }
            }

            if( newFileStateAlerts.Count > 0 )
            {
                foreach( AlertInfo ai in newFileStateAlerts )
                {
                    AlertsManager.Global.AddAlert( ai );
                }
            }
        }

        /// <summary>
        /// Releases the loading lock when the XPO event fires. Monitor.Exit throws
        /// SynchronizationLockException if the calling thread does not hold the lock.
        /// </summary>
        private void _OnLongRequestsLoadingCompleted( object sender, ObjectManipulationEventArgs args )
        {
            System.Threading.Monitor.Exit( _longXpoRequestsLoadingLock );
        }

        /// <summary>
        /// Releases the saving lock in the same way, with the same thread-ownership requirement
        /// from Monitor.Exit.
        /// </summary>
        private void _OnLongRequestsSavingCompleted( object sender, ObjectManipulationEventArgs args )
        {
            System.Threading.Monitor.Exit( _longXpoRequestsSavingLock );
        }

        /// <summary>
        /// Requests norm-document changes since LastNormDocUpdateTimeStamp, and only while
        /// connected. A non-null _getNormDocUpdatesAsyncTask means a check is already running, and
        /// the call then does nothing.
        /// </summary>
        public void GetNormDocUpdatesAsync()
        {
            if( IsConnected )
            {
                var par = new Dictionary<string, string>();
                par.Add( "RequestType", "NormDoc" );
                par.Add( "Timestamp", LastNormDocUpdateTimeStamp.ToString() );
                if( _getNormDocUpdatesAsyncTask == null )
                {
                    // The task receives the session key and the parameters as an object array.
                    // _GetNormDocUpdatesAsync reads them back by position: index 0 is the Guid and
                    // index 1 is the dictionary.
                    _getNormDocUpdatesAsyncTask = _BeginTask( _GetNormDocUpdatesAsync, _GetNormDocUpdatesDone, new object[] {_sessionKey, par} );
                }
            }
        }

        /// <summary>
        /// Runs on the task. It fetches the compressed update XML, decompresses it, merges it, and
        /// stores the boolean outcome in taskData.Result. Any exception is logged and stored in
        /// ResultException, and Done is reached on both paths.
        /// </summary>
        private void _GetNormDocUpdatesAsync( TaskData taskData )
        {
            try
            {
                taskData.SetStatus( @"Проверка обновлений..." );
                var par = taskData.Parameters as object[];
                var ui = GeneralManagerService.GeneralGetUpdates( (Guid)par[0], (Dictionary<string, string>)par[1] );
                string xmlUpdates = ui.XmlUpdatesCompressedStream.DecompressString();
                taskData.Result = _ProcessNormDocUpdates( xmlUpdates );
                // Done is called before the channel is closed, so an exception thrown while
                // closing goes into the catch and sets ResultException after the result was
                // already set.
                taskData.Done();
                _CloseChannel( GeneralManagerService.InnerChannel );
            } catch( Exception ex )
            {
                Logger.Application.Error( ex.FormatError( UserLogin ));
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Completion callback of the norm-document task. The task field is cleared first, on
        /// success and on failure alike, so the next call to GetNormDocUpdatesAsync can start a new
        /// check.
        /// </summary>
        private void _GetNormDocUpdatesDone( Object result )
        {
            _getNormDocUpdatesAsyncTask = null;
            var taskData = result as TaskData;
            if( taskData.ResultException == null )
            {
                // The updates event with success is raised only when the merge reported that
                // changes were applied. A check that found nothing still records the check time
                // and clears the status.
                if( SafeConvert.ToBoolean( taskData.Result ) )
                {
                    _OnGotUpdates( true, String.Empty );
                }
                _lastGetNormDocUpdatesTime = DateTime.Now;
                _SetStatus( String.Empty );
            }
            else
            {
                // On failure the last-check time is not updated, and the exception message is
                // passed on with a false success flag.
                _SetStatus( @"Ошибка при проверке наличия обновлений!" );
                _OnGotUpdates( false, taskData.ResultException.Message );
            }
        }


        /// <summary>
        /// Merges one update document and returns true only when it held at least one normDoc node
        /// and the merge committed. Empty XML, zero normDoc nodes, or any error return false. In
        /// all of those cases LastNormDocUpdateTimeStamp is not advanced, even if the root carries
        /// a newer timestamp.
        /// </summary>
        private bool _ProcessNormDocUpdates( string xml )
        {
            if( xml.IsEmpty() )
            {
                return false;
            }
            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it is parsed.
            doc.XmlResolver = null;
            doc.InnerXml = xml;


            var nodeUpdate = new SafeXmlNode( doc.DocumentElement );
            var newTimestamp = nodeUpdate.ToInt64( "./@timestamp" );

            var nl = nodeUpdate.SelectNodes( "./normDoc" );
            if( nl.Count > 0 )
            {
                using( var unitOfWork = _dataAccess.CreateUnitOfWork() )
                {
                    try
                    {
                        // This collection covers the NormDocument objects of this unit of work.
                        // Lookup searches it by GUID, and new documents are added to it.
                        var normDocuments = new XPCollection<NormDocument>( unitOfWork );
                        NotificationAlert<NormDocument> newNormDocsNotification = new NotificationAlert<NormDocument>( "Новый документ" );
                        for( int i = 0; i < nl.Count; i++ )
                        {
                            SafeXmlNode nodeNormDocUpdate = new SafeXmlNode( nl[ i ] );
                            _ProcessNormDocumentUpdate( normDocuments, nodeNormDocUpdate, newNormDocsNotification );
                        }

                        // The whole batch is committed together after every normDoc node has been
                        // merged.
                        if( unitOfWork.InTransaction ) unitOfWork.CommitTransaction();
                        _AddAlerts( newNormDocsNotification );
                    } catch( Exception ex )
                    {
                        Logger.Application.Error( ex.FormatError( UserLogin ));
                        // Rollback errors are swallowed so that the original failure, already
                        // logged, decides the result, which is false.
                        try
                        {
                            unitOfWork.RollbackTransaction();
                        } catch
                        {
                        }
                        return false;
                    }
                }
                // A negative root timestamp is not stored, so the next request reuses the previous
                // timestamp.
                if( newTimestamp >= 0 )
                {
                    LastNormDocUpdateTimeStamp = newTimestamp;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Merges one normDoc node. A "DELD" status deletes a known document and ignores an unknown
        /// one. A new document is queued for the "new document" alert before its fields are filled,
        /// and its queued data is refreshed afterwards. Attached files are merged last.
        /// </summary>
        private void _ProcessNormDocumentUpdate( XPCollection<NormDocument> normDocuments, SafeXmlNode node, NotificationAlert<NormDocument> newNormDocsNotification )
        {
            var normDocGuid = node.ToString( "./@id" );
            var status = node.ToString( "./@status" );
            var normDoc = normDocuments.Lookup( normDocGuid );
            if( normDoc == null )
            {
                if( status == "DELD" )
                {
                    return;
                }
                normDoc = new NormDocument( normDocuments.Session );
                normDoc.Guid = normDocGuid;
                normDocuments.Add( normDoc );
                _AddNormDocToNotificationAlert( newNormDocsNotification, normDoc );
            }
            // Reached here only for a document that already existed, because an unknown id with
            // "DELD" has already returned. Its files are not visited after the delete.
            if( status == "DELD" )
            {
                normDoc.Delete();
                if( normDoc.Session.InTransaction ) normDoc.Session.CommitTransaction();
                return;
            }
            var timestamp = node.ToInt64( "./@timestamp" );
            if( normDoc.ServerTimeStamp < timestamp )
            {
                // Every updated document is stamped with this connection's server ID and name.
                normDoc.ServerGuid = ServerID;
                normDoc.ServerName = ServerName;
                normDoc.DocTitle = node.ToString( "./@title" );
                normDoc.DocName = node.ToString( "./@name" );
                normDoc.ShortName = node.ToString( "./@shortName" );
                normDoc.DocNumber = node.ToString( "./@number" );
                // The date attributes are parsed with day.month.year order and an hour without a
                // leading zero. isNewDate is the only date read through ToDateTime without a
                // format.
                normDoc.DateSubscription = node.ToDateTimeFormat( "./@dateSubscription", "dd.MM.yyyy H:mm:ss" );
                normDoc.ShortContent = node.ToString( "./@shortContent" );
                normDoc.DateInForce = node.ToDateTimeFormat( "./@dateInForce", "dd.MM.yyyy H:mm:ss" );
                normDoc.DateOutForce = node.ToDateTimeFormat( "./@dateOutForce", "dd.MM.yyyy H:mm:ss" );
                normDoc.IsNewDate = node.ToDateTime( "./@isNewDate" );
                normDoc.IsActual = node.ToInt32( "./@isActual" );
                normDoc.RegulationType = _RegulationTypeDecode( node.ToString( "./@regulationType" ) );
                normDoc.VidType = _VidTypeDecode( node.ToString( "./@vidType" ) );
                normDoc.ServerTimeStamp = timestamp;
            }
            // Runs for every document that was not deleted, even when its timestamp was not newer,
            // so the alert entry always holds the current object.
            _AddNormDocDataToNotificationAlert( newNormDocsNotification, normDoc );
            if( normDoc.Session.InTransaction ) normDoc.Session.CommitTransaction();

            var nlFiles = node.SelectNodes( "./file" );
            for( int i = 0; i < nlFiles.Count; i++ )
            {
                SafeXmlNode nodeNormDocFile = new SafeXmlNode(nlFiles[i]);
                _ProcessNormDocFilesUpdate( normDoc, nodeNormDocFile );
            }
        }

        /// <summary>
        /// Maps a regulation-area code to its display name. An unknown code, or null, falls to the
        /// default case and gets "Неизвестный тип".
        /// </summary>
        private String _RegulationTypeDecode( String regType )
        {
            switch( regType )
            {
            case "ALL":
                return "Все";
            case "GAS":
                return "Газовая отрасль";
            case "OIL":
                return "Сфера транспортировки нефти и нефтепродуктов";
            case "TRN":
                return "Сфера услуг транспортных терминалов, портов, аэропортов";
            case "CON":
                return "Сфера услуг электрической и почтовой связи";
            case "ENR":
                return "Электроэнергетика";
            case "RLW":
                return "Железнодорожный транспорт";
            case "ARM":
                return "Продукция оборонного комплекса и социально значимые товары и услуги";
            case "JKH":
                return "Сфера жилищно-коммунальных услуг";
            default:
                return "Неизвестный тип";
            }
        }

        /// <summary>
        /// Maps a document-kind code to its display name. Any code without a case falls out of the
        /// switch and gets "Неизвестный тип".
        /// </summary>
        private String _VidTypeDecode(String vidType)
        {
            switch( vidType )
            {
                case "NORM_ACT":
                    return "Нормативный документ";
                case "LAW_ACT":
                    return "Законодательный акт";
                case "INFO_LETT":
                    return "Информационные письма";
                case "DOC":
                    return "Документы'";
            }
            return "Неизвестный тип";
        }

        /// <summary>
        /// Merges one attached file of a norm document, matched by id within normDoc.Files. It
        /// follows the same rules as the document itself: "DELD" deletes a known file and ignores
        /// an unknown one, and fields change only for a newer timestamp.
        /// </summary>
        private void _ProcessNormDocFilesUpdate( NormDocument normDoc, SafeXmlNode node )
        {
            var normDocFileGuid = node.ToString( "./@id" );
            var status = node.ToString( "./@status" );
            var attachedFile = normDoc.Files.Lookup( normDocFileGuid );
            if( attachedFile == null )
            {
                if( status == "DELD" )
                {
                    return;
                }
                attachedFile = new NormDocumentFile( normDoc.Session );
                attachedFile.Guid = normDocFileGuid;
                normDoc.Files.Add( attachedFile );
            }
            if( status == "DELD" )
            {
                attachedFile.Delete();
                if( attachedFile.Session.InTransaction ) attachedFile.Session.CommitTransaction();
                return;
            }
            var timestamp = node.ToInt64( "./@timestamp" );
            if( attachedFile.ServerTimeStamp < timestamp )
            {
                attachedFile.MimeType = node.ToString( "./@mime" );
                attachedFile.Comments = node.ToString( "./@comments" );
                attachedFile.FileName = node.ToString( "./@name" );
                attachedFile.FileLength = node.ToInt64( "./@length" );
                // As with response file versions, the file date is derived from the server
                // timestamp, not read from an attribute.
                attachedFile.FileDate = Utils.FromUtcTicks( timestamp );
                attachedFile.ServerTimeStamp = timestamp;
            }
            if( attachedFile.Session.InTransaction ) attachedFile.Session.CommitTransaction();
        }

        #endregion
    }
}
