// Fault contracts declared by the CommonService operations (FaultContractAttribute names and namespace).
// Written from their callers, which read Detail.Message and SecurityFault.Detail.Errcode.

namespace DRAMEVAN.Reporting.Client.Proxy.CommonService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// The Name and Namespace given here must equal those in each FaultContractAttribute of
    /// IGeneralManager, since the serializer matches the fault detail element by them.
    /// </summary>
    [DataContract(Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class ServiceFault {
        [DataMember] public string Message { get; set; }
    }
    
    [DataContract(Name="SecurityFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class SecurityFault {
        /// <summary>
        /// Members without an explicit DataMember name go on the wire under the property name, so
        /// renaming Message or Errcode changes the contract.
        /// </summary>
        [DataMember] public string Message { get; set; }
        [DataMember] public SecurityErrorCode Errcode { get; set; }
    }
    
    /// <summary>
    /// With no data members the detail is an empty element, and the fault type alone tells the
    /// caller what went wrong.
    /// </summary>
    [DataContract(Name="TicketExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class TicketExpiredFault {
    }
    
    [DataContract(Name="CertificateInvalidFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class CertificateInvalidFault {
        [DataMember] public string Message { get; set; }
    }
    
    [DataContract(Name="FileCorruptedFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class FileCorruptedFault {
    }
    
    /// <summary>
    /// Only Message travels with this fault.
    /// </summary>
    [DataContract(Name="UpdateFault", Namespace="http://schemas.datacontract.org/2004/07/DRAMEVAN.Reporting.Server.Lib")]
    public class UpdateFault {
        [DataMember] public string Message { get; set; }
    }
}
