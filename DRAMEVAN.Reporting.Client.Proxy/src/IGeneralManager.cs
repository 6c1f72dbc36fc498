namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    
    
    /// <summary>Общие запросы: обновления, части файлов, загрузка и выгрузка данных по параметрам.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CommonService.IGeneralManager")]
    public interface IGeneralManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGeneralManager/GeneralGetUpdates", ReplyAction="http://tempuri.org/IGeneralManager/GeneralGetUpdatesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IGeneralManager/GeneralGetUpdatesServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IGeneralManager/GeneralGetUpdatesSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralUpdateInfo GeneralGetUpdates(System.Guid sessionKey, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGeneralManager/GeneralGetFilePart", ReplyAction="http://tempuri.org/IGeneralManager/GeneralGetFilePartResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IGeneralManager/GeneralGetFilePartServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IGeneralManager/GeneralGetFilePartSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        byte[] GeneralGetFilePart(System.Guid sessionKey, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGeneralManager/GeneralDownloadData", ReplyAction="http://tempuri.org/IGeneralManager/GeneralDownloadDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IGeneralManager/GeneralDownloadDataServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IGeneralManager/GeneralDownloadDataSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        DRAMEVAN.Reporting.Client.Proxy.CommonService.GeneralDownloadInfo GeneralDownloadData(System.Guid sessionKey, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGeneralManager/GeneralUploadData", ReplyAction="http://tempuri.org/IGeneralManager/GeneralUploadDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.ServiceFault), Action="http://tempuri.org/IGeneralManager/GeneralUploadDataServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        [System.ServiceModel.FaultContractAttribute(typeof(DRAMEVAN.Reporting.Client.Proxy.CommonService.SecurityFault), Action="http://tempuri.org/IGeneralManager/GeneralUploadDataSecurityFaultFault", Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
        bool GeneralUploadData(System.Guid sessionKey, byte[] data, System.Collections.Generic.Dictionary<string, string> auxiliaryParams);
    }
}
