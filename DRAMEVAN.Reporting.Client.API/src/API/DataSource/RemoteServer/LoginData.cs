using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    /// <summary>
    /// Способ входа на сервер.
    /// </summary>
    public enum LoginType
    {
        Dramevan,
        Esia
    }

    /// <summary>
    /// Данные для входа на сервер: способ входа и параметры, которые уходят на сервер вместе с ними.
    /// </summary>
    public interface ILoginData
    {
        LoginType Type { get; }

        string LoginInfo { get; }

        Dictionary<string, string> FillParametrs();
    }

    /// <summary>
    /// Данные для входа, которые называют модуль клиента и его версию.
    /// </summary>
    public interface IModuleLoginData : ILoginData
    {
        string ModuleName { get; set; }

        string ModuleVersion { get; set; }
    }
}
