namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonService.ILocalFileManager")]
    public interface ILocalFileManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileToServer", ReplyAction="http://tempuri.org/ILocalFileManager/StartTransferLocalFileToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileToServerServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileToServerSecurityFaultFault" +
            "", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.StartTransferInfo StartTransferLocalFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.LocalFileInfo localFileInfo, byte[] fileHash);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServer", ReplyAction="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.FileCorruptedFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerFileCorruptedFaul" +
            "tFault", Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerCertificateInval" +
            "idFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerTicketExpire" +
            "dFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileToServerSecurityFaultFault" +
            "", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void EndTransferLocalFileToServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] signature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileFromServer", ReplyAction="http://tempuri.org/ILocalFileManager/StartTransferLocalFileFromServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileFromServerSecurityFaultF" +
            "ault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.CertificateInvalidFault), Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileFromServerCertif" +
            "icateInvalidFaultFault", Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/StartTransferLocalFileFromServerServiceFaultF" +
            "ault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket StartTransferLocalFileFromServer(System.Guid sessionKey, System.Guid fileId, int desiredPartSize);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileFromServer", ReplyAction="http://tempuri.org/ILocalFileManager/EndTransferLocalFileFromServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileFromServerTicketExp" +
            "iredFaultFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileFromServerSecurityFaul" +
            "tFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/EndTransferLocalFileFromServerServiceFaul" +
            "tFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        byte[] EndTransferLocalFileFromServer(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/AppendLocalFilePart", ReplyAction="http://tempuri.org/ILocalFileManager/AppendLocalFilePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ILocalFileManager/AppendLocalFilePartTicketExpiredFaul" +
            "tFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/AppendLocalFilePartServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/AppendLocalFilePartSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void AppendLocalFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, byte[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalFileManager/GetLocalFilePart", ReplyAction="http://tempuri.org/ILocalFileManager/GetLocalFilePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/ILocalFileManager/GetLocalFilePartServiceFaultFault" +
            "", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.TicketExpiredFault), Action="http://tempuri.org/ILocalFileManager/GetLocalFilePartTicketExpiredFaul" +
            "tFault", Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/ILocalFileManager/GetLocalFilePartSecurityFaultFaul" +
            "t", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        void GetLocalFilePart(System.Guid sessionKey, DRAMEVAN.Reporting.Client.Proxy.CommonService.Ticket ticket, int partNumber, ref DRAMEVAN.Reporting.Client.Proxy.CommonService.TransferingData data);
    }
}
