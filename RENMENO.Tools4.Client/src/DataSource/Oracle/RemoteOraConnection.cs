/*
 * Implements an OraConnection that runs nothing locally: each command is serialized into a
 * GZip-compressed XML envelope and sent to a RemGeneralService, and the reply is unpacked into the
 * command's output parameters and, for fills, into a DataSet or DataTable. Each execution gets a
 * fresh GUID key, held in _remoteCommandKey for the duration of the remote call, so another thread
 * calling InternalCancelCurrentCommand can name that command to the server. A server transaction
 * handle in _remoteTransaction stamps its name onto every command sent while it is open. Binary
 * parameter values travel outside the XML in a per-command dictionary of compressed blobs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;

using RENMENO.Tools4.Client.DataSource.Providers;
using RENMENO.Tools4.Common.Core.Data;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Oracle;
using RENMENO.Tools4.Server.Core.Service;
using RENMENO.Tools4.Server.Core.Service.Misc;

namespace RENMENO.Tools4.Client.DataSource.Oracle
	{
	/// <summary>
	/// Соединение с Oracle через удалённый поставщик данных.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public sealed class RemoteOraConnection: OraConnection
		{
		/// <summary>
		/// Guards _remoteCommandKey, which the executing thread writes and the cancelling thread
		/// reads.
		/// </summary>
		private readonly object _remoteCommandLock = new object();
		/// <summary>
		/// Key of the command currently awaiting the server; null between calls, so a cancel
		/// request at that time sends nothing.
		/// </summary>
		private string _remoteCommandKey;
		private RemGeneralService _remoteService;
		/// <summary>
		/// Handle returned by the server's BeginTransaction; null when no transaction is open, in
		/// which case commands carry no transaction name.
		/// </summary>
		private TransactionInfo _remoteTransaction;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="remoteServer">Удаленный сервер.</param>
		public RemoteOraConnection(RemGeneralService remoteServer)
			{
			_remoteService = remoteServer;
			}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="remoteServer">Удаленный сервер.</param>
		/// <param name="denyCrossThreadCalls">Не разрешать обращения к соединению из разных потоков.</param>
		public RemoteOraConnection(RemGeneralService remoteServer, bool denyCrossThreadCalls) : base(denyCrossThreadCalls)
			{
			_remoteService = remoteServer;
			}

		/// <summary>
		/// Reported as Open unconditionally, since InternalOpen does nothing and every call goes
		/// straight to the remote service.
		/// </summary>
		public override ConnectionState State
			{
			get { return ConnectionState.Open; }
			}

		/// <summary>
		/// Открывает соединение.
		/// </summary>
		protected override void InternalOpen()
			{
			}

		/// <summary>
		/// Начинает транзакцию с указанным уровнем изоляции.
		/// </summary>
		/// <param name="isolationLevel">Уровень изоляции транзакции.</param>
		/// <returns>Экземпляр <see cref="OraTransaction"/> представляющий начатую транзакцию.</returns>
		protected override OraTransaction InternalBeginTransaction(IsolationLevel isolationLevel)
			{
			// The isolation level is sent as its integer enum value; the returned handle is kept
			// so later commands and Commit/Rollback refer to it.
			_remoteTransaction = _remoteService.BeginTransaction((Int32)isolationLevel);
			return CreateTransaction(isolationLevel);
			}

		/// <summary>
		/// Подтверждает текущую транзакцию.
		/// </summary>
		protected override void InternalCommit()
			{
			// Commit without a begun transaction is a no-op; the handle is cleared afterwards so
			// subsequent commands are sent without a transaction name.
			if (_remoteTransaction != null)
				{
				_remoteService.CommitTransaction(_remoteTransaction);
				_remoteTransaction = null;
				}
			}

		/// <summary>
		/// Отменяет текущую транзакцию.
		/// </summary>
		protected override void InternalRollback()
			{
			// Same rule as commit: no-op without a handle, and the handle is cleared once the
			// server has rolled back.
			if (_remoteTransaction != null)
				{
				_remoteService.RollbackTransaction(_remoteTransaction);
				_remoteTransaction = null;
				}
			}

		/// <summary>
		/// Fresh key per execution in "D" format, 32 hex digits in 8-4-4-4-12 groups; the cancel
		/// envelope carries only this key, so it alone identifies the running command.
		/// </summary>
		private static string _GenerateNewCommandKey()
			{
			return Guid.NewGuid().ToString("D");
			}

		/// <summary>
		/// Выполняет указанные команду на сервере.
		/// </summary>
		/// <param name="command">Команда на выполнение.</param>
		/// <returns>Количество обработанных строк.</returns>
		protected override Int32 InternalExecuteNonQuery(OraCommand command)
			{
			// The envelope is built before the key is published, so a cancel during preparation
			// sends nothing to the server; preparation itself checks ThrowIfCommandCancelled
			// between steps.
			String currCmdKey = _GenerateNewCommandKey();
			CommandParameters param = _PrepareParametersForExecute(command, currCmdKey);
			CommandResult result = null;
			try
				{
				lock (_remoteCommandLock)
					_remoteCommandKey = currCmdKey;
				result = _remoteService.ExecuteCommand(param);
				}
			finally
				{
				// Cleared in finally so a finished or failed call cannot be cancelled afterwards;
				// this waits on the lock while a cancel request is in flight.
				lock (_remoteCommandLock)
					_remoteCommandKey = null;
				}

			_ProcessResult(command, result);
			// Always returns 0; the reply is used only to fill output parameters.
			return 0;
			}

		/// <summary>
		/// Выполняет указанные команду на сервере.
		/// </summary>
		/// <param name="command">Команда на выполнение.</param>
		/// <param name="dataSet">Выборка, которую необходимо заполнить.</param>
		protected override Int32 InternalFill(OraCommand command, DataSet dataSet)
			{
			// Same publish/clear sequence as InternalExecuteNonQuery; deserialization happens
			// after the key is cleared, so a cancel at that stage relies on the
			// ThrowIfCommandCancelled checks rather than a server call.
			String currCmdKey = _GenerateNewCommandKey();
			CommandParameters param = _PrepareParametersForExecute(command, currCmdKey);
			CommandResult result = null;
			try
				{
				lock (_remoteCommandLock)
					_remoteCommandKey = currCmdKey;
				result = _remoteService.ExecuteCommand(param);
				}
			finally
				{
				lock (_remoteCommandLock)
					_remoteCommandKey = null;
				}
			// The byte count returned by _ProcessResult is not used; 0 is reported.
			_ProcessResult(command, dataSet, result);
			return 0;
			}

		/// <summary>
		/// Выполняет указанные команду на сервере.
		/// </summary>
		/// <param name="command">Команда на выполнение.</param>
		/// <param name="dataTable">Таблица, которую необходимо заполнить.</param>
		protected override Int32 InternalFill(OraCommand command, DataTable dataTable)
			{
			// DataTable counterpart of the DataSet fill, with the same sequence.
			String currCmdKey = _GenerateNewCommandKey();
			CommandParameters param = _PrepareParametersForExecute(command, currCmdKey);
			CommandResult result = null;
			try
				{
				lock (_remoteCommandLock)
					_remoteCommandKey = currCmdKey;
				result = _remoteService.ExecuteCommand(param);
				}
			finally
				{
				lock (_remoteCommandLock)
					_remoteCommandKey = null;
				}
			_ProcessResult(command, dataTable, result);
			return 0;
			}

		/// <summary>
		/// Results are not streamed; callers must use the Fill overloads, which deserialize the
		/// whole result at once.
		/// </summary>
		protected override DbDataReader InternalExecuteReader(OraCommand command)
			{
			throw new NotSupportedException("Выборка данных через ExecuteReader не поддерживается.");
			}

		protected override void InternalCancelCurrentCommand()
			{
			// Holding the lock while calling the server keeps the key from being cleared
			// mid-request; the executing thread's finally block waits until this call returns.
			lock (_remoteCommandLock)
				{
				if (_remoteCommandKey != null)
					{
					CommandParameters param = _PrepareParametersForCancel(_remoteCommandKey);
					_remoteService.CancelCommand(param);
					}
				}
			}

		/// <summary>
		/// Builds a root element containing one Command element with key, text, type, timeout and
		/// optional transaction name, followed by one Parameter child per command parameter, then
		/// compresses the document.
		/// </summary>
		private CommandParameters _PrepareParametersForExecute(OraCommand command, string remoteCommandKey)
			{
			// Cancellation is checked before building, after each parameter and before
			// compressing, so a cancelled task stops without contacting the server.
			ThrowIfCommandCancelled();
			XmlDocument doc = new XmlDocument();
			XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, CommandParameterName.DocumentRootNode, string.Empty);
			doc.AppendChild(rootNode);

			SafeXmlNode commandNode = new SafeXmlNode(rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, CommandParameterName.CommandNode, String.Empty));
			rootNode.AppendChild(commandNode);
			commandNode.AddAttribute(CommandParameterName.CommandKeyAttr, remoteCommandKey);
			commandNode.AddAttribute(CommandParameterName.CommandTextAttr, command.CommandText);
			commandNode.AddAttribute(CommandParameterName.CommandTypeAttr, command.CommandType.ToString());
			commandNode.AddAttribute(CommandParameterName.CommandTimeout, command.CommandTimeout, OraCommand.DefaultCommandTimeout);
			if (_remoteTransaction != null)
				commandNode.AddAttribute(CommandParameterName.TransactionNameAttr, _remoteTransaction.TransactionName);

			// Created lazily by _AddRemoteParameter on the first non-empty binary value, so it
			// stays null when the command has no blobs.
			Dictionary<String, RawData> rawBlobContent = null;
			for (int i = 0; i < command.Parameters.Count; i++)
				{
				ThrowIfCommandCancelled();
				_AddRemoteParameter(commandNode, command.Parameters[i], ref rawBlobContent);
				}
			ThrowIfCommandCancelled();
			return new CommandParameters(RawDataCompressor.CompressXml(doc, CompressionType.GZip, _remoteService.SupportSmartDataCompression), rawBlobContent);
			}

		/// <summary>
		/// The cancel envelope uses the same root and Command layout as an execute request but
		/// holds only the command key, with no text or parameters.
		/// </summary>
		private CommandParameters _PrepareParametersForCancel(string remoteCommandKey)
			{
			XmlDocument doc = new XmlDocument();
			XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, CommandParameterName.DocumentRootNode, string.Empty);
			doc.AppendChild(rootNode);

			SafeXmlNode commandNode = new SafeXmlNode(rootNode.OwnerDocument.CreateNode(XmlNodeType.Element, CommandParameterName.CommandNode, String.Empty));
			rootNode.AppendChild(commandNode);
			commandNode.AddAttribute(CommandParameterName.CommandKeyAttr, remoteCommandKey);

			return new CommandParameters(RawDataCompressor.CompressXml(doc, CompressionType.GZip, _remoteService.SupportSmartDataCompression));
			}

		protected override Stream InternalCreateLobStream()
			{
			return new NonContiguousMemoryStream();
			}

		/// <summary>
		/// Writes one Parameter element with name, direction, type, and size when positive; a Value
		/// attribute is added only for input-bearing parameters that have a value. Numeric values
		/// go through SafeConvert with 0 as the fallback, so an unconvertible input is sent as 0
		/// rather than rejected.
		/// </summary>
		private void _AddRemoteParameter(XmlNode parentNode, OraParameter parameter, ref Dictionary<string, RawData> rawBlobContent)
			{
			SafeXmlNode paramNode = new SafeXmlNode(parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, CommandParameterName.ParameterNode, string.Empty));
			parentNode.AppendChild(paramNode);

			paramNode.AddAttribute(CommandParameterName.ParameterNameAttr, parameter.ParameterName);
			paramNode.AddAttribute(CommandParameterName.ParameterDirectionAttr, parameter.Direction.ToString());
			paramNode.AddAttribute(CommandParameterName.ParameterTypeAttr, parameter.OraDbType.ToString());
			if (parameter.Size > 0)
				paramNode.AddAttribute(CommandParameterName.ParameterSizeAttr, parameter.Size);

			// Output and ReturnValue parameters, and any without a value, are sent as declarations
			// only, with no Value attribute.
			if (parameter.HasValue == false || parameter.Direction == ParameterDirection.Output ||
				parameter.Direction == ParameterDirection.ReturnValue)
				return;

			switch (parameter.OraDbType)
				{
				#region numeric params
				case OraDbType.Number:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToDecimal(parameter.Value, 0), Decimal.MinValue);
					break;
				case OraDbType.Float:
				case OraDbType.BinaryDouble:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToDouble(parameter.Value, 0), Double.MinValue);
					break;
				case OraDbType.BinaryFloat:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToSingle(parameter.Value, 0), Single.MinValue);
					break;
				case OraDbType.BinaryInteger:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToInt32(parameter.Value, 0), Int32.MinValue);
					break;
				case OraDbType.Boolean:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToBoolean(parameter.Value, false));
					break;
				case OraDbType.Long:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToInt64(parameter.Value, 0), Int64.MinValue);
					break;
				#endregion

				#region date params
				case OraDbType.IntervalDS:
				case OraDbType.IntervalYM:
				case OraDbType.Date:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToDateTime(parameter.Value));
					break;
				case OraDbType.Time:
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToTimeSpan(parameter.Value));
					break;
				#endregion

				#region blob params
				// A value that is not byte[] or MemoryStream, including null or DBNull, falls to
				// default and throws; an empty array sends nothing. Otherwise the bytes are
				// GZip-compressed into rawBlobContent under the parameter name, and a later
				// parameter with the same name overwrites that entry.
				case OraDbType.Blob:
				case OraDbType.Raw:
				case OraDbType.BFile:
				case OraDbType.LongRaw:
					byte[] bytes = _ToByteArray(parameter.Value);
					if (bytes == null)
						goto default; // не blob данные

					if (bytes.Length == 0)
						return;

					if (rawBlobContent == null)
						rawBlobContent = new Dictionary<string, RawData>();
					rawBlobContent[parameter.ParameterName] = RawDataCompressor.Compress(bytes, CompressionType.GZip, _remoteService.SupportSmartDataCompression);
					break;
				#endregion

				#region char params - бд должны приводить к типу при необходимости
				case OraDbType.Char:
				case OraDbType.NChar:
				case OraDbType.VarChar:
				case OraDbType.NVarChar:
				case OraDbType.XmlType:
				case OraDbType.Varchar2:
				case OraDbType.NVarchar2:
					// SafeConvert.ToString produces the attribute text for every character type,
					// XmlType included.
					paramNode.AddAttribute(CommandParameterName.ParameterValueAttr, SafeConvert.ToString(parameter.Value));
					break;
				#endregion

				#region default
				// Any type not listed, such as the TimeStamp variants on input, is rejected before
				// anything is sent.
				default:
					throw new ArgumentException(String.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.", parameter.OraDbType, parameter.ParameterName));
				#endregion
				}
			}

		/// <summary>
		/// Applies output values from the reply; a reply without OutParameters leaves every
		/// parameter unchanged.
		/// </summary>
		private void _ProcessResult(OraCommand command, CommandResult result)
			{
			// Компрессию данных оставляем, хотя выгоды от нее совсем немного - только на первый запрос после установки соединения
			ThrowIfCommandCancelled();
			if (result.OutParameters == null)
				return;

			XmlDocument doc = RawDataCompressor.DecompressXml(result.OutParameters);

			ThrowIfCommandCancelled();
			SafeXmlNode rootNode = new SafeXmlNode(doc.DocumentElement);
			// The reply must use the same root as requests; any other root is rejected as an
			// unknown format.
			if (rootNode.Node.Name != CommandParameterName.DocumentRootNode)
				throw new ArgumentException("Переданный результат имеет неизвестный формат.");

			ThrowIfCommandCancelled();
			// A reply with no Command node carries no output parameters and is accepted as is.
			SafeXmlNode commandNode = rootNode.SelectSingleNode(CommandParameterXPath.CommandNode);
			if (commandNode == null)
				return;

			XmlNodeList xParams = commandNode.SelectNodes(CommandParameterXPath.ParameterNode);
			for (int i = 0; i < xParams.Count; i++)
				{
				ThrowIfCommandCancelled();
				SafeXmlNode paramNode = new SafeXmlNode(xParams[i]);
				string paramName = paramNode.ToString(CommandParameterXPath.ParameterNameAttr);

				// Every returned parameter must exist on the command by name; one unknown name
				// aborts processing after earlier parameters have already been assigned.
				if (command.Parameters.Contains(paramName))
					_ParseOutParameterValue(paramNode, command.Parameters[paramName], result.OutBlobContent);
				else
					throw new ArgumentException(String.Format("Указан неизвестный выходной параметр '{0}'.", paramName));
				}
			}

		/// <summary>
		/// Output parameters are applied first, then the dataset bytes are decompressed and
		/// deserialized, with ThrowIfCommandCancelled passed as the callback to both steps. Returns
		/// the decompressed byte length, e.g. 0 when the reply has no Dataset.
		/// </summary>
		private Int32 _ProcessResult(OraCommand command, DataSet dataSet, CommandResult result)
			{
			_ProcessResult(command, result);
			if (result.Dataset == null)
				return 0;

			ThrowIfCommandCancelled();
			byte[] bytes = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);
			ThrowIfCommandCancelled();
			DataSetSerializer.Deserialize(dataSet, bytes, ThrowIfCommandCancelled);
			return (bytes != null) ? bytes.Length : 0;
			}

		/// <summary>
		/// DataTable twin of the DataSet overload, with identical steps.
		/// </summary>
		private Int32 _ProcessResult(OraCommand command, DataTable dataTable, CommandResult result)
			{
			_ProcessResult(command, result);
			if (result.Dataset == null)
				return 0;

			ThrowIfCommandCancelled();
			byte[] bytes = RawDataCompressor.Decompress(result.Dataset, ThrowIfCommandCancelled);
			ThrowIfCommandCancelled();
			DataSetSerializer.Deserialize(dataTable, bytes, ThrowIfCommandCancelled);
			return (bytes != null) ? bytes.Length : 0;
			}

		/// <summary>
		/// The mapping differs from the input side: TimeStamp types are read back here but rejected
		/// on input, while the interval types are accepted on input as DateTime but rejected here.
		/// </summary>
		private void _ParseOutParameterValue(SafeXmlNode paramNode, OraParameter parameter, Dictionary<string, RawData> outBlobContent)
			{
			// Конвертим контент в зависимости от типа выходного параметра.
			switch (parameter.OraDbType)
				{
				#region numeric params
				case OraDbType.Number:
					parameter.Value = paramNode.ToDecimalSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.Float:
				case OraDbType.BinaryDouble:
					parameter.Value = paramNode.ToDoubleSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.BinaryFloat:
					parameter.Value = paramNode.ToSingleSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.BinaryInteger:
					parameter.Value = paramNode.ToInt32SqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.Boolean:
					parameter.Value = paramNode.ToBooleanSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.Time:
					parameter.Value = paramNode.ToTimeSpanSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				case OraDbType.Long:
					parameter.Value = paramNode.ToInt64SqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				#endregion

				#region date params
				case OraDbType.Date:
				case OraDbType.TimeStamp:
				case OraDbType.TimeStampLTZ:
				case OraDbType.TimeStampTZ:
					parameter.Value = paramNode.ToDateTimeSqlParam(CommandParameterXPath.ParameterValueAttr);
					break;
				#endregion

				#region blob params
				case OraDbType.Blob:
				case OraDbType.Raw:
				case OraDbType.BFile:
				case OraDbType.LongRaw:
					// A reply with no blob dictionary at all is an error. A dictionary lacking
					// this name, or an empty decompressed value, leaves the parameter's value
					// unchanged.
					if (outBlobContent != null)
						{
						if (outBlobContent.ContainsKey(parameter.ParameterName) == true)
							{
							byte[] bytes = RawDataCompressor.Decompress(outBlobContent[parameter.ParameterName],
								ThrowIfCommandCancelled);
							if (bytes != null && bytes.Length > 0)
								parameter.Value = bytes;
							}
						}
					else
						{
						throw new ArithmeticException(String.Format("Не указано значение параметра '{0}'.", parameter.ParameterName));
						}
					break;
				#endregion

				#region char params
				case OraDbType.Char:
				case OraDbType.NChar:
				case OraDbType.VarChar:
				case OraDbType.NVarChar:
				case OraDbType.XmlType:
				case OraDbType.Varchar2:
				case OraDbType.NVarchar2:
					{
					// An empty or missing string leaves the previous value in place, so an empty
					// output cannot be told apart from no output.
					String result = paramNode.ToString(CommandParameterXPath.ParameterValueAttr);
					if (String.IsNullOrEmpty(result) == false)
						parameter.Value = result;
					}
					break;
				#endregion
				case OraDbType.IntervalDS:
				case OraDbType.IntervalYM:
				default:
					throw new ArgumentException(String.Format("Указанный тип '{0}' параметра '{1}' не поддерживается.", parameter.OraDbType, parameter.ParameterName));
				}
			}

		/// <summary>
		/// Returns null for anything that is not byte[] or MemoryStream, which _AddRemoteParameter
		/// treats as unsupported; a MemoryStream is copied whole by ToArray regardless of its
		/// position.
		/// </summary>
		private static byte[] _ToByteArray(object value)
			{
			if (value == null || Object.ReferenceEquals(value, DBNull.Value))
				return null; // значит это не то, что ожидали

			if (value is byte[])
				return (byte[])value;

			if (value is MemoryStream)
				return ((MemoryStream)value).ToArray();

			return null;
			}

		/// <summary>
		/// Освобождает все ресурсы используемые <see cref="RemoteOraConnection"/>.
		/// </summary>
		public override void Dispose()
			{
			// Base cleanup runs first, then the service reference is dropped; the service object
			// itself is not disposed here.
			base.Dispose();

			if (_remoteService != null)
				_remoteService = null;
			}
		}
	}
