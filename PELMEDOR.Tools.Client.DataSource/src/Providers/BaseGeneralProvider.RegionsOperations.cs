/*
 * Loads the regions list and module information through stored procedures whose names subclasses
 * must supply, because the base name properties throw NotImplementedException. GetRegions reads a
 * "regions" table cached in the shared _ds DataSet and calls UpdateRegions only when that table is
 * absent, so the database is queried once until the table is refreshed. UpdateRegions and
 * ModuleInfoGet each open their own connection, pass the current user's ID and an output ref
 * cursor, and fill a fresh DataSet. Only UpdateRegions merges its result into _ds. Both read
 * User.ID, so User must be set before either runs.
 */
using System;
using System.Data;
using PELMEDOR.Tools.Client.Core.DataSource.Objects;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Oracle;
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
        /// <summary>
        /// Имя хранимой процедуры, вызываемой при загрузке списка регионов.
        /// </summary>
        protected virtual string RegionsGetStoredProc
        {
            get
            {
                // The base property throws, so UpdateRegions, and therefore the first GetRegions
                // call, fail unless a subclass overrides this with a procedure name.
                throw new NotImplementedException(string.Format(_storedProcNameErrorFormat, "загрузки списка регионов"));
            }
        }

        /// <summary>
        /// Имя хранимой процедуры, вызываемой при загрузке сведений о модуле.
        /// </summary>
        protected virtual string ModuleInfoGetStoredProc
        {
            // Same rule for ModuleInfoGet: InitialDataLoad fails when UseModuleInfo is true and
            // this property is not overridden.
            get { throw new NotImplementedException(string.Format(_storedProcNameErrorFormat, "загрузки информации о модуле")); }
        }

        /// <summary>
        /// Выполняет загрузку региона.
        /// </summary>
        public virtual DataTable GetRegions()
        {
            // The cache check is by table name only, so once "regions" exists, later calls return
            // it without reloading, even if it has no rows.
            if (!_ds.Tables.Contains("regions"))
            {
                UpdateRegions();
            }
            return _ds.Tables["regions"];
        }

        /// <summary>
        /// Выполняет загрузку региона.
        /// </summary>
        /// <param name="regionID">ID загружаемого региона.</param>
        public virtual SimpleIntItem GetRegion(int regionID)
        {
            // Builds a DataTable filter such as id=42 from the cached table. An ID with no
            // matching row gives an empty array and a null result.
            DataRow[] drs = GetRegions().Select("id=" + regionID);
            if (drs.Length > 0)
            {
                SafeDataRow dr = new SafeDataRow(drs[0]);
                // A missing id or name falls back to 0 or an empty string. The item gets an empty
                // third argument and the Added state.
                return new SimpleIntItem(dr.ToInt32("id", 0), dr.ToString("name", ""), "", ItemState.Added);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Выполняет обновление списка регионов.
        /// </summary>
        protected virtual System.Data.DataTable UpdateRegions()
        {
            try
            {
                // CreateConnection throws unless the provider is connected, so regions can only
                // load after Connect or Login.
                using (OraConnection cn = CreateConnection())
                {
                    cn.Open();
                    using (DataSet ds = new DataSet())
                    {
                        using (OraCommand cm = CreateCommand(cn, GetCommandText(RegionsGetStoredProc)))
                        {
                            cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
                            cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
                            using (var da = new OraDataAdapter(cm))
                            {
                                da.Fill(ds);
                                // ID is made the primary key of the loaded table before it is
                                // merged into the cached "regions" table under the lock in
                                // MergeDataTable.
                                DataColumnHelper.SetPrimaryKey(ds.Tables[0], new string[] { "ID" });
                                MergeDataTable("regions", ds.Tables[0]);
                            }
                        }
                        // Returns the freshly loaded table rather than the cached copy in _ds.
                        return ds.Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the missing procedure name, goes through
                // ProcessException, which turns a user-cancel database error into
                // AsyncTaskCancelledException and wraps everything else.
                throw this.ProcessException("Ошибка при загрузке списка регионов.", ex);
            }
        }

        /// <summary>
        /// Идентификатор сессии на сервере приложений.
        /// Равен <see cref="Guid.Empty"/>, если <b>RemoteService == null</b>
        /// </summary>
        internal System.Guid RemoteSessionKey
        {
            get
            {
                return RemoteService != null ? RemoteService.SessionKey : Guid.Empty;
            }
        }

        /// <summary>
        /// Reads module information with the same user and cursor parameters as UpdateRegions but
        /// does not cache it. InitialDataLoad disposes the returned table after copying from it.
        /// </summary>
        protected virtual DataTable ModuleInfoGet()
        {
            try
            {
                using (OraConnection cn = this.CreateConnection())
                {
                    cn.Open();
                    using (DataSet ds = new DataSet())
                    {
                        using (OraCommand cm = this.CreateCommand(cn, GetCommandText(ModuleInfoGetStoredProc)))
                        {
                            cm.Parameters.Add("p_cur_user", OraDbType.Int32).Value = User.ID;
                            cm.Parameters.Add("p_cur_out", OraDbType.RefCursor).Direction = ParameterDirection.Output;
                            using (OraDataAdapter da = new OraDataAdapter(cm))
                            {
                                da.Fill(ds);
                            }
                        }
                        return ds.Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                throw this.ProcessException("Ошибка при загрузке списка регионов.", ex);
            }
        }
    }
}
