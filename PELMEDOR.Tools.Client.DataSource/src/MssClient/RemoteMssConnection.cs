using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Contracts;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Common.DataSource.MssClient;
using PELMEDOR.Tools.Server.Core.Service.Misc;
using PELMEDOR.Tools.Common.Core.Data;

namespace PELMEDOR.Tools.Client.DataSource.MssClient
{
    /// <summary>
    /// Обеспечивает взаимодействие с удаленным MSS-источником.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    public sealed class RemoteMssConnection : MssConnection
    {
        #region Private fields...

        /// <summary>
        /// Guards _remoteCommandKey. It is set by the thread running a command and read by a cancel
        /// call that may come from another thread.
        /// </summary>
        private readonly object _remoteCommandLock = new object();
        private RemMssGeneralService _remoteService;
        private TransactionInfo _remoteTransaction;
        /// <summary>
        /// Key of the command currently running on the server. It is null when nothing is running,
        /// so a cancel request then does nothing.
        /// </summary>
        private string _remoteCommandKey;

        #endregion

        #region Ctor and Dtor...

        /// <summary>
        /// Конструктор. Инициализирует объект, задавая удаленный сервер.
        /// </summary>
        /// <param name="remoteServer">Объект сервера с которым будет производиться взаимодействие.</param>
        public RemoteMssConnection(RemMssGeneralService remoteServer)
        {
            _remoteService = remoteServer;
        }

        /// <summary>
        /// Конструктор. Инициализирует объект, задавая удаленный сервер.
        /// </summary>
        /// <param name="remoteServer">Объект сервера с которым будет производиться взаимодействие.</param>
        /// <param name="denyCrossThreadCalls">Запрещать ли использовать из разных потоков.</param>
        public RemoteMssConnection(RemMssGeneralService remoteServer, bool denyCrossThreadCalls)
            : base(denyCrossThreadCalls)
        {
            _remoteService = remoteServer;
        }

        /// <summary>
        /// Удаленное соединение с источником данных.
        /// </summary>
        /// <remarks>
        /// Сеанс удаленного соединения поддерживается постоянно.
        /// </remarks>
        public override ConnectionState State
        {
            // The session is held by the service, so this connection always reports Open and has
            // no local open or close.
            get { return ConnectionState.Open; }
        }

        #endregion

        #region Internal methods...

        /// <summary>
        /// Метод устанавливает подключение, если соединение закрыто.
        /// </summary>
        protected override void InternalOpen()
        {
            // ...никаких действий не требуется.
        }

        /// <summary>
        /// Указывает на необходимость начать транзакцию для соединения.
        /// </summary>
        /// <param name="isolationLevel">Уровень изоляции транзакции.</param>
        protected override MssTransaction InternalBeginTransaction(IsolationLevel isolationLevel)
        {
            // The service returns the transaction info. Its name is attached to every later
            // command so the server runs them inside this transaction.
            _remoteTransaction = _remoteService.BeginTransaction((int) isolationLevel);
            return CreateTransaction(isolationLevel);
        }

        /// <summary>
        /// Указывает, что транзакция для соединения зафиксирована.
        /// </summary>
        protected override void InternalCommit()
        {
            // Does nothing when no remote transaction was begun. Clearing the field afterwards
            // stops later commands from carrying a finished transaction name.
            if (_remoteTransaction != null)
            {
                _remoteService.CommitTransaction(_remoteTransaction);
                _remoteTransaction = null;
            }
        }

        /// <summary>
        /// Указывает, что транзакция для соединения откачена.
        /// </summary>
        protected override void InternalRollback()
        {
            if (_remoteTransaction != null)
            {
                _remoteService.RollbackTransaction(_remoteTransaction);
                _remoteTransaction = null;
            }
        }

        /// <summary>
        /// Метод генерирует новый GUID.
        /// </summary>
        /// <returns>Возвращается строковое представление нового GUID.</returns>
        private static string _GenerateNewCommandKey()
        {
            // Format "D" gives the hyphenated 8-4-4-4-12 hex form. A fresh key per call makes a
            // cancel request target only this command.
            return Guid.NewGuid().ToString("D");
        }

        /// <summary>
        /// Выполняет команду, которая не возвращает строки.
        /// </summary>
        /// <param name="command">Команда, которая должна быть выполнена.</param>
        /// <returns>Возвращается количество строк, обработанных командой.</returns>
        protected override int InternalExecuteNonQuery(MssCommand command)
        {
            // The key is generated first because it is written into the command XML. It must equal
            // the key published for cancellation.
            var newCommandKey = _GenerateNewCommandKey();
            // Перед передачей на сервере подготовим параметры к передаче
            var remoteParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;
            try
            {
                // The key is published only after the parameters are built. Until then,
                // cancellation is caught by the ThrowIfCommandCancelled checks inside preparation.
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(remoteParameters);
            }
            finally
            {
                // Runs even when the service call throws, so a later cancel cannot reach a command
                // that has already ended.
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }
            // Осуществим разбор возвращенного значения
            _ProcessResult(command, result);
            // No row count comes back from the service, so the result is always 0.
            return 0;
        }

        /// <summary>
        /// Выполняет команду SQL и заполняет DataSet с помощью IDataAdapter удаленного источника.
        /// </summary>
        /// <param name="command">Команда, которая должна быть выполнена.</param>
        /// <param name="dataSet">Объект DataSet, который нужно заполнить.</param>
        /// <returns>
        /// Возвращается количество строк, которое было успешно добавлено или обновлено в DataSet.
        /// </returns>
        /// <remarks>
        /// ВАЖНО! Флаг MissingSchemaAction не используется.
        /// </remarks>
        protected override int InternalFill(MssCommand command, DataSet dataSet)
        {
            // Same key protocol as InternalExecuteNonQuery: generate, build, publish, run, then
            // clear in finally.
            var newCommandKey = _GenerateNewCommandKey();
            // Перед передачей на сервере подготовим параметры к передаче
            var remoteParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;
            try
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(remoteParameters);
            }
            finally
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }
            // Осуществим разбор возвращенного значения
            _ProcessResult(command, dataSet, result);
            return 0;
        }

        /// <summary>
        /// Выполняет команду SQL и заполняет DataTable с помощью IDataAdapter удаленного источника.
        /// </summary>
        /// <param name="command">Команда, которая должна быть выполнена.</param>
        /// <param name="dataTable">Объект DataTable, который нужно заполнить.</param>
        /// <returns>
        /// Возвращается количество строк, которое было успешно добавлено или обновлено в DataTable.
        /// </returns>
        /// <remarks>
        /// ВАЖНО! Флаг MissingSchemaAction не используется.
        /// </remarks>
        protected override int InternalFill(MssCommand command, DataTable dataTable)
        {
            // Same key protocol as InternalExecuteNonQuery: generate, build, publish, run, then
            // clear in finally.
            var newCommandKey = _GenerateNewCommandKey();
            // Перед передачей на сервере подготовим параметры к передаче
            var remoteParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;
            try
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(remoteParameters);
            }
            finally
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }
            // Осуществим разбор возвращенного значения
            _ProcessResult(command, dataTable, result);
            return 0;
        }

        /// <summary>
        /// Запрос к удаленному источнику, который обрабатывает результат и возвращает
        /// поток строк.
        /// <para>Метод не поддерживается.</para>
        /// </summary>
        /// <param name="command">Команда, которая должна быть выполнена.</param>
        /// <returns>Не используется.</returns>
        protected override DbDataReader InternalExecuteReader(MssCommand command)
        {
            // Results arrive as one serialized block, so a streaming reader cannot be offered.
            throw new NotSupportedException("Выборка данных через ExecuteReader не поддерживается.");
        }

        /// <summary>
        /// Прерывает выполнение текущей команды, выполняемой на удаленном источнике.
        /// </summary>
        /// <remarks>
        /// В зависимости от наличия поддержки, операция может и не выполняться.
        /// </remarks>
        protected override void InternalCancelCurrentCommand()
        {
            // Uses the same lock as the execute path, so the key cannot be cleared between this
            // check and its use. The cancel request carries only the key.
            lock (_remoteCommandLock)
            {
                if (_remoteCommandKey != null)
                {
                    var remoteParameters = _PrepareParametersForCancel(_remoteCommandKey);
                    _remoteService.CancelCommand(remoteParameters);
                }
            }          
        }

        /// <summary>
        /// Подготавливает данные команды для передачи на удаленный источник.
        /// </summary>
        /// <param name="command">Команда, которую необходимо передать на источник.</param>
        /// <param name="remoteCommandKey">Уникальный ключ для выполняемой на удаленном источнике команды.</param>
        /// <returns>Возвращает данные для передачи на удаленный источник.</returns>
        private CommandParameters _PrepareParametersForExecute(MssCommand command, string remoteCommandKey)
        {
            // Cancellation is checked before, during and after building the request, so a long
            // parameter list stops early.
            ThrowIfCommandCancelled();

            var xml = new System.Xml.XmlDocument();
            System.Xml.XmlNode rootNode = xml.CreateNode(System.Xml.XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
            xml.AppendChild(rootNode);
            var cmdNode = new SafeXmlNode(rootNode.OwnerDocument.CreateNode(System.Xml.XmlNodeType.Element, "Command", string.Empty));
            rootNode.AppendChild(cmdNode);
            cmdNode.AddAttribute("CommandKey", remoteCommandKey);
            cmdNode.AddAttribute("CommandText", command.CommandText);
            cmdNode.AddAttribute("CommandType", command.CommandType.ToString());
            cmdNode.AddAttribute("CommandTimeout", command.CommandTimeout, MssCommand.DefaultCommandTimeout);
            // TransactionName is written only while a remote transaction is active; otherwise the
            // command is sent without it.
            if (_remoteTransaction != null)
                cmdNode.AddAttribute("TransactionName", _remoteTransaction.TransactionName);

            // Created only when a binary parameter has data, so it stays null when there are none.
            Dictionary<string, RawData> rawBlobContent = null;
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                ThrowIfCommandCancelled();
                _AddRemoteParameter(cmdNode, command.Parameters[i], ref rawBlobContent);
            }
            ThrowIfCommandCancelled();
            // Compression follows what the service reports it supports.
            return new CommandParameters(RawDataCompressor.CompressXml(xml, CompressionType.GZip, _remoteService.SupportSmartDataCompression), rawBlobContent);
        }

        /// <summary>
        /// Подготавливает данные команды на прерывание выполняемой на удаленном источнике команды.
        /// </summary>
        /// <param name="remoteCommandKey">Уникальный ключ для выполняемой на удаленном источнике команды.</param>
        /// <returns>Возвращает данные для передачи на удаленный источник.</returns>
        private CommandParameters _PrepareParametersForCancel(string remoteCommandKey)
        {
            // The cancel document holds only the root and a Command node with the key. It skips
            // the cancellation checks because it is the cancel itself.
            var xml = new System.Xml.XmlDocument();
            System.Xml.XmlNode rootNode = xml.CreateNode(System.Xml.XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
            xml.AppendChild(rootNode);
            var cmdNode = new SafeXmlNode(rootNode.OwnerDocument.CreateNode(System.Xml.XmlNodeType.Element, "Command", string.Empty));
            rootNode.AppendChild(cmdNode);
            cmdNode.AddAttribute("CommandKey", remoteCommandKey);
            return new CommandParameters(RawDataCompressor.CompressXml(xml, CompressionType.GZip, _remoteService.SupportSmartDataCompression), null);
        }

        /// <summary>
        /// Добавляет данные параметра для передачи на удаленный источник.
        /// </summary>
        /// <param name="parentNode">Родительский узел для параметра.</param>
        /// <param name="parameter">Объект параметра, для которого необходимо получить данные.</param>
        /// <param name="rawBlobContent">Словарь необработанных данных для больших двоичных объектов,
        /// перечисленных в качестве выходных параметров.</param>
        private void _AddRemoteParameter(System.Xml.XmlNode parentNode, MssParameter parameter, ref Dictionary<string, RawData> rawBlobContent)
        {
            var paramNode = new SafeXmlNode(parentNode.OwnerDocument.CreateNode(System.Xml.XmlNodeType.Element, "Parameter", string.Empty));
            parentNode.AppendChild(paramNode);

            paramNode.AddAttribute("Name", parameter.ParameterName);
            paramNode.AddAttribute("Direction", parameter.Direction.ToString());
            paramNode.AddAttribute("Type", parameter.SqlDbType.ToString());
            // Size is written only when positive; zero or a negative size is left out.
            if (parameter.Size > 0)
                paramNode.AddAttribute("Size", parameter.Size);
            // Name, direction and type are always sent. The value is left out when there is none,
            // and for Output and ReturnValue parameters. Input and InputOutput parameters send it.
            if (!parameter.HasValue || parameter.Direction == ParameterDirection.Output ||
                parameter.Direction == ParameterDirection.ReturnValue)
                return;

            switch (parameter.SqlDbType)
            {
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    paramNode.AddAttribute("Value", SafeConvert.ToDecimal(parameter.Value, 0));
                    break;
                case SqlDbType.BigInt:
                    paramNode.AddAttribute("Value", SafeConvert.ToInt64(parameter.Value, 0));
                    break;
                case SqlDbType.Int:
                    paramNode.AddAttribute("Value", SafeConvert.ToInt32(parameter.Value, 0));
                    break;
                case SqlDbType.SmallInt:
                    paramNode.AddAttribute("Value", SafeConvert.ToInt16(parameter.Value, 0));
                    break;
                case SqlDbType.TinyInt:
                    paramNode.AddAttribute("Value", (short)SafeConvert.ToByte(parameter.Value, 0));
                    break;
                case SqlDbType.Float:
                    paramNode.AddAttribute("Value", SafeConvert.ToDouble(parameter.Value, 0));
                    break;
                case SqlDbType.Real:
                    paramNode.AddAttribute("Value", SafeConvert.ToSingle(parameter.Value, 0));
                    break;
                case SqlDbType.Bit:
                    paramNode.AddAttribute("Value", SafeConvert.ToBoolean(parameter.Value));
                    break;
                case SqlDbType.Binary:
                case SqlDbType.Image:
                case SqlDbType.VarBinary:
                    // Binary values do not travel in the XML. They go compressed in a dictionary
                    // keyed by parameter name. A null, empty or unconvertible buffer is not sent
                    // at all.
                    var buffer = _ToByteArray(parameter.Value);
                    if ((buffer != null) && (buffer.Length > 0))
                    {
                        if (rawBlobContent == null)
                            rawBlobContent = new Dictionary<string, RawData>();
                        // The indexer overwrites, so a repeated parameter name keeps only the last
                        // buffer.
                        rawBlobContent[parameter.ParameterName] = RawDataCompressor.Compress(buffer, CompressionType.GZip, _remoteService.SupportSmartDataCompression);
                    }
                    break;
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                case SqlDbType.Xml:
                    paramNode.AddAttribute("Value", SafeConvert.ToString(parameter.Value, ""));
                    break;
                case SqlDbType.UniqueIdentifier:
                    paramNode.AddAttribute("Value", SafeConvert.ToGuid(parameter.Value));
                    break;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Date:
                case SqlDbType.DateTime2:
                    paramNode.AddAttribute("Value", SafeConvert.ToDateTime(parameter.Value));
                    break;
                case SqlDbType.Time:
                    paramNode.AddAttribute("Value", SafeConvert.ToTimeSpan(parameter.Value));
                    break;
                case SqlDbType.DateTimeOffset:
                    paramNode.AddAttribute("Value", SafeConvert.ToDateTimeOffset(parameter.Value));
                    break;
                case SqlDbType.Timestamp:
                    paramNode.AddAttribute("Value", SafeConvert.ToByteArray(parameter.Value));
                    break;
                default:
                    // Any type not listed here, such as Variant or Structured, is rejected before
                    // anything is sent.
                    throw new ArgumentException(string.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.",
                        parameter.SqlDbType, parameter.ParameterName));
            }
        }

        /// <summary>
        /// Осуществляет разбор возвращенного с удаленного источника результата для команды.
        /// </summary>
        /// <param name="command">Команда, которая была передана на сервер для выполнения.</param>
        /// <param name="result">Результат выполнения команды удаленным источником.</param>
        private void _ProcessResult(MssCommand command, CommandResult result)
        {
            // Runs after the service call has returned. A null OutParameters means no output
            // values, and all parameters keep their current values.
            ThrowIfCommandCancelled();
            if (result.OutParameters == null)
                return;

            var outXml = RawDataCompressor.DecompressXml(result.OutParameters);
            // Проверим правильность XML-структуры
            ThrowIfCommandCancelled();
            var docNode = new SafeXmlNode(outXml.DocumentElement);
            // The root name must match the one written by _PrepareParametersForExecute.
            if (docNode.Node.Name != "DramevanDataWarehouse")
                throw new ArgumentException("Переданный результат имеет неизвестный формат.");
            // Найдем в ней узел команды
            ThrowIfCommandCancelled();
            var cmdNode = docNode.SelectSingleNode("./Command");
            // A missing Command node is treated as no output parameters.
            if (cmdNode == null)
                return;
            // Разберем его - это должен быть список возвращенных параметров команды
            var nodeList = cmdNode.SelectNodes("./Parameter");
            for (int i = 0; i < nodeList.Count; i++)
            {
                ThrowIfCommandCancelled();
                var paramNode = new SafeXmlNode(nodeList[i]);
                var paramName = paramNode.ToString("./@Name", "");
                // Each returned parameter must exist on the command by name. An unknown name
                // throws, and the parameters after it are not applied.
                if (command.Parameters.Contains(paramName))
                    _ParseOutParameterValue(paramNode, command.Parameters[paramName], result.OutBlobContent);
                else
                    throw new ArgumentException(string.Format("Указан неизвестный выходной параметр '{0}'.", paramName));
            }
        }

        /// <summary>
        /// Осуществляет разбор возвращенного с удаленного источника результата для команды.
        /// </summary>
        /// <param name="command">Команда, которая была передана на сервер для выполнения.</param>
        /// <param name="dataSet">DataSet, который надо заполнить.</param>
        /// <param name="result">Результат выполнения команды удаленным источником.</param>
        private int _ProcessResult(MssCommand command, DataSet dataSet, CommandResult result)
        {
            // Общая обработка параметров
            _ProcessResult(command, result);
            // Таблицы данных. Может ничего не прийти
            if (result.Dataset == null)
                return 0;
            ThrowIfCommandCancelled();
            // Decompression and deserialization take the cancellation check as a callback, so a
            // large result can be stopped partway.
            var rawDatasetData = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);
            ThrowIfCommandCancelled();
            DataSetSerializer.Deserialize(dataSet, rawDatasetData, ThrowIfCommandCancelled);

            // This is the byte length of the decompressed data, not a row count.
            return rawDatasetData != null ? rawDatasetData.Length : 0;
        }

        /// <summary>
        /// Осуществляет разбор возвращенного с удаленного источника результата для команды.
        /// </summary>
        /// <param name="command">Команда, которая была передана на сервер для выполнения.</param>
        /// <param name="dataTable">DataTable, который надо заполнить.</param>
        /// <param name="result">Результат выполнения команды удаленным источником.</param>
        private int _ProcessResult(MssCommand command, DataTable dataTable, CommandResult result)
        {
            // Общая обработка параметров
            _ProcessResult(command, result);
            // Таблицы данных. Может ничего не прийти
            if (result.Dataset == null)
                return 0;
            ThrowIfCommandCancelled();
            // Same flow as the DataSet overload, but the data is deserialized into a single table.
            var rawDatasetData = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);
            ThrowIfCommandCancelled();
            DataSetSerializer.Deserialize(dataTable, rawDatasetData, ThrowIfCommandCancelled);

            return rawDatasetData != null ? rawDatasetData.Length : 0;
        }

        /// <summary>
        /// Извлекает из XML-структуры значение переданного параметра.
        /// </summary>
        /// <param name="paramNode">XML-структура, посвященная параметру.</param>
        /// <param name="parameter">Объект параметра, значение которого необходимо обработать.</param>
        /// <param name="outBlobContent">Словарь ключей хранилищ больших двоичных объектов.</param>
        private void _ParseOutParameterValue(SafeXmlNode paramNode, MssParameter parameter, Dictionary<string, RawData> outBlobContent)
        {
            switch (parameter.SqlDbType)
            {
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney:
                    parameter.Value = paramNode.ToDecimalSqlParam("./@Value");
                    break;
                case SqlDbType.BigInt:
                    parameter.Value = paramNode.ToInt64SqlParam("./@Value");
                    break;
                case SqlDbType.Int:
                    parameter.Value = paramNode.ToInt32SqlParam("./@Value");
                    break;
                case SqlDbType.SmallInt:
                    parameter.Value = paramNode.ToInt16SqlParam("./@Value");
                    break;
                case SqlDbType.TinyInt:
                    parameter.Value = paramNode.ToByteSqlParam("./@Value");
                    break;
                case SqlDbType.Float:
                    parameter.Value = paramNode.ToDoubleSqlParam("./@Value");
                    break;
                case SqlDbType.Real:
                    parameter.Value = paramNode.ToSingleSqlParam("./@Value");
                    break;
                case SqlDbType.Bit:
                    parameter.Value = paramNode.ToBooleanSqlParam("./@Value");
                    break;
                case SqlDbType.Binary:
                case SqlDbType.Image:
                case SqlDbType.VarBinary:
                    // A binary output must be present in the blob dictionary, otherwise this
                    // throws. An empty buffer leaves the previous value in place.
                    if ((outBlobContent != null) && outBlobContent.ContainsKey(parameter.ParameterName))
                    {
                        var buffer = RawDataCompressor.Decompress(outBlobContent[parameter.ParameterName], ThrowIfCommandCancelled);
                        if ((buffer != null) && (buffer.Length > 0))
                            parameter.Value = buffer;
                    }
                    else
                        throw new ArithmeticException(string.Format("Не указано значение параметра '{0}'.", parameter.ParameterName));
                    break;
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                case SqlDbType.Xml:
                    // A missing or empty string leaves Value unchanged, so an empty output string
                    // looks the same as no value.
                    string stringValue = paramNode.ToString("./@Value", null);
                    if (!string.IsNullOrEmpty(stringValue))
                        parameter.Value = stringValue;
                    break;
                case SqlDbType.UniqueIdentifier:
                    parameter.Value = paramNode.ToGuidSqlParam("./@Value");
                    break;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.Date:
                case SqlDbType.DateTime2:
                    parameter.Value = paramNode.ToDateTimeSqlParam("./@Value");
                    break;
                case SqlDbType.Time:
                    parameter.Value = paramNode.ToTimeSpanSqlParam("./@Value");
                    break;
                case SqlDbType.DateTimeOffset:
                    parameter.Value = paramNode.ToDateTimeOffsetSqlParam("./@Value");
                    break;
                case SqlDbType.Timestamp:
                    parameter.Value = paramNode.ToByteArraySqlParam("./@Value");
                    break;
                default:
                    throw new ArgumentException(string.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.",
                        parameter.SqlDbType, parameter.ParameterName));
            }
        }

        /// <summary>
        /// Метод преобразует значение (если это возможно) в массив данных <c>System.Byte[]</c>.
        /// </summary>
        /// <param name="value">Значение, которое необходимо 
        /// преобразовать в массив <c>System.Byte[]</c>.</param>
        /// <returns>Возвращается результат преобразования.</returns>
        private static byte[] _ToByteArray(object value)
        {
            // Anything other than byte[] or MemoryStream yields null, and such a value is then not
            // sent.
            if ((value == null) || (value == DBNull.Value))
                return null;
            if (value is byte[])
                return (byte[])value;
            // ToArray copies the whole stream whatever its Position is.
            if (value is System.IO.MemoryStream)
                return ((System.IO.MemoryStream)value).ToArray();
            return null;
        }
        #endregion

        #region Public methods...

        public override void Dispose()
        {
            base.Dispose();
            // Прервем взаимодействие с сервером
            if (_remoteService != null)
                _remoteService = null;
        }

        #endregion
    }

}
