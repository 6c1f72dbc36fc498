/*
 * Implements the pagination queries and the shared database helpers that the provider's loading
 * and saving code builds on. Every self-contained call goes through ExecuteTransaction, which
 * opens a connection, lends it to an optional BaseTaskData, runs a body inside a transaction,
 * commits or rolls back, and converts errors with ProcessCommonException. Inside that body,
 * _LoadTable, LoadTemplatedDataSet and the non-query helpers build a stored-procedure command and
 * add p_cur_user through AddDefaultParametrs, then the caller's parameters, then any ref-cursor
 * outputs, before filling or executing. Overloads taking an OraTransaction run in a transaction
 * the caller owns, while those taking BaseTaskData open their own. The pagination methods call
 * procedures of the PAGINATION package through LoadDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Client.DataSource.Helpers;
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
        #region Пейджинг

        /// <summary>
        /// Формирует текст запроса по имени пакета и процедуры.
        /// </summary>
        private string _CreateProcName(string packageName, string procName)
        {
            // Joins package and procedure with a dot only when the package is not the empty
            // string. For example, ("PAGINATION", "get_data") gives "PAGINATION.get_data" and ("",
            // "x") gives "x", but a null package is not equal to string.Empty and gives ".x".
            return GetCommandText(string.Format("{0}{1}{2}", packageName, packageName != string.Empty ? "." : string.Empty, procName));
        }

        /// <summary>
        /// Получить данные для таблицы пейджинга.
        /// </summary>
        public DataTable GetPaginationData(string tableName, string idColumnName, string whereClause, string orderClause, int startPos = -1, int length = 1)
        {
            // The list is handed to LoadDataTable, whose callback adds these parameters after
            // p_cur_user and before p_cur_out.
            var parametrs = new List<OraParameter>();

            // With the default startPos of -1, the position, length and clause parameters are not
            // bound. Only p_cur_user, the table name, the id column and the output cursor are passed.
            if (startPos != -1)
            {
                // The start position and length are passed unchanged, for example 40 and 20, and
                // the stored procedure decides which rows they select.
                var start = new OraParameter("p_cur_start_pos", OraDbType.Int32);
                start.Value = startPos;
                parametrs.Add(start);

                var len = new OraParameter("p_cur_length", OraDbType.Int32);
                len.Value = length;
                parametrs.Add(len);

                parametrs.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
                parametrs.Add(new OraParameter("p_id_column_name", OraDbType.VarChar) { Value = idColumnName });

                // An empty or null clause is left out entirely, so the procedure receives no
                // p_where_clause or p_order_clause parameter at all.
                if (!string.IsNullOrEmpty(whereClause))
                    parametrs.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });
                
                if (!string.IsNullOrEmpty(orderClause))
                    parametrs.Add(new OraParameter("p_order_clause", OraDbType.VarChar) { Value = orderClause });
            }
            else
            {
                // Without a start position, only the table and id column names are bound, and
                // whereClause, orderClause and length are not sent.
                parametrs.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
                parametrs.Add(new OraParameter("p_id_column_name", OraDbType.VarChar) { Value = idColumnName });
            }

            // taskData is null, so LoadDataTable opens its own connection and transaction. The
            // result is an untemplated table with no primary key.
            return LoadDataTable(null, _CreateProcName("PAGINATION", "get_data"), "Не удалось получить данные по странице", parametrs.ToArray());
        }

        /// <summary>
        /// Получить количество данных пейджинга.
        /// </summary>
        public int GetPaginationDataCount(string tableName, string whereClause)
        {
            var parametrs = new List<OraParameter>();
            parametrs.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });

            // p_count has no input value and is read back after the call. This works because
            // LoadDataTable adds this same OraParameter instance to the command.
            var paginationCount = new OraParameter("p_count", OraDbType.Int32) { Direction = ParameterDirection.InputOutput };
            parametrs.Add(paginationCount);

            if (!string.IsNullOrEmpty(whereClause))
                parametrs.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });

            // The returned table is discarded because the call is made for p_count, though a
            // p_cur_out cursor is still appended by _LoadTable.
            LoadDataTable(null, _CreateProcName("PAGINATION", "get_data_count"), "Не удалость получить data_count для пейджинации", parametrs.ToArray());

            // The output is unboxed as Decimal and narrowed to int. A DBNull or non-Decimal value
            // fails the unbox, and a count above Int32.MaxValue throws OverflowException.
            return (Int32)((Decimal)paginationCount.Value);
        }

        /// <summary>
        /// Получить уникальные значения таблицы пейджинга.
        /// </summary>
        public DataTable GetPaginationUniqValuesDataTable(string tableName, string columnName, string whereClause)
        {
            var parametrs = new List<OraParameter>();

            parametrs.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
            // The column whose distinct values are wanted is always bound, while the where clause
            // is optional as in the other methods.
            parametrs.Add(new OraParameter("p_column_name", OraDbType.VarChar) { Value = columnName });

            if (!string.IsNullOrEmpty(whereClause))
                parametrs.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });

            return LoadDataTable(null, _CreateProcName("PAGINATION", "get_uniq_values"), "Не удалость получить список значений для столбца", parametrs.ToArray());
        }

        /// <summary>
        /// Получить итоги.
        /// </summary>
        public DataTable GetPaginationSummaries(string tableName, String summariesClause, string whereClause)
        {
            var parametrs = new List<OraParameter>();

            parametrs.Add(new OraParameter("p_table_name", OraDbType.VarChar) { Value = tableName });
            parametrs.Add(new OraParameter("p_summaries_clause", OraDbType.VarChar) { Value = summariesClause });
            // Here p_where_clause is always bound, even when null or empty, unlike the other
            // pagination methods.
            parametrs.Add(new OraParameter("p_where_clause", OraDbType.VarChar) { Value = whereClause });

            return LoadDataTable(null, _CreateProcName("PAGINATION", "get_summaries"), "Не удалость получить итоги по столбцам", parametrs.ToArray());
        }

        /// <summary>
        /// Добавляет параметры запроса по умолчанию.
        /// </summary>
        protected virtual void AddDefaultParametrs(ICollection<OraParameter> parametrs)
        {
            // This parameter is added first to every command built by _LoadTable,
            // ExecuteNonQueryInTransaction, LoadTemplatedDataSet and ExecuteBulkNonQuery. It reads
            // User.ID, so User must be set, and overrides can add more defaults.
            var userOraParam = new OraParameter("p_cur_user", OraDbType.Int32);
            userOraParam.Value = User.ID;
            parametrs.Add(userOraParam);
        }
        #endregion

        #region Вспомогательные методы для работы с базой данных.

        /// <summary>
        /// Выполняет загрузку таблицы данных.
        /// </summary>
        private DataTable _LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            DataTable templateTable, string errorText)
        {
            try
            {
                // The command is constructed directly on the transaction, and procedureName is
                // turned into command text by GetCommandText for the active service.
                using (var cm = new OraCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure))
                {
                    AddDefaultParametrs(cm.Parameters);
                    if (addAdditionalParametersAction != null)
                        addAdditionalParametersAction(cm.Parameters);
                    
                    // The output cursor is appended after all input parameters, so p_cur_out is
                    // always last.
                    cm.Parameters.
                        Add("p_cur_out", OraDbType.RefCursor).
                        Direction = ParameterDirection.Output;
                    using (var da = new OraDataAdapter(cm))
                    {
                        // Fill adds rows into the given table, so a template's columns and primary
                        // key shape the result. Rows already in the table stay, and rows with a
                        // matching key are refreshed.
                        da.Fill(templateTable);
                        return templateTable;
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty error text falls back to a generic load message. The original exception
                // becomes the inner exception unless it is a user cancel.
                throw this.ProcessCommonException(errorText.IsEmpty() ? "Ошибка при загрузке данных." : errorText, ex);
            }
        }

        /// <summary>
        /// Chooses between a new table and a copy of a registered template. Untemplated: the table
        /// is named templateOrTableName, or "Table" when empty, and keyColumnNames become its
        /// primary key when any are given. Templated: the name must be non-empty and present in
        /// _dtTemplates, otherwise an argument exception is thrown, and keyColumnNames are not
        /// applied.
        /// </summary>
        private DataTable _LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            bool isTemplated, string templateOrTableName, string errorText, params string[] keyColumnNames)
        {
            DataTable resultTable;
            if (!isTemplated)
            {
                resultTable = new DataTable(templateOrTableName.IsEmpty() ? "Table" : templateOrTableName);
                resultTable = _LoadTable(tn, procedureName, addAdditionalParametersAction, resultTable, errorText);
                if (keyColumnNames.Length > 0)
                {
                    DataColumnHelper.SetPrimaryKey(resultTable, keyColumnNames);
                }
            }
            else
            {
                if (templateOrTableName.IsEmpty())
                {
                    throw new ArgumentNullException("Не указан шаблон таблицы.");
                }
                else
                {
                    if (!_dtTemplates.ContainsKey(templateOrTableName))
                    {
                        throw new ArgumentException("Указан неизвестный шаблон таблицы.");
                    }
                }
                // Copy clones schema and rows, so the stored template is never filled, and each
                // load starts from whatever rows the template holds.
                DataTable templateTable = _dtTemplates[templateOrTableName].Copy();
                resultTable = _LoadTable(tn, procedureName, addAdditionalParametersAction, templateTable, errorText);
            }
            return resultTable;
        }

        /// <summary>
        /// Runs the transaction-scoped load inside ExecuteTransaction with an empty error text. A
        /// failure is converted with errorText inside _LoadTable and then wrapped again with the
        /// generic database message, so the caller's text ends up as an inner exception.
        /// </summary>
        private DataTable _LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            bool isTemplated, string templateOrTableName, string errorText, params string[] keyColumnNames)
        {
            DataTable result = null;
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                result = _LoadTable(tn, procedureName, addAdditionalParametersAction, isTemplated, templateOrTableName, errorText, keyColumnNames);
            }, string.Empty);
            return result;
        }

        /// <summary>
        /// Same wrapping as above for a caller-supplied table, which is filled in place and
        /// returned.
        /// </summary>
        private DataTable _LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            DataTable table, string errorText)
        {
            DataTable result = null;
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                result = _LoadTable(tn, procedureName, addAdditionalParametersAction, table, errorText);
            }, string.Empty);
            return result;
        }

        /// <summary>
        /// Выполняет произвольный простой запрос.
        /// </summary>
        protected void ExecuteNonQuery(BaseTaskData taskData, string procedureName, string errorText,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<OraParameterCollection> afterExecuteAction = null)
        {
            // Passes a null error text to the inner call, so the inner conversion gets no message
            // and the caller's errorText is applied by ExecuteTransaction.
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                ExecuteNonQueryInTransaction(taskData, tn, procedureName, null, addAdditionalParametersAction, afterExecuteAction);
            }, errorText);
        }

        /// <summary>
        /// Выполняет произвольный простой запрос в транзакции.
        /// </summary>
        protected void ExecuteNonQueryInTransaction(BaseTaskData taskData, OraTransaction tn, string procedureName, string errorText,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<OraParameterCollection> afterExecuteAction = null)
        {
            try
            {
                // Uses the virtual CreateCommand, so the command comes from the remote or local
                // service according to the connection mode.
                using (var cm = CreateCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure))
                {
                    AddDefaultParametrs(cm.Parameters);
                    if (addAdditionalParametersAction != null)
                        addAdditionalParametersAction(cm.Parameters);
                    // afterExecuteAction runs only after a successful execution, so it can read
                    // output parameters from the same collection.
                    cm.ExecuteNonQuery();
                    if (afterExecuteAction != null)
                        afterExecuteAction(cm.Parameters);
                }
            }
            catch (Exception ex)
            {
                throw this.ProcessCommonException(errorText, ex);
            }
        }

        /// <summary>
        /// Исполняет тело кода, переданного в качестве <paramref name="transactionBodyHandler"/> в транзакции.
        /// </summary>
        protected void ExecuteTransaction(BaseTaskData taskData, Action<OraTransaction> transactionBodyHandler, string errorText)
        {
            try
            {
                // CreateConnection calls CheckConnected, so this throws before the body runs if
                // the provider has not connected.
                using (var cn = CreateConnection())
                {
                    cn.Open();

                    try
                    {
                        // taskData holds the open connection only while the body runs. The finally
                        // block resets it to null whether the body succeeds or fails.
                        if (taskData != null)
                        {
                            taskData.SetCurrentConnection(cn);
                        }

                        using (OraTransaction tn = cn.BeginTransaction())
                        {
                            try
                            {
                                // A null handler still opens and commits an empty transaction.
                                if (transactionBodyHandler != null)
                                    transactionBodyHandler(tn);
                                tn.Commit();
                            }
                            catch
                            {
                                // An exception from the body or from Commit triggers Rollback and
                                // is rethrown to the outer catch. If Rollback itself throws, that
                                // exception replaces the original one.
                                tn.Rollback();
                                throw;
                            }
                        }
                    }
                    finally
                    {
                        if (taskData != null)
                        {
                            taskData.SetCurrentConnection((OraConnection)null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty errorText falls back to a generic database message, and a user-cancel
                // database error becomes AsyncTaskCancelledException instead.
                throw this.ProcessCommonException(errorText.IsEmpty() ? "Ошибка при обращении к БД." : errorText, ex);
            }
        }

        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных.
        /// </summary>
        protected DataTable LoadTemplatedTable(BaseTaskData taskData, string procedureName, string templateName,
            Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
        {
            // Templated load by name in a new transaction. The template must already be registered
            // in _dtTemplates, and keyColumnNames are not applied on this path.
            return _LoadTable(taskData, procedureName, addAdditionalParametersAction, true, templateName, errorText, keyColumnNames);
        }

        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных.
        /// </summary>
        protected DataTable LoadTemplatedTable(BaseTaskData taskData, string procedureName, DataTable tempalteTable,
            Action<OraParameterCollection> addAdditionalParametersAction, string errorText)
        {
            // Fills the caller's table object itself, so it is modified and returned in a new
            // transaction.
            return _LoadTable(taskData, procedureName, addAdditionalParametersAction, tempalteTable, errorText);
        }

        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных в рамках транзакции.
        /// </summary>
        protected DataTable LoadTemplatedTable(OraTransaction tn, string procedureName, string templateName,
            Action<OraParameterCollection> addAdditionalParametersAction, string errorText, params string[] keyColumnNames)
        {
            // Same as the named-template form, but inside the caller's transaction, so nothing is
            // committed here.
            return _LoadTable(tn, procedureName, addAdditionalParametersAction, true, templateName, errorText, keyColumnNames);
        }

        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных в рамках транзакции.
        /// </summary>
        protected DataTable LoadTemplatedTable(OraTransaction tn, string procedureName, DataTable tempalteTable,
            Action<OraParameterCollection> addAdditionalParametersAction, string errorText)
        {
            return _LoadTable(tn, procedureName, addAdditionalParametersAction, tempalteTable, errorText);
        }

        /// <summary>
        /// Выполняет загрузку таблицы общей структуры данных.
        /// </summary>
        protected DataTable LoadCommonTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            string tableName, string errorText, params string[] keyColumnNames)
        {
            // Loads into a fresh untyped table named tableName, with an optional primary key, in a
            // new transaction.
            return _LoadTable(taskData, procedureName, addAdditionalParametersAction, false, tableName, errorText, keyColumnNames);
        }

        /// <summary>
        /// Выполняет загрузку таблицы общей структуры данных в рамках транзакции.
        /// </summary>
        protected DataTable LoadCommonTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            string tableName, string errorText, params string[] keyColumnNames)
        {
            return _LoadTable(tn, procedureName, addAdditionalParametersAction, false, tableName, errorText, keyColumnNames);
        }


        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных.
        /// </summary>
        protected DataTable LoadTable(BaseTaskData taskData, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            string errorText, params string[] keyColumnNames)
        {
            // A convenience form of LoadCommonTable that passes no table name.
            return LoadCommonTable(taskData, procedureName, addAdditionalParametersAction, null, errorText, keyColumnNames);
        }

        /// <summary>
        /// Выполняет загрузку типизированной таблицы данных в рамках транзакции.
        /// </summary>
        protected DataTable LoadTable(OraTransaction tn, string procedureName, Action<OraParameterCollection> addAdditionalParametersAction,
            string errorText, params string[] keyColumnNames)
        {
            return LoadCommonTable(tn, procedureName, addAdditionalParametersAction, null, errorText, keyColumnNames);
        }

        /// <summary>
        /// Выполняет загрузку таблицы данных.
        /// </summary>
        public DataTable LoadDataTable(BaseTaskData taskData, string procedureName, string exceptionMessage,
            params OraParameter[] parameters)
        {
            // Adds each prepared OraParameter to the command between p_cur_user and p_cur_out.
            // Because the same objects are added, their output values are visible to the caller
            // afterwards, and calling with no parameters adds none.
            return _LoadTable(taskData, procedureName, delegate(OraParameterCollection parametrs)
            {
                foreach (OraParameter param in parameters)
                {
                    parametrs.Add(param);
                }                
            }, false, null, exceptionMessage);
        }

        /// <summary>
        /// Выполняет загрузку типизированного набора данных.
        /// </summary>
        /// <param name="tn">Транзакция, в рамках которой нужно выполнить запрос.</param>
        /// <param name="procedureName">Название хранимой процедуры, используемой для загрузки данных.</param>
        /// <param name="ds">Загружаемый типизированный набор данных (содержит структуру и первичные ключи таблиц).</param>
        /// <param name="addAdditionalParametersAction">Действие, выполняемое для добавления дополнительных параметров запроса.</param>
        /// <param name="errorText">Текст ошибки.</param>
        protected DataSet LoadTemplatedDataSet(OraTransaction tn, string procedureName, DataSet ds,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText,
            Action<OraParameterCollection> afterExecuteAction = null)
        {
            try
            {
                using (var cm = new OraCommand(tn, GetCommandText(procedureName), CommandType.StoredProcedure))
                {
                    AddDefaultParametrs(cm.Parameters);
                    if (addAdditionalParametersAction != null)
                        addAdditionalParametersAction(cm.Parameters);

                    cm.Parameters.
                        Add("p_cur_out", OraDbType.RefCursor).
                        Direction = ParameterDirection.Output;

                    // One extra cursor is bound for each table beyond the first. For example, a
                    // DataSet with 3 tables gets p_cur_out, p_cur_out1 and p_cur_out2, and 0 or 1
                    // table gets only p_cur_out.
                    for (Int32 i = 1; i < ds.Tables.Count; i++)
                    {
                        cm.Parameters.
                            Add(string.Format("p_cur_out{0}", i), OraDbType.RefCursor).
                            Direction = ParameterDirection.Output;
                    }

                    using (OraDataAdapter da = new OraDataAdapter(cm))
                    {
                        da.Fill(ds);
                        // afterExecuteAction sees the output parameters first, then
                        // dataSetPostProcessAction receives a DataSetHelper over the filled set,
                        // which is returned as the same object that was passed in.
                        if (afterExecuteAction != null)
                            afterExecuteAction(cm.Parameters);
                        if (dataSetPostProcessAction != null)
                            dataSetPostProcessAction(new DataSetHelper(ds));

                        return ds;
                    }
                }
            }
            catch (Exception ex)
            {
                throw this.ProcessCommonException(errorText.IsEmpty() ? "Ошибка при загрузке данных." : errorText, ex);
            }
        }

        /// <summary>
        /// Runs the transaction-scoped form in a new transaction. Errors are converted with
        /// errorText inside and wrapped again with the generic database message outside.
        /// </summary>
        protected DataSet LoadTemplatedDataSet(BaseTaskData taskData, string procedureName, DataSet ds,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText,
            Action<OraParameterCollection> afterExecuteAction = null)
        {
            DataSet result = null;
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                result = LoadTemplatedDataSet(tn, procedureName, ds, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
            }, string.Empty);
            return result;
        }

        /// <summary>
        /// Loads into an untyped DataSet of outputTablesCount tables within a new transaction.
        /// </summary>
        protected DataSet LoadCommonDataSet(BaseTaskData taskData, string procedureName, Int32 outputTablesCount,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText,
            Action<OraParameterCollection> afterExecuteAction = null)
        {
            DataSet result = null;
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                result = LoadCommonDataSet(tn, procedureName, outputTablesCount, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
            }, string.Empty);
            return result;
        }

        protected DataSet LoadCommonDataSet(OraTransaction tn, string procedureName, Int32 outputTablesCount,
            Action<OraParameterCollection> addAdditionalParametersAction, Action<DataSetHelper> dataSetPostProcessAction, string errorText,
            Action<OraParameterCollection> afterExecuteAction = null)
        {
            // The number of empty tables created here decides how many ref-cursor outputs
            // LoadTemplatedDataSet binds.
            var ds = new DataSet();
            for (Int32 i = 0; i < outputTablesCount; i++)
            {
                ds.Tables.Add(new DataTable());
            }

            return LoadTemplatedDataSet(tn, procedureName, ds, addAdditionalParametersAction, dataSetPostProcessAction, errorText, afterExecuteAction);
        }
        #endregion

        #region Вставка/обновление данных пакетными запросами.

        /// <summary>
        /// Выполняет пакетное обновление данных.
        /// </summary>
        protected void ExecuteBulkNonQuery<TDataItem>(OraTransaction tn, string procedureName, IEnumerable<TDataItem> items, Action<OraBulkParameterCollection, TDataItem> addAdditionalParametersAction)
        {
            // Создаём пакетный запрос.
            using (var bulkCommand = new OraBulkCommand(tn))
            {
                // Добавляем к запросу хранимые процедуры.
                foreach (var dataItem in items)
                {
                    // Each item gets its own call with p_cur_user first and its item-specific
                    // parameters after. An empty items sequence still executes an empty bulk
                    // command.
                    var storedProc = new OraBulkCommandCall(procedureName);

                    // Инициализируем основные параметры.
                    AddDefaultParametrs(storedProc.Parameters);

                    // Инициализируем доп.параметры.
                    if (addAdditionalParametersAction != null)
                        addAdditionalParametersAction(storedProc.Parameters, dataItem);

                    // No exception handling happens in this overload, so failures reach the caller
                    // or the enclosing ExecuteTransaction unchanged.
                    bulkCommand.Add(storedProc);
                }

                // Выполняем пакетный запрос.
                bulkCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs all item calls in one new transaction, so they commit or roll back together, under
        /// a fixed save-error message.
        /// </summary>
        protected void ExecuteBulkNonQuery<TDataItem>(BaseTaskData taskData, string procedureName, IEnumerable<TDataItem> items, string errorText, Action<OraBulkParameterCollection, TDataItem> addAdditionalParametersAction)
        {
            ExecuteTransaction(taskData, delegate(OraTransaction tn)
            {
                ExecuteBulkNonQuery(tn, procedureName, items, addAdditionalParametersAction);
            }, "ошибка при сохранении данных");
        }

        #endregion
    }
}
