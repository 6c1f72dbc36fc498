using PELMEDOR.Tools.Common.DataSource.Configuration;

namespace PELMEDOR.Tools.Client.DataSource.MssClient
{
    /// <summary>
    /// Интерфейс простейших операций для клиентской авторизации.
    /// </summary>
    public interface IClientLoginProvider
    {
        /// <summary>
        /// Инициализирует данные провайдера.
        /// </summary>
        /// <param name="connectionSettings">Объект параметров подключения для текущего сервера.</param>
        void Init(ConnectionItemSettingsSection connectionSettings);

        /// <summary>
        /// Производит пользовательский вход.
        /// </summary>
        /// <param name="login">Login пользователя.</param>
        /// <param name="sid">SID пользователя.</param>
        void Login(string login, string sid);

        /// <summary>
        /// Загружает пользовательские установки, если такие ранее были сохранены.
        /// </summary>
        /// <returns>Возвращается <tt>true</tt> в случае успешного окончания операции.</returns>
        bool LoadUserSettings();

        /// <summary>
        /// Проверяет, имеет ли пользователь доступ на текущем сервере.
        /// </summary>
        /// <param name="login">Login пользователя.</param>
        /// <param name="sid">SID пользователя.</param>
        /// <returns>Возвращается <tt>true</tt> в случае успешного окончания операции.</returns>
        /// <remarks>
        /// Для активации пользователя используется имя пользователя <c>NT AUTHORITY\SYSTEM</c>.
        /// </remarks>
        bool CheckUserLogin(string login, string sid);

        /// <summary>
        /// Проверяет, имеет ли пользователь доступ на текущее приложение и назначает права на использование 
        /// общего ЛОВ, переключателей интерфейса и портфелей в случае выдачи прав пользователю на модуль приложения
        /// </summary>
        /// <param name="login">Login пользователя.</param>
        /// <param name="sid">SID пользователя.</param>
        /// <param name="hasLoginControlSign">Наличие прав на доступ к функции <c>Управление сеансом</c></param>
        /// <returns>Возвращается <tt>true</tt> в случае успешного окончания операции.</returns>
        /// <remarks>
        /// Для активации пользователя используется имя пользователя <c>NT AUTHORITY\SYSTEM</c>.
        /// </remarks>
        bool CheckUserModuleRights(string login, string sid, ref bool hasLoginControlSign);

        /// <summary>
        /// Возвращает время последнего входа пользователя в систему.
        /// </summary>
        /// <param name="login">Login пользователя.</param>
        /// <param name="sid">SID пользователя.</param>
        /// <returns>Возвращается время входа пользователя в систему.</returns>
        System.Data.DataTable GetUserLastLoginInfo(string login, string sid);

        /// <summary>
        /// Возвращает информацию по наличию у пользователя привилегии на модуле.
        /// </summary>
        /// <param name="login">Login пользователя.</param>
        /// <param name="sid">SID пользователя.</param>
        /// <param name="loginCtrlSign">Идентификатор привилегии.</param>
        /// <returns>Возвращается информация о наличии у пользователя привилегии на модуле.</returns>
        bool CheckUserCtrlSign(string login, string sid, int loginCtrlSign);

        /// <summary>
        /// Сохраняет информацию об успешном входе пользователя в систему.
        /// </summary>
        /// <param name="photo">.</param>
        void SaveUserLastLoginInfo(byte[] photo);
    }
}
