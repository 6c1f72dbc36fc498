using System.Runtime.Serialization;

namespace PELMEDOR.Tools.Server.Core.Service
{
    /// <summary>
    /// Причина отказа сервера в доступе.
    /// </summary>
    [DataContract]
    public enum SecurityFaultCode
    {
        [EnumMember] AuthenticationFailed,
        [EnumMember] AuthorizationFailed,
        [EnumMember] InvalidSessionKey,
        [EnumMember] ClientDataMismatch
    }

    /// <summary>
    /// Ошибка доступа: неверные учётные данные, нет прав или сессия недействительна.
    /// </summary>
    [DataContract]
    public class SecurityFault
    {
        [DataMember] public SecurityFaultCode Code { get; set; }
        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// Версия клиента не допускается сервером.
    /// </summary>
    [DataContract]
    public class VersionViolationFault
    {
        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// Общая ошибка сервера.
    /// </summary>
    [DataContract]
    public class GeneralFault
    {
        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// Ошибка БД; Code - код ошибки СУБД (например 1013 - операция прервана).
    /// </summary>
    [DataContract]
    public class DatabaseFault
    {
        [DataMember] public int Code { get; set; }
        [DataMember] public string Message { get; set; }
    }

    /// <summary>
    /// Ошибка обновления.
    /// </summary>
    [DataContract]
    public class UpdateFault
    {
        [DataMember] public string Message { get; set; }
    }
}
