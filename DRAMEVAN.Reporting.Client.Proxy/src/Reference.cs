namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="CommonService.IMessageManager")]
    public interface IMessageManager {
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/GetMessageUpdates", ReplyAction="http://tempuri.org/IMessageManager/GetMessageUpdatesResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/GetMessageUpdatesServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/GetMessageUpdatesSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralUpdateInfo GetMessageUpdates(System.Guid sessionKey, long timestamp);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/StartMessageWrite", ReplyAction="http://tempuri.org/IMessageManager/StartMessageWriteResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/StartMessageWriteServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/StartMessageWriteSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        long StartMessageWrite(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageInfo messageInfo);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/EndMessageWrite", ReplyAction="http://tempuri.org/IMessageManager/EndMessageWriteResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/EndMessageWriteServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/EndMessageWriteSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndMessageWrite(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.ReceiversInfo receiversInfo);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServer", ReplyAction="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferMessageFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageFileInfo messageFileInfo, byte[] fileHash);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerNew", ReplyAction="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerNewResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerNewServiceFaultF" +
            "ault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileToServerNewSecurityFaultF" +
            "ault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferMessageFileToServerNew(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.MessageFileInfo messageFileInfo, byte[] fileHash, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServer", ReplyAction="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerCertificateI" +
            "nvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerSecurityFaultF" +
            "ault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerServiceFaultF" +
            "ault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerTicketExpire" +
            "dFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerFileCorrup" +
            "tedFaultFault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferMessageFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNew", ReplyAction="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewTicketE" +
            "xpiredFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewC" +
            "ertificateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewSe" +
            "curityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewSe" +
            "rviceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileToServerNewFi" +
            "leCorruptedFaultFault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferMessageFileToServerNew(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServer", ReplyAction="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerCertif" +
            "icateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerServic" +
            "eFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerSecurit" +
            "yFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket StartTransferMessageFileFromServer(System.Guid sessionKey, System.Guid fileId, int desiredPartSize);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerNew", ReplyAction="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerNewResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerNewSecuri" +
            "tyFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerNewServi" +
            "ceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IMessageManager/StartTransferMessageFileFromServerNewCertifica" +
            "teInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket StartTransferMessageFileFromServerNew(System.Guid sessionKey, System.Guid fileId, int desiredPartSize, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/EndTransferMessageFileFromServer", ReplyAction="http://tempuri.org/IMessageManager/EndTransferMessageFileFromServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileFromServerServiceF" +
            "aultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileFromServerSecurityF" +
            "aultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IMessageManager/EndTransferMessageFileFromServerTicket" +
            "ExpiredFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        byte[] EndTransferMessageFileFromServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/AppendMessageFilePart", ReplyAction="http://tempuri.org/IMessageManager/AppendMessageFilePartResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IMessageManager/AppendMessageFilePartTicketExpiredFa" +
            "ultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/AppendMessageFilePartSecurityFaultFa" +
            "ult", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/AppendMessageFilePartServiceFaultFa" +
            "ult", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void AppendMessageFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] data);
        
        [OperationContractAttribute(Action="http://tempuri.org/IMessageManager/GetMessageFilePart", ReplyAction="http://tempuri.org/IMessageManager/GetMessageFilePartResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IMessageManager/GetMessageFilePartSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IMessageManager/GetMessageFilePartServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IMessageManager/GetMessageFilePartTicketExpire" +
            "dFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void GetMessageFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, int partNumber, ref DRAMEVAN.Reporting.Client.Proxy.CommonService.TransferingData data);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="CommonService.IReserveFileManager")]
    public interface IReserveFileManager {
        
        [OperationContractAttribute(Action="http://tempuri.org/IReserveFileManager/StartTransferReserveFileToServer", ReplyAction="http://tempuri.org/IReserveFileManager/StartTransferReserveFileToServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IReserveFileManager/StartTransferReserveFileToServerServ" +
            "iceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IReserveFileManager/StartTransferReserveFileToServerSecu" +
            "rityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferReserveFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.ReserveTemplateFileInfo storeFileInfo, byte[] fileHash);
        
        [OperationContractAttribute(Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServer", ReplyAction="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServerResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServerFi" +
            "leCorruptedFaultFault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServerSec" +
            "urityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileT" +
            "oServerCertificateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServerSer" +
            "viceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IReserveFileManager/EndTransferReserveFileToServe" +
            "rTicketExpiredFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferReserveFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [OperationContractAttribute(Action="http://tempuri.org/IReserveFileManager/AppendReserveFilePart", ReplyAction="http://tempuri.org/IReserveFileManager/AppendReserveFilePartResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IReserveFileManager/AppendReserveFilePartTicketExpir" +
            "edFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IReserveFileManager/AppendReserveFilePartSecurityFaul" +
            "tFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IReserveFileManager/AppendReserveFilePartServiceFaultFau" +
            "lt", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void AppendReserveFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] data);
        
        [OperationContractAttribute(Action="http://tempuri.org/IReserveFileManager/GetUploadedReserveFiles", ReplyAction="http://tempuri.org/IReserveFileManager/GetUploadedReserveFilesResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IReserveFileManager/GetUploadedReserveFilesSecurityFaultF" +
            "ault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IReserveFileManager/GetUploadedReserveFilesServiceFau" +
            "ltFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IReserveFileManager/GetUploadedReserveFilesTicketE" +
            "xpiredFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        System.Collections.Generic.List<DRAMEVAN.Reporting.Client.Proxy.CommonService.ReserveTemplateFileInfo> GetUploadedReserveFiles(System.Guid sessionKey);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="CommonService.IServiceManager")]
    public interface IServiceManager {
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/LoginEsia", ReplyAction="http://tempuri.org/IServiceManager/LoginEsiaResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/LoginEsiaServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/LoginEsiaSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IServiceManager/LoginEsiaCertificateInvalidFaultFa" +
            "ult", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.UserSessionInfo LoginEsia(string sessionGuid, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/Login", ReplyAction="http://tempuri.org/IServiceManager/LoginResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/LoginSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/LoginServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IServiceManager/LoginCertificateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.UserSessionInfo Login(string login, byte[] passwordHash, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/Ping", ReplyAction="http://tempuri.org/IServiceManager/PingResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/PingServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/PingSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        int Ping(System.Guid sessionKey);
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/ProcessAction", ReplyAction="http://tempuri.org/IServiceManager/ProcessActionResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/ProcessActionSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/ProcessActionServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.ChangesProcessingResult ProcessAction(System.Guid sessionKey, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/GetServerInfo", ReplyAction="http://tempuri.org/IServiceManager/GetServerInfoResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/GetServerInfoServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/GetServerInfoSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.ServerInfo GetServerInfo(int code);
        
        [OperationContractAttribute(Action="http://tempuri.org/IServiceManager/GetServerTime", ReplyAction="http://tempuri.org/IServiceManager/GetServerTimeResponse")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IServiceManager/GetServerTimeSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IServiceManager/GetServerTimeServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        System.DateTime GetServerTime(System.Guid sessionKey);
    }
}
