namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    using System.Runtime.Serialization;
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecurityErrorCode", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public enum SecurityErrorCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unauthenticated = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoginRequired = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReloginRequired = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERR_SERVER_AUTHENTICATE_REQUEST_NOT_FOUND_TICKET = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERR_SERVER_AUTHENTICATE_REQUEST_TICKET_COMMITTED = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateFaultCode", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public enum UpdateFaultCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalError = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongVersion = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongFileGuid = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongByteInterval = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoUpdates = 5,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonService.IStoreFileManager")]
    public interface IStoreFileManager {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreFileManager/StartTransferStoreFileToServer", ReplyAction="http://tempuri.org/IStoreFileManager/StartTransferStoreFileToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IStoreFileManager/StartTransferStoreFileToServerServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IStoreFileManager/StartTransferStoreFileToServerSecurityFaultFault" +
            "", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferStoreFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.StoreFileInfo storeFileInfo, byte[] fileHash);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServer", ReplyAction="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerCertificateInvalid" +
            "FaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerSecurityFaultFault" +
            "", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerTicketExpiredFaul" +
            "tFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerFileCorruptedFaultF" +
            "ault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferStoreFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNew", ReplyAction="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewSecurityFaultFa" +
            "ult", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewTicketExpiredF" +
            "aultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewFileCorrupted" +
            "FaultFault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/IStoreFileManager/EndTransferStoreFileToServerNewCertifica" +
            "teInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferStoreFileToServerNew(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreFileManager/AppendStoreFilePart", ReplyAction="http://tempuri.org/IStoreFileManager/AppendStoreFilePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IStoreFileManager/AppendStoreFilePartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IStoreFileManager/AppendStoreFilePartServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IStoreFileManager/AppendStoreFilePartTicketExpiredFaultFaul" +
            "t", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void AppendStoreFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreFileManager/GetStoreFilePart", ReplyAction="http://tempuri.org/IStoreFileManager/GetStoreFilePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/IStoreFileManager/GetStoreFilePartTicketExpiredFaultFault" +
            "", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IStoreFileManager/GetStoreFilePartServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IStoreFileManager/GetStoreFilePartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void GetStoreFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, int partNumber, ref DRAMEVAN.Reporting.Client.Proxy.CommonService.TransferingData data);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonService.ITemplateManager")]
    public interface ITemplateManager {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/GetUpdates", ReplyAction="http://tempuri.org/ITemplateManager/GetUpdatesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/GetUpdatesServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/GetUpdatesSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateInfo GetUpdates(System.Guid sessionKey, long timestamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/GetUpdatesChild", ReplyAction="http://tempuri.org/ITemplateManager/GetUpdatesChildResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/GetUpdatesChildServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/GetUpdatesChildSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.TemplateInfo GetUpdatesChild(System.Guid sessionKey, long timestamp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/SaveResponse", ReplyAction="http://tempuri.org/ITemplateManager/SaveResponseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/SaveResponseServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/SaveResponseSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        long SaveResponse(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.ResponseInfo responseInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/StartTransferToServer", ReplyAction="http://tempuri.org/ITemplateManager/StartTransferToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/StartTransferToServerServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/StartTransferToServerSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.ResponseFileInfo responseInfo, byte[] fileHash);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/StartTransferToServerNew", ReplyAction="http://tempuri.org/ITemplateManager/StartTransferToServerNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/StartTransferToServerNewServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/StartTransferToServerNewSecurityFaultFault" +
            "", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferToServerNew(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.ResponseFileInfo responseInfo, byte[] fileHash, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/EndTransferFromServer", ReplyAction="http://tempuri.org/ITemplateManager/EndTransferFromServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/EndTransferFromServerServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/EndTransferFromServerSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/EndTransferFromServerTicketExpiredFaultF" +
            "ault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        byte[] EndTransferFromServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/StartTransferFromServer", ReplyAction="http://tempuri.org/ITemplateManager/StartTransferFromServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerCertificateInva" +
            "lidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket StartTransferFromServer(System.Guid sessionKey, System.Guid fileId, int desiredPartSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/StartTransferFromServerNew", ReplyAction="http://tempuri.org/ITemplateManager/StartTransferFromServerNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerNewCertifi" +
            "cateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerNewSecurityFault" +
            "Fault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/StartTransferFromServerNewServiceFault" +
            "Fault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket StartTransferFromServerNew(System.Guid sessionKey, System.Guid fileId, int desiredPartSize, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/EndTransferToServer", ReplyAction="http://tempuri.org/ITemplateManager/EndTransferToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerCertificateInvalid" +
            "FaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerFileCorruptedFaultFau" +
            "lt", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerTicketExpiredFaultFa" +
            "ult", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        System.Tuple<byte[], byte[]> EndTransferToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/EndTransferToServerNew", ReplyAction="http://tempuri.org/ITemplateManager/EndTransferToServerNewResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerNewFileCorruptedFaultFa" +
            "ult", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerNewCertificate" +
            "InvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerNewServiceFaultFaul" +
            "t", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerNewTicketExpired" +
            "FaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/EndTransferToServerNewSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        System.Tuple<byte[], byte[]> EndTransferToServerNew(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/AppendPart", ReplyAction="http://tempuri.org/ITemplateManager/AppendPartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/AppendPartServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/AppendPartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/AppendPartTicketExpiredFaultFault" +
            "", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void AppendPart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/GetPart", ReplyAction="http://tempuri.org/ITemplateManager/GetPartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/GetPartServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/GetPartTicketExpiredFaultFaul" +
            "t", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/GetPartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void GetPart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, int partNumber, ref DRAMEVAN.Reporting.Client.Proxy.CommonService.TransferingData data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITemplateManager/GetFileClaimCheck", ReplyAction="http://tempuri.org/ITemplateManager/GetFileClaimCheckResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ITemplateManager/GetFileClaimCheckSecurityFaultF" +
            "ault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ITemplateManager/GetFileClaimCheckServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ITemplateManager/GetFileClaimCheckTicketExpiredFaultF" +
            "ault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.ClaimCheckInfo GetFileClaimCheck(System.Guid sessionKey, string fileId);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonService.IUpdater")]
    public interface IUpdater {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdater/CheckUpdates", ReplyAction="http://tempuri.org/IUpdater/CheckUpdatesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IUpdater/CheckUpdatesSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.UpdateFault), Action="http://tempuri.org/IUpdater/CheckUpdatesUpdateFaultFault", Name="UpdateFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.UpdateInfo CheckUpdates(System.Guid sessionKey, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUpdater/GetUpdatePart", ReplyAction="http://tempuri.org/IUpdater/GetUpdatePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.UpdateFault), Action="http://tempuri.org/IUpdater/GetUpdatePartUpdateFaultFault", Name="UpdateFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IUpdater/GetUpdatePartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        byte[] GetUpdatePart(System.Guid sessionKey, System.Guid fileGuid, int startPos, int endPos);
    }
}
