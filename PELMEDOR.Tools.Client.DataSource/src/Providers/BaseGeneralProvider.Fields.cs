using System.Collections.Generic;
using System.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Server.Core.Service;

namespace PELMEDOR.Tools.Client.DataSource.Providers
{
    /// <summary>
    /// Общий провайдер для клиентского приложения
    /// </summary>
    /// <typeparam name="TLocalService">Тип провайдера-обработчика в базе данных</typeparam>
    /// <typeparam name="TRemoteService">Тип провайдера удаленного взаимодействия</typeparam>
    public abstract partial class BaseGeneralProvider<TLocalService, TRemoteService> : IClientLoginProvider, ITablesPaginationProvider
        where TLocalService : BaseLocGeneralService, new()
        where TRemoteService : RemGeneralService, new()
    {
        #region Поля.

        /// <summary>
        /// Источник данных.
        /// </summary>
        protected readonly DataSet _ds = new DataSet();

        /// <summary>
        /// Хранилище шаблонов таблиц данных.
        /// </summary>
        protected readonly Dictionary<string, DataTable> _dtTemplates = new Dictionary<string, DataTable>();

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        private ConnectionItemSettingsSection _connectionSettings;

        /// <summary>
        /// Формат сообщения об отсутствии способа входа в Систему.
        /// </summary>
        private static string _loginProcNameErrorFormat = "Не указан способ {0}";

        /// <summary>
        /// Формат сообщения об отсутствии названия хранимой процедуры.
        /// </summary>
        private static string _storedProcNameErrorFormat = "Не указано название хранимой процедуры {0}.";
        #endregion
    }
}
