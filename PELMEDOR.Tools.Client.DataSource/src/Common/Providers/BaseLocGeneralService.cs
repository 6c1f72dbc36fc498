using System;
using System.Data;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Oracle;

namespace PELMEDOR.Tools.Common.DataSource.Providers
{
    /// <summary>
    /// Прямое соединение с БД Oracle (без сервера приложений). Оно идёт через драйвер Devart dotConnect
    /// for Oracle, которого в этой сборке нет: вход и соединения отклоняются с NotSupportedException.
    /// </summary>
    public abstract class BaseLocGeneralService : IDisposable
    {
        protected LocalConnectionSettingsSection Settings { get; private set; }

        public void Init(LocalConnectionSettingsSection connectionSettings)
        {
            Settings = connectionSettings;
        }

        public virtual OraConnection CreateConnection()
        {
            throw new NotSupportedException("Прямое соединение с БД требует драйвера Devart dotConnect for Oracle, которого нет в этой сборке. Используйте соединение через сервер приложений.");
        }

        public virtual void Login(BaseUserData user, string login, byte[] passwordHash)
        {
            CreateConnection().Dispose();
        }

        public virtual void Login(BaseUserData user, string token)
        {
            CreateConnection().Dispose();
        }

        /// <summary>
        /// Сессии на сервере нет, выходить неоткуда.
        /// </summary>
        public virtual void Logout(BaseUserData user)
        {
        }

        public virtual OraCommand CreateCommand(OraTransaction tn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            return new OraCommand(tn, commandText, commandType);
        }

        public virtual OraCommand CreateCommand(OraConnection cn, string commandText = "", CommandType commandType = CommandType.StoredProcedure)
        {
            return new OraCommand(cn, commandText, commandType);
        }

        /// <summary>
        /// Имя процедуры со схемой БД из настроек, например "SCHEMA.PKG.PROC"; с аргументами имя -
        /// строка формата.
        /// </summary>
        public virtual string GetCommandText(string storedProcName, params object[] args)
        {
            string name = (args != null && args.Length > 0) ? string.Format(storedProcName, args) : storedProcName;
            string schema = Settings != null ? Settings.DefaultDataSchema : null;
            return string.IsNullOrEmpty(schema) ? name : string.Format("{0}.{1}", schema, name);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Сервис прямого соединения с БД.
    /// </summary>
    public class LocGeneralService : BaseLocGeneralService
    {
    }
}
