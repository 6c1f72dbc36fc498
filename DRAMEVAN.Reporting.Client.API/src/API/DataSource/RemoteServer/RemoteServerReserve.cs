/*
 * Defines the reserve platform server: its address, port, login and client certificate come from
 * the connection settings. It exposes calls to the reserve file service instead of timestamp-based
 * sync. An upload calls StartReserveFileUpload to get a ticket, then UploadReserveFilePart for
 * each chunk with that ticket, then EndReserveFileUpload with a signature. Service and security
 * faults are rethrown as plain exceptions carrying the fault detail message. Each transfer method
 * closes the reserve file service channel after a successful call.
 */
namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.ServiceModel;
    using System.Security.Cryptography.X509Certificates;

    using DRAMEVAN.Reporting.Client.Proxy.CommonService;
    using DRAMEVAN.Reporting.Client.API.Misc;
    using DevExpress.Xpo;
    using System.Security.Principal;


    /// <summary>
    /// Резервный сервер
    /// </summary>
    public class RemoteServerReserve : RemoteServerBase
    {

        private string _serverAddress;
        private int _serverPort;


        private ILoginData _settingsUserLoginData;
        private string _settingsUserLogin;
        private byte[] _settingsUserPassword;

        /// <summary>
        /// Both start as empty credentials. The client value is replaced from settings in the
        /// constructor and later by _UpdateUserCertCredentials.
        /// </summary>
        private CryptoHelper.CertificateCredentials _clientCertCredentials = new CryptoHelper.CertificateCredentials(String.Empty, String.Empty, false);
        private CryptoHelper.CertificateCredentials _serverCertCredentials = new CryptoHelper.CertificateCredentials(String.Empty, String.Empty, false);


        public override string ServerName { get; } = "Резервная платформа ЕИАС";


        /// <summary>
        /// Copies connection values from the manager's settings once; later changes to the settings
        /// do not reach this instance. The secured channel and TCP transport are always off here.
        /// </summary>
        public RemoteServerReserve(RemoteServerManager rsm, FileStoreRepository fileStoreRepository)
            : base(rsm.DataAccess, fileStoreRepository)
        {
            this.ServerManager = rsm;

            this._serverAddress = rsm.Settings.Connection.ReserveServerAddress;
            this._serverPort = rsm.Settings.Connection.ReserveServerPort;

            this._settingsUserLogin = rsm.Settings.Connection.UserLogin;
            this._settingsUserPassword = rsm.Settings.Connection.UserPassword;
            this._clientCertCredentials = rsm.Settings.Connection.ClientCertificateCredentials;

            this.UseProxy = rsm.Settings.Connection.UseProxy;


            this.UseSecuredChannel = false;
            this.UseTcpTransport = false;

            // Active only when the settings are active and the address is not the empty string. An
            // empty address also logs a warning so the disabled state can be traced.
            this.IsActive = rsm.Settings.Connection.IsActive && this._serverAddress != string.Empty;
            if (this._serverAddress == string.Empty)
            {
                Logger.Application.Warn("Не определен адрес для резевной платформы");
            }
        }

        public override string ServerId
        {
            get { return "00000000-1111-1111-1111-000000000000"; }
        }

        public override string ServerAddress
        {
            get { return this._serverAddress; }
        }

        public override decimal ServerPort
        {
            get { return this._serverPort; }
        }

        /// <summary>
        /// These get-only overrides are assigned once, in the constructor.
        /// </summary>
        public override bool IsActive { get; }

        public override bool UseSecuredChannel { get; }

        public override bool UseTcpTransport { get; }

        public override bool UseProxy { get; }

        /// <summary>
        /// Each read builds a new DramevanLoginData from the stored login and password.
        /// </summary>
        public override ILoginData SettingsUserLoginData
        {
            get
            {
                return new DramevanLoginData(this.SettingsUserLogin, this.SettingsUserPassword);
            }
        }
        public override string SettingsUserLogin
        {
            get { return this._settingsUserLogin; }
        }

        public override byte[] SettingsUserPassword
        {
            get { return this._settingsUserPassword; }
        }

        public override CryptoHelper.CertificateCredentials ClientCertificateCredentials
        {
            get { return this._clientCertCredentials; }
        }

        public override Image ServerImage
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Системный сервер
        /// </summary>
        public override bool IsSystem
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// The only timestamp backed by storage here. It uses the same _dataAccess property as
        /// RemoteServerSystemAlternate.
        /// </summary>
        public override long LastUpdateGenericTimeStamp
        {
            get { return this._dataAccess.LastUpdateGenericTimeStamp; }
            set { this._dataAccess.LastUpdateGenericTimeStamp = value; }
        }

        protected override void _UpdateUserCertCredentials(CryptoHelper.CertificateCredentials userCertCreds)
        {
            // The in-memory credentials change first, so they stay updated even if saving the
            // global settings fails. That error is formatted and not rethrown.
            try
            {
                this._clientCertCredentials = userCertCreds;
                AppSettings.Global.Connection.ClientCertificateCredentials = userCertCreds;
                AppSettings.Global.Connection.Save();
            }
            catch (Exception ex)
            {
                Tools.Common.Helpers.Errors.FormatError(ex, "Application");
            }
        }




        #region Синхронизации нет
        /// <summary>
        /// Reading or writing any timestamp in this region throws NotImplementedException. Callers
        /// must not drive this server through timestamp-based sync.
        /// </summary>
        public override long LastUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastUpdateChildTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastDecisionUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastNormDocUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastRequestCalendarUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastTemplateBlankUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastUserUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastMessageUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastServerSettingsUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastLocalFilesUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastStoreFilesUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastTemplateParticipantStateUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override long LastCertificatesUpdateTimeStamp
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion Синхронизации нет

        public List<ReserveTemplateFileInfo> GetReserveServerFileList()
        {
            try
            {

                //service maneger все файлы отправка и получение на резервный сервер
                List<ReserveTemplateFileInfo> resul = this.ReserveFileManagerService.GetUploadedReserveFiles(this._sessionKey);
                this._CloseChannel(this.ReserveFileManagerService.InnerChannel);
                return resul;
            }
            catch (FaultException<ServiceFault> fe)
            {
                throw new Exception(fe.Detail.Message);
            }
            catch (FaultException<SecurityFault> fes)
            {
                throw new Exception(fes.Detail.Message);
            }
        }

        public StartTransferInfo StartReserveFileUpload(ReserveTemplateFileInfo rtf, byte[] fileHash)
        {
            try
            {
                // Copies the caller's file info but forces Status to UPLD, so the server sees an
                // upload whatever status was passed. rtf itself is left unchanged.
                ReserveTemplateFileInfo file = new ReserveTemplateFileInfo()
                {
                    FileDate =  rtf.FileDate,
                    FileName = rtf.FileName,
                    FileSize = rtf.FileSize,
                    GUID = rtf.GUID,
                    Status = "UPLD",
                    StatusComment = rtf.StatusComment,
                    TemplateCode = rtf.TemplateCode,
                    UserCode = rtf.UserCode,
                    UserName = rtf.UserName,
                    Certificate = rtf.Certificate,
                    Mime = rtf.Mime
                };
                //service maneger все файлы отправка и получение на резервный сервер
                var ticket = this.ReserveFileManagerService.StartTransferReserveFileToServer(this._sessionKey, file, fileHash);
                this._CloseChannel(this.ReserveFileManagerService.InnerChannel);
                return ticket;
            }
            catch (FaultException<ServiceFault> fe)
            {
                throw new Exception(fe.Detail.Message);
            }
            catch (FaultException<SecurityFault> fes)
            {
                throw new Exception(fes.Detail.Message);
            }
        }

        public bool UploadReserveFilePart(Ticket ticket, byte[] data)
        {
            try
            {
                // Sends the part through InvokeWithProxyPreAuthentificate with the session key and
                // ticket. The reserve file service channel is closed afterwards.
                this.InvokeWithProxyPreAuthentificate(service => service.IStoreFileManager_AppendReserveFilePart(this._sessionKey, ticket, data));
                this._CloseChannel(this.ReserveFileManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                // если нужно перезапустить трансфер, то выходим со значением false
                return false;
            }
            catch (FaultException<ServiceFault> fe)
            {
                throw new Exception(fe.Detail.Message);
            }
            catch (FaultException<SecurityFault> fes)
            {
                throw new Exception(fes.Detail.Message);
            }
        }

        /// <summary>
        /// Returns true on success and false when the ticket expired. On a FileCorruptedFault it
        /// returns true with fileCorrupted set, so callers must check the flag even when the result
        /// is true.
        /// </summary>
        public bool EndReserveFileUpload(Ticket ticket, byte[] signature, out bool fileCorrupted)
        {
            // инициализируем значение флага "файл на сервере битый"
            fileCorrupted = false;
            try
            {
                this.ReserveFileManagerService.EndTransferReserveFileToServer(this._sessionKey, ticket, signature);
                this._CloseChannel(this.ReserveFileManagerService.InnerChannel);
                return true;
            }
            catch (FaultException<TicketExpiredFault>)
            {
                return false;
            }
            catch (FaultException<FileCorruptedFault>)
            {
                fileCorrupted = true;
                return true;
            }
            catch (FaultException<ServiceFault> fe)
            {
                throw new Exception(fe.Detail.Message);
            }
            catch (FaultException<SecurityFault> fes)
            {
                throw new Exception(fes.Detail.Message);
            }
        }
    }
}
