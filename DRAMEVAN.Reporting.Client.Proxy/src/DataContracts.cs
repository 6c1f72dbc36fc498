// Data contracts carried by the operations of the CommonService contracts.
// Written from their callers (API RemoteServer, desk forms, updater); member names are the wire names.

namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    
    /// <summary>Билет передачи файла по частям.</summary>
    [DataContract(Name="Ticket", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class Ticket {
        [DataMember] public Guid TicketId { get; set; }
        [DataMember] public byte[] FileHash { get; set; }
        [DataMember] public int PartSize { get; set; }
        [DataMember] public int PartsCount { get; set; }
    }
    
    /// <summary>Часть файла.</summary>
    [DataContract(Name="TransferingData", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class TransferingData {
        [DataMember] public byte[] Data { get; set; }
    }
    
    /// <summary>Начало передачи файла на сервер: билет и метки времени сервера.</summary>
    [DataContract(Name="StartTransferInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class StartTransferInfo {
        [DataMember] public Ticket Ticket { get; set; }
        [DataMember] public long TimestampFile { get; set; }
        [DataMember] public long TimestampResponseFile { get; set; }
    }
    
    /// <summary>Сессия пользователя; ServiceInfo - xml со служебными сведениями.</summary>
    [DataContract(Name="UserSessionInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class UserSessionInfo {
        [DataMember] public Guid SessionKey { get; set; }
        [DataMember] public string ServiceInfo { get; set; }
    }
    
    /// <summary>Сведения сервера (сжатый xml).</summary>
    [DataContract(Name="ServerInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ServerInfo {
        [DataMember] public byte[] Info { get; set; }
    }
    
    /// <summary>Результат выполнения действия на сервере.</summary>
    [DataContract(Name="ChangesProcessingResult", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ChangesProcessingResult {
    }
    
    /// <summary>Обновления (сжатый xml).</summary>
    [DataContract(Name="GeneralUpdateInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class GeneralUpdateInfo {
        [DataMember] public byte[] XmlUpdatesCompressedStream { get; set; }
    }
    
    /// <summary>Обновления по запросам (сжатый xml).</summary>
    [DataContract(Name="TemplateInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class TemplateInfo {
        [DataMember] public byte[] XmlUpdatesCompressedStream { get; set; }
    }
    
    /// <summary>Загруженные с сервера данные (например, файл сертификата).</summary>
    [DataContract(Name="GeneralDownloadInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class GeneralDownloadInfo {
        [DataMember] public byte[] Data { get; set; }
    }
    
    /// <summary>Квитанция о приёме файла.</summary>
    [DataContract(Name="ClaimCheckInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ClaimCheckInfo {
    }
    
    [DataContract(Name="ResponseInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ResponseInfo {
        [DataMember] public Guid ResponseId { get; set; }
        [DataMember] public Guid RequestId { get; set; }
        [DataMember] public string Comments { get; set; }
        [DataMember] public bool Expired { get; set; }
    }
    
    [DataContract(Name="ResponseFileInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ResponseFileInfo {
        [DataMember] public Guid ResponseId { get; set; }
        [DataMember] public Guid TemplateId { get; set; }
        [DataMember] public Guid ResponseFileId { get; set; }
        [DataMember] public Guid FileId { get; set; }
        [DataMember] public string FileType { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public long FileDate { get; set; }
        [DataMember] public string MimeType { get; set; }
        [DataMember] public int Version { get; set; }
        [DataMember] public string Comments { get; set; }
    }
    
    [DataContract(Name="MessageInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class MessageInfo {
        [DataMember] public Guid MessageId { get; set; }
        [DataMember] public Guid ParentMessageId { get; set; }
        [DataMember] public string Subject { get; set; }
    }
    
    [DataContract(Name="MessageFileInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class MessageFileInfo {
        [DataMember] public Guid MessageId { get; set; }
        [DataMember] public Guid FileId { get; set; }
        [DataMember] public string FileType { get; set; }
        [DataMember] public string FileName { get; set; }
    }
    
    [DataContract(Name="ReceiversInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ReceiversInfo {
        [DataMember] public Guid MessageId { get; set; }
        [DataMember] public List<Guid> Receivers { get; set; }
    }
    
    [DataContract(Name="LocalFileInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class LocalFileInfo {
        [DataMember] public Guid FileId { get; set; }
        [DataMember] public Guid TemplateId { get; set; }
        [DataMember] public Guid RequestId { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public int FileLength { get; set; }
        [DataMember] public long FileDate { get; set; }
        [DataMember] public string MimeType { get; set; }
        [DataMember] public string FileStatus { get; set; }
        [DataMember] public string Comments { get; set; }
    }
    
    [DataContract(Name="StoreFileInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class StoreFileInfo {
        [DataMember] public Guid FileId { get; set; }
        [DataMember] public string Comments { get; set; }
        [DataMember] public long FileDate { get; set; }
        [DataMember] public int FileLength { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public string FileStatus { get; set; }
        [DataMember] public string MimeType { get; set; }
    }
    
    /// <summary>Файл резервной площадки.</summary>
    [DataContract(Name="ReserveTemplateFileInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ReserveTemplateFileInfo {
        [DataMember] public Guid GUID { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public long FileSize { get; set; }
        [DataMember] public DateTime FileDate { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string StatusName { get; set; }
        [DataMember] public string StatusComment { get; set; }
        [DataMember] public string TemplateCode { get; set; }
        [DataMember] public string UserCode { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public byte[] Certificate { get; set; }
        [DataMember] public string Mime { get; set; }
    }
    
    /// <summary>
    /// Описание обновления приложения. Кроме передачи по WCF, программа обновления сохраняет его
    /// в UpdateInfo.xml через XmlSerializer (Version там не сохраняется: её берут из имени папки).
    /// </summary>
    [DataContract(Name="UpdateInfo", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class UpdateInfo {
        [DataMember] public Version Version { get; set; }
        [DataMember] public DateTime FileDate { get; set; }
        [DataMember] public string UpdateType { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public Guid Guid { get; set; }
        [DataMember] public int FileLength { get; set; }
        [DataMember] public byte[] Hash { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public bool IsUpdateRequired { get; set; }
    }
}
