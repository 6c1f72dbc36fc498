/*
 * Implements an OraConnection whose work is done by a remote service: each command is written into
 * a GZip-compressed XML document, with binary parameter values sent beside it as separately
 * compressed blobs, and run through RemGeneralService.ExecuteCommand. The reply's XML and dataset
 * are decompressed back into the command's output parameters and the caller's DataSet or
 * DataTable. A transaction is kept as the service's TransactionInfo, and its name is stamped on
 * every command while it is open. A fresh GUID key, published under a lock for the length of each
 * remote call, lets InternalCancelCurrentCommand tell the service which call to stop, while
 * ThrowIfCommandCancelled checks between steps end local work early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Devart.Data.Oracle;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Server.Core.Service.Misc;
using PELMEDOR.Tools.Common.Core.Data;

namespace PELMEDOR.Tools.Client.DataSource.Oracle
{
    [DebuggerStepThrough]
    public sealed class RemoteOraConnection : OraConnection
    {
        public RemoteOraConnection(RemGeneralService remoteServer)
        {
            _remoteService = remoteServer;
        }

        public RemoteOraConnection(RemGeneralService remoteServer, bool denyCrossThreadCalls) : base(denyCrossThreadCalls)
        {
            _remoteService = remoteServer;
        }


        /// <summary>
        /// There is no local connection to open, so the state is reported as Open unconditionally
        /// and InternalOpen does nothing.
        /// </summary>
        public override ConnectionState State { get { return ConnectionState.Open; } }

        protected override void InternalOpen()
        {
        }

        protected override OraTransaction InternalBeginTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level is sent as its integer value; the returned TransactionInfo is
            // kept so _PrepareParametersForExecute can attach its name to every command until
            // commit or rollback.
            _remoteTransaction = _remoteService.BeginTransaction((int)isolationLevel);
            return CreateTransaction(isolationLevel);
        }

        protected override void InternalCommit()
        {
            // Commit and rollback without an active remote transaction do nothing; clearing the
            // field afterwards stops later commands from carrying the finished transaction's name.
            if (_remoteTransaction != null)
            {
                _remoteService.CommitTransaction(_remoteTransaction);
                _remoteTransaction = null;
            }
        }

        protected override void InternalRollback()
        {
            if (_remoteTransaction != null)
            {
                _remoteService.RollbackTransaction(_remoteTransaction);
                _remoteTransaction = null;
            }
        }

        private static string _GenerateNewCommandKey()
        {
            // The "D" format gives 32 hex digits in hyphenated groups, unique enough to identify
            // one call on the service side.
            return Guid.NewGuid().ToString("D");
        }

        protected override int InternalExecuteNonQuery(OraCommand command)
        {
            string newCommandKey = _GenerateNewCommandKey();
            // Parameters are built before the key is published, so during preparation a cancel
            // reaches no remote call; preparation relies on its own ThrowIfCommandCancelled checks
            // instead.
            CommandParameters commandParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;

            try
            {
                // Publishing the key under the lock lets a concurrent cancel see which remote call
                // is running; the finally block clears it even when ExecuteCommand throws, so a
                // later cancel never targets a finished command.
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(commandParameters);
            }
            finally
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }

            _ProcessResult(command, result);
            // Always returns 0; no affected-row count comes back from the service.
            return 0;
        }

        protected override int InternalFill(OraCommand command, DataSet dataSet)
        {
            string newCommandKey = _GenerateNewCommandKey();
            CommandParameters commandParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;

            try
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(commandParameters);
            }
            finally
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }

            // Output parameters are applied before the dataset is loaded; the method returns 0
            // whatever _ProcessResult reports.
            _ProcessResult(command, dataSet, result);
            return 0;
        }

        protected override int InternalFill(OraCommand command, DataTable dataTable)
        {
            string newCommandKey = _GenerateNewCommandKey();
            CommandParameters commandParameters = _PrepareParametersForExecute(command, newCommandKey);
            CommandResult result = null;

            try
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = newCommandKey;
                }
                result = _remoteService.ExecuteCommand(commandParameters);
            }
            finally
            {
                lock (_remoteCommandLock)
                {
                    _remoteCommandKey = null;
                }
            }

            // Same sequence as the DataSet overload, but the reply is loaded into a single table.
            _ProcessResult(command, dataTable, result);
            return 0;
        }


        protected override DbDataReader InternalExecuteReader(OraCommand command)
        {
            // Results can only be fetched through the Fill paths, which load a whole materialised
            // dataset.
            throw new NotSupportedException("Выборка данных через ExecuteReader не поддерживается.");
        }


        protected override void InternalCancelCurrentCommand()
        {
            // The lock is held across the remote CancelCommand call, so an executing method's
            // finally block waits until the cancel request has been sent before clearing the key.
            lock (_remoteCommandLock)
            {
                if (_remoteCommandKey != null)
                {
                    // The cancel request is a separate document carrying only the command key,
                    // with no parameters or transaction.
                    CommandParameters commandParameters = _PrepareParametersForCancel(_remoteCommandKey);
                    _remoteService.CancelCommand(commandParameters);
                }
            }
        }


        private CommandParameters _PrepareParametersForExecute(OraCommand command, string remoteCommandKey)
        {
            ThrowIfCommandCancelled();

            var docParams = new XmlDocument();
            // The root element name must match the one _ProcessResult requires on replies.
            XmlNode docParamsRootNode = docParams.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
            docParams.AppendChild(docParamsRootNode);

            SafeXmlNode cmdNode = new SafeXmlNode(docParamsRootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Command", string.Empty));
            docParamsRootNode.AppendChild(cmdNode);
            cmdNode.AddAttribute("CommandKey", remoteCommandKey);
            cmdNode.AddAttribute("CommandText", command.CommandText);
            cmdNode.AddAttribute("CommandType", command.CommandType.ToString());
            cmdNode.AddAttribute("CommandTimeout", command.CommandTimeout, OraCommand.DefaultCommandTimeout);
            // Commands run outside a transaction simply omit the TransactionName attribute.
            if (_remoteTransaction != null)
            {
                cmdNode.AddAttribute("TransactionName", _remoteTransaction.TransactionName);
            }

            // Created lazily by _AddRemoteParameter only when some binary parameter has content,
            // so commands without blobs send null.
            Dictionary<string, RawData> blobContent = null;
            for (int i = 0; i < command.Parameters.Count; i++)
            {
                ThrowIfCommandCancelled();
                _AddRemoteParameter(cmdNode, command.Parameters[i], ref blobContent);
            }

            ThrowIfCommandCancelled();

            // The service's SupportSmartDataCompression flag is passed through to the compressor
            // for both the XML and the blobs.
            return new CommandParameters(RawDataCompressor.CompressXml(docParams, CompressionType.GZip, _remoteService.SupportSmartDataCompression), blobContent);
        }

        private CommandParameters _PrepareParametersForCancel(string remoteCommandKey)
        {
            var docParams = new XmlDocument();
            XmlNode docParamsRootNode = docParams.CreateNode(XmlNodeType.Element, "DramevanDataWarehouse", string.Empty);
            docParams.AppendChild(docParamsRootNode);

            SafeXmlNode cmdNode = new SafeXmlNode(docParamsRootNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Command", string.Empty));
            docParamsRootNode.AppendChild(cmdNode);
            cmdNode.AddAttribute("CommandKey", remoteCommandKey);

            return new CommandParameters(RawDataCompressor.CompressXml(docParams, CompressionType.GZip, _remoteService.SupportSmartDataCompression), null);
        }


        protected override Stream InternalCreateLobStream()
        {
            return new NonContiguousMemoryStream();
        }


        private void _AddRemoteParameter(XmlNode parentNode, OraParameter parameter, ref Dictionary<string, RawData> rawBlobContent)
        {
            SafeXmlNode paramNode = new SafeXmlNode(parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Parameter", string.Empty));
            parentNode.AppendChild(paramNode);
            paramNode.AddAttribute("Name", parameter.ParameterName);
            paramNode.AddAttribute("Direction", parameter.Direction.ToString());
            paramNode.AddAttribute("Type", parameter.OraDbType.ToString());
            // Size is written only when positive; zero or negative sizes send no Size attribute.
            if (parameter.Size > 0)
            {
                paramNode.AddAttribute("Size", parameter.Size, Int32.MinValue);
            }

            // Parameters with no value, and all Output or ReturnValue parameters, send only name,
            // direction, type and size; their values come back in the reply.
            if (!parameter.HasValue ||
                (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.ReturnValue))
            {
                return;
            }

            switch (parameter.OraDbType)
            {
                // Cursor values are never sent, so the node has no Value attribute.
                case OraDbType.Cursor: break; // Пускай null станет
                case OraDbType.Number:
                    // Each scalar is converted with SafeConvert using the fallback shown, e.g.
                    // Decimal.Zero for Number or 0 for Integer.
                    paramNode.AddAttribute("Value", SafeConvert.ToDecimal(parameter.Value, Decimal.Zero), Decimal.MinValue);
                    break;
                case OraDbType.Char:
                case OraDbType.Clob:
                case OraDbType.Long:
                case OraDbType.NChar:
                case OraDbType.NClob:
                case OraDbType.NVarChar:
                case OraDbType.RowId:
                case OraDbType.VarChar:
                    paramNode.AddAttribute("Value", SafeConvert.ToString(parameter.Value, ""));
                    break;
                case OraDbType.Double:
                    paramNode.AddAttribute("Value", SafeConvert.ToDouble(parameter.Value, 0.0), Double.MinValue);
                    break;
                case OraDbType.Float:
                    paramNode.AddAttribute("Value", SafeConvert.ToSingle(parameter.Value, 0f), Single.MinValue);
                    break;
                case OraDbType.Integer:
                    paramNode.AddAttribute("Value", SafeConvert.ToInt32(parameter.Value, 0), Int32.MinValue);
                    break;
                case OraDbType.Boolean:
                    paramNode.AddAttribute("Value", SafeConvert.ToBoolean(parameter.Value, false));
                    break;
                case OraDbType.Date:
                case OraDbType.TimeStamp:
                case OraDbType.TimeStampLTZ:
                case OraDbType.TimeStampTZ:
                    paramNode.AddAttribute("Value", SafeConvert.ToDateTime(parameter.Value));
                    break;
                case OraDbType.IntervalDS:
                    paramNode.AddAttribute("Value", SafeConvert.ToTimeSpan(parameter.Value));
                    break;
                case OraDbType.IntervalYM:
                    paramNode.AddAttribute("Value", SafeConvert.ToInt64(parameter.Value, 0L), Int64.MinValue);
                    break;
                case OraDbType.BFile:
                case OraDbType.Blob:
                case OraDbType.LongRaw:
                case OraDbType.Raw:
                    // Only byte[] or MemoryStream values produce bytes; null, DBNull, other types
                    // or an empty array add no blob entry, so the parameter arrives with no
                    // content.
                    byte[] blobValue = _ToByteArray(parameter.Value);
                    if (blobValue != null && blobValue.Length > 0)
                    {
                        if (rawBlobContent == null)
                        {
                            rawBlobContent = new Dictionary<string, RawData>();
                        }
                        // Blobs are keyed by parameter name; a second parameter with the same name
                        // overwrites the first entry.
                        rawBlobContent[parameter.ParameterName] = RawDataCompressor.Compress(blobValue, CompressionType.GZip, _remoteService.SupportSmartDataCompression);
                    }
                    break;
                default:
                    // Any other type aborts the command before anything is sent to the service.
                    throw new ArgumentException(
                                    string.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.",
                                                  parameter.OraDbType, parameter.ParameterName));
            }
        }

        private void _ProcessResult(OraCommand command, CommandResult result)
        {
            // Replies without OutParameters return at once; otherwise the root name is checked and
            // each returned Parameter is matched by name to the command's parameters.
            ThrowIfCommandCancelled();

            if (result.OutParameters == null)
            {
                return;
            }

            XmlDocument resultDoc = RawDataCompressor.DecompressXml(result.OutParameters);
            ThrowIfCommandCancelled();

            var resultDocRoot = new SafeXmlNode(resultDoc.DocumentElement);
            if (resultDocRoot.Node.Name != "DramevanDataWarehouse")
            {
                throw new ArgumentException("Переданный результат имеет неизвестный формат.");
            }

            ThrowIfCommandCancelled();

            var cmdNode = resultDocRoot.SelectSingleNode("./Command");
            // A reply without a Command element is treated as having no output parameters.
            if (cmdNode == null)
                return;

            // обработка выходных параметров
            XmlNodeList nodeList = cmdNode.SelectNodes("./Parameter");
            for (int i = 0; i < nodeList.Count; i++)
            {
                ThrowIfCommandCancelled();

                var paramNode = new SafeXmlNode(nodeList[i]);
                string paramName = paramNode.ToString("./@Name", "");

                if (command.Parameters.Contains(paramName))
                {
                    _ParseOutParameterValue(paramNode, command.Parameters[paramName], result.OutBlobContent);
                }
                else
                {
                    // An unknown name stops processing partway; parameters parsed before it keep
                    // their new values.
                    throw new ArgumentException(String.Format("Указан неизвестный выходной параметр '{0}'.", paramName));
                }
            }
        }
    	/// <summary>
    	/// Returns the decompressed dataset length in bytes, or 0 when the reply has no dataset.
    	/// </summary>
    	private int _ProcessResult(OraCommand command, DataSet dataSet, CommandResult result)
        {
	        _ProcessResult(command, result);

			if (result.Dataset == null)
            {
                return 0;
            }
			ThrowIfCommandCancelled();
            // Passing ThrowIfCommandCancelled as a callback lets decompression and deserialisation
            // stop partway when the command is cancelled.
            byte[] datasetBytes = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);

			ThrowIfCommandCancelled();
            DataSetSerializer.Deserialize(dataSet, datasetBytes, ThrowIfCommandCancelled);

            // Checked only after Deserialize has already received the byte array.
            if(datasetBytes == null)
            {
                return 0;
            }

            return datasetBytes.Length;
        }

		private int _ProcessResult(OraCommand command, DataTable dataTable, CommandResult result)
        {
	        _ProcessResult(command, result);

			if (result.Dataset == null)
            {
                return 0;
            }
			ThrowIfCommandCancelled();
            byte[] datasetBytes = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);

			ThrowIfCommandCancelled();
            DataSetSerializer.Deserialize(dataTable, datasetBytes, ThrowIfCommandCancelled);

            if(datasetBytes == null)
            {
                return 0;
            }

            return datasetBytes.Length;
        }

        /// <summary>
        /// Values are read from the Value attribute with the SqlParam readers chosen by the
        /// parameter's declared type; binary values come from the separate blob dictionary instead.
        /// </summary>
        private void _ParseOutParameterValue(SafeXmlNode paramNode, OraParameter parameter, Dictionary<string, RawData> outBlobContent)
        {
            switch (parameter.OraDbType)
            {
                case OraDbType.Number:
                    parameter.Value = paramNode.ToDecimalSqlParam("./@Value");
                    break;
                case OraDbType.Char:
                case OraDbType.Clob:
                case OraDbType.Long:
                case OraDbType.NChar:
                case OraDbType.NClob:
                case OraDbType.NVarChar:
                case OraDbType.RowId:
                case OraDbType.VarChar:
                    string value = paramNode.ToString("./@Value", null);
                    // A missing or empty string leaves the parameter's previous value unchanged,
                    // so an empty string can never be returned through a text output.
                    if(!string.IsNullOrEmpty(value))
                    {
                        parameter.Value = value;
                    }
                    break;
                case OraDbType.Date:
                case OraDbType.TimeStamp:
                case OraDbType.TimeStampLTZ:
                case OraDbType.TimeStampTZ:
                    parameter.Value = paramNode.ToDateTimeSqlParam("./@Value");
                    break;
                case OraDbType.BFile:
                case OraDbType.Blob:
                case OraDbType.LongRaw:
                case OraDbType.Raw:
                    // A binary output with no blob entry under its name throws; an entry that
                    // decompresses to no bytes leaves the value unchanged.
                    if (outBlobContent != null && outBlobContent.ContainsKey(parameter.ParameterName))
                    {
                        byte[] blobValue = RawDataCompressor.Decompress(outBlobContent[parameter.ParameterName], ThrowIfCommandCancelled);
                        if(blobValue != null && blobValue.Length > 0)
                        {
                            parameter.Value = blobValue;
                        }
                    }
                    else
                    {
                        throw new ArithmeticException(String.Format("Не указано значение параметра '{0}'.", parameter.ParameterName));
                    }
                    break;
                case OraDbType.Double:
                    parameter.Value = paramNode.ToDoubleSqlParam("./@Value");
                    break;
                case OraDbType.Float:
                    parameter.Value = paramNode.ToSingleSqlParam("./@Value");
                    break;
                case OraDbType.Integer:
                    parameter.Value = paramNode.ToInt32SqlParam("./@Value");
                    break;
                case OraDbType.Boolean:
                    parameter.Value = paramNode.ToBooleanSqlParam("./@Value");
                    break;
                case OraDbType.IntervalDS:
                    parameter.Value = paramNode.ToTimeSpanSqlParam("./@Value");
                    break;
                case OraDbType.IntervalYM:
                    parameter.Value = paramNode.ToInt64SqlParam("./@Value");
                    break;
                default:
                    throw new ArgumentException(
                                    String.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.",
                                                  parameter.OraDbType, parameter.ParameterName));
            }
        }

        /// <summary>
        /// A byte array is returned as the same instance, a MemoryStream is copied with ToArray,
        /// and null, DBNull or any other type give null.
        /// </summary>
        private static byte[] _ToByteArray(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            if (value is byte[])
            {
                return (byte[])value;
            }

            if (value is MemoryStream)
            {
                return ((MemoryStream)value).ToArray();
            }

            return null;
        }

        public override void Dispose()
        {
            // Only the service reference is dropped; _remoteTransaction and _remoteCommandKey keep
            // whatever values they hold.
            base.Dispose();

            if (_remoteService != null)
            {
                _remoteService = null;
            }
        }

        /// <summary>
        /// Key of the call currently running on the service, null when idle; read and written only
        /// under _remoteCommandLock.
        /// </summary>
        private string _remoteCommandKey;
        private readonly object _remoteCommandLock = new object();
        private RemGeneralService _remoteService;
        /// <summary>
        /// Non-null from InternalBeginTransaction until the next commit or rollback.
        /// </summary>
        private TransactionInfo _remoteTransaction;
    }
}
