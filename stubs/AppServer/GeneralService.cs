// Stand-in for the application server's IGeneralService (PELMEDOR.Tools.Client.DataSource's contract): sessions of
// the seed's users, transactions on the SQLite database, and commands in the chunked protocol that
// RemGeneralService.ExecuteCommand speaks (InitCommand, SendCommandChunkData, RunCommand, GetCommandChunkData,
// FinalizeCommand). Only the operations PELMEDOR.Tools.Client.DataSource's remote data path calls do work.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Server.Core.Service.Misc;

namespace PELMEDOR.AppServer.Stub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class GeneralService : IGeneralService
    {
        /// <summary>The part length given to clients: a part fits the default reader quotas of a client binding.</summary>
        const int ChunkLength = 8192;

        sealed class Session
        {
            public bool Compress;
            public readonly Dictionary<string, SqliteTransaction> Transactions = new Dictionary<string, SqliteTransaction>();
            public readonly Dictionary<string, Command> Commands = new Dictionary<string, Command>();
        }

        /// <summary>A command between InitCommand and FinalizeCommand: its XML, the blobs it sends and the results it gives.</summary>
        sealed class Command
        {
            public XmlDocument Parameters;
            public XmlDocument BlobInfo;
            public readonly ChunkDataProcessor Received = new ChunkDataProcessor();
            public readonly ChunkDataProcessor Result = new ChunkDataProcessor { Size = ChunkLength };
        }

        readonly string _connectionString;
        /// <summary>Keeps the in-memory database while the stand-in runs (it goes with its last connection).</summary>
        readonly SqliteConnection _database;
        readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();
        int _transactionCount;

        public GeneralService(string seedSql)
        {
            _connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = "appserver-" + Guid.NewGuid().ToString("N"),
                Mode = SqliteOpenMode.Memory,
                Cache = SqliteCacheMode.Shared
            }.ToString();
            _database = _Open();
            using (var cm = _database.CreateCommand())
            {
                cm.CommandText = seedSql;
                cm.ExecuteNonQuery();
            }
        }

        SqliteConnection _Open()
        {
            var cn = new SqliteConnection(_connectionString);
            cn.Open();
            return cn;
        }

        public UserSessionInfo Login(string applicationCode, string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams)
        {
            var user = new XElement("userInfo");
            using (var cn = _Open())
            using (var cm = cn.CreateCommand())
            {
                cm.CommandText = "SELECT password, user_id, description FROM app_users WHERE login = :login";
                cm.Parameters.AddWithValue(":login", login ?? "");
                using (var rd = cm.ExecuteReader())
                {
                    if (!rd.Read() || !Hashing.CompareHashes(Hashing.GetHash(rd.GetString(0)), passwordHash))
                        throw _SecurityFault(SecurityFaultCode.AuthenticationFailed, "Неверное имя пользователя или пароль.");
                    user.Add(new XAttribute("userId", rd.GetInt64(1)), new XAttribute("userDescription", rd.GetString(2)));
                }
            }
            var session = new Session { Compress = auxiliaryParams != null && auxiliaryParams.ContainsKey("useSmartDataCompression") };
            user.Add(new XAttribute("login", login), new XAttribute("supportSmartDataCompression", session.Compress));
            var key = Guid.NewGuid();
            lock (_sessions)
                _sessions[key] = session;
            return new UserSessionInfo { SessionKey = key, ServiceInfo = new XElement("serviceInfo", user).ToString() };
        }

        public void Logout(Guid sessionKey)
        {
            Session session;
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(sessionKey, out session))
                    return;
                _sessions.Remove(sessionKey);
            }
            lock (session)
            {
                foreach (var tn in session.Transactions.Values)
                    _End(tn, false);
                foreach (var cm in session.Commands.Values)
                    _Dispose(cm);
            }
        }

        public TransactionInfo BeginTransaction(Guid sessionKey, int isolationLevel)
        {
            return _Call(sessionKey, session =>
            {
                var tn = _Open().BeginTransaction();
                var name = "T" + Interlocked.Increment(ref _transactionCount);
                lock (session)
                    session.Transactions[name] = tn;
                return new TransactionInfo { TransactionName = name };
            });
        }

        public void CommitTransaction(Guid sessionKey, TransactionInfo transactionInfo)
        {
            _Call(sessionKey, session => _End(_TakeTransaction(session, transactionInfo.TransactionName), true));
        }

        public void RollbackTransaction(Guid sessionKey, TransactionInfo transactionInfo)
        {
            _Call(sessionKey, session => _End(_TakeTransaction(session, transactionInfo.TransactionName), false));
        }

        public CommandInfo InitCommand(Guid sessionKey, CommandInnerParameters parameters)
        {
            return _Call(sessionKey, session =>
            {
                var command = new Command
                {
                    Parameters = RawDataCompressor.DecompressXml(parameters.Parameters),
                    BlobInfo = parameters.BlobInfo == null ? null : RawDataCompressor.DecompressXml(parameters.BlobInfo)
                };
                var key = Guid.NewGuid().ToString("D");
                lock (session)
                    session.Commands[key] = command;
                return new CommandInfo { CommandKey = key, AssignedInChunkLength = ChunkLength };
            });
        }

        public void SendCommandChunkData(Guid sessionKey, CommandChunkData chunkData)
        {
            _Call(sessionKey, session => _Command(session, chunkData.CommandKey).Received.AddRawData(chunkData.Chunk));
        }

        /// <summary>
        /// Runs the command (in its transaction if it names one) and lays out its results as the client reads them:
        /// the DataSet of its cursors, then each binary output parameter, one after another in the result parts.
        /// </summary>
        public CommandInnerResult RunCommand(Guid sessionKey, CommandInfo commandInfo)
        {
            return _Call(sessionKey, session =>
            {
                var command = _Command(session, commandInfo.CommandKey);
                var blobs = new Dictionary<string, byte[]>();
                if (command.BlobInfo != null)
                {
                    var offset = 0;
                    foreach (XmlNode node in command.BlobInfo.DocumentElement.SelectNodes("Blob"))
                    {
                        var blob = new SafeXmlNode(node);
                        var size = blob.ToInt32("./@Size", 0);
                        blobs[blob.ToString("./@Name", "")] = RawDataCompressor.Decompress(command.Received.GetData(blob.ToInt32("./@Compression", 1), offset, size));
                        offset += size;
                    }
                }

                var xml = new SafeXmlNode(command.Parameters.DocumentElement).SelectSingleNode("./Command");
                var transactionName = xml.ToString("./@TransactionName", "");
                Procedure.Result result;
                if (transactionName.Length == 0)
                {
                    using (var cn = _Open())
                        result = Procedure.Run(cn, null, xml, blobs);
                }
                else
                {
                    SqliteTransaction tn;
                    lock (session)
                        if (!session.Transactions.TryGetValue(transactionName, out tn))
                            throw new InvalidOperationException(string.Format("Транзакция {0} не открыта.", transactionName));
                    lock (tn)
                        result = Procedure.Run(tn.Connection, tn, xml, blobs);
                }

                var info = new XmlDocument();
                var root = info.AppendChild(info.CreateElement("DramevanDataWarehouse"));
                if (result.DataSet.Tables.Count > 0)
                    _AddResultPart(session, command, root, "DataSet", null, DataSetSerializer.Serialize(result.DataSet));
                foreach (var blob in result.Blobs)
                    _AddResultPart(session, command, root, "Blob", blob.Key, blob.Value);
                return new CommandInnerResult
                {
                    OutParameters = RawDataCompressor.CompressXml(result.OutParameters, CompressionType.GZip, session.Compress),
                    BlobDataSetInfo = RawDataCompressor.CompressXml(info, CompressionType.GZip, session.Compress),
                    ChunkCount = command.Result.PartCount
                };
            });
        }

        public CommandChunkData GetCommandChunkData(Guid sessionKey, CommandChunkInfo chunkInfo)
        {
            return _Call(sessionKey, session => new CommandChunkData
            {
                CommandKey = chunkInfo.CommandKey,
                ChunkIndex = chunkInfo.ChunkIndex,
                Chunk = _Command(session, chunkInfo.CommandKey).Result.GetPart(chunkInfo.ChunkIndex)
            });
        }

        public void FinalizeCommand(Guid sessionKey, CommandInfo commandInfo)
        {
            _Call(sessionKey, session =>
            {
                var command = _Command(session, commandInfo.CommandKey);
                lock (session)
                    session.Commands.Remove(commandInfo.CommandKey);
                _Dispose(command);
            });
        }

        static void _AddResultPart(Session session, Command command, XmlNode root, string kind, string name, byte[] data)
        {
            var raw = RawDataCompressor.Compress(data, CompressionType.GZip, session.Compress);
            var part = new SafeXmlNode(root.AppendChild(root.OwnerDocument.CreateElement(kind)));
            part.AddAttribute("Name", name);
            part.AddAttribute("Size", raw.CompressedData.Length, int.MinValue);
            part.AddAttribute("Compression", raw.CompressionType, int.MinValue);
            command.Result.AddRawData(raw);
        }

        static Command _Command(Session session, string key)
        {
            lock (session)
            {
                Command command;
                if (!session.Commands.TryGetValue(key ?? "", out command))
                    throw new InvalidOperationException(string.Format("Команда {0} не найдена.", key));
                return command;
            }
        }

        static SqliteTransaction _TakeTransaction(Session session, string name)
        {
            lock (session)
            {
                SqliteTransaction tn;
                if (!session.Transactions.TryGetValue(name ?? "", out tn))
                    throw new InvalidOperationException(string.Format("Транзакция {0} не открыта.", name));
                session.Transactions.Remove(name);
                return tn;
            }
        }

        static void _End(SqliteTransaction tn, bool commit)
        {
            lock (tn)
            {
                var cn = tn.Connection;
                if (commit)
                    tn.Commit();
                else
                    tn.Rollback();
                tn.Dispose();
                cn.Dispose();
            }
        }

        static void _Dispose(Command command)
        {
            command.Received.Dispose();
            command.Result.Dispose();
        }

        void _Call(Guid sessionKey, Action<Session> body)
        {
            _Call(sessionKey, session => { body(session); return 0; });
        }

        /// <summary>Runs an operation of a session; errors go back as the faults the client turns into its messages.</summary>
        T _Call<T>(Guid sessionKey, Func<Session, T> body)
        {
            Session session;
            lock (_sessions)
                if (!_sessions.TryGetValue(sessionKey, out session))
                    throw _SecurityFault(SecurityFaultCode.InvalidSessionKey, "Сессия не найдена или закрыта. Войдите в систему заново.");
            try
            {
                return body(session);
            }
            catch (SqliteException e)
            {
                throw new FaultException<DatabaseFault>(new DatabaseFault { Code = e.SqliteErrorCode, Message = e.Message }, e.Message);
            }
            catch (Exception e) when (!(e is FaultException))
            {
                throw new FaultException<GeneralFault>(new GeneralFault { Message = e.Message }, e.Message);
            }
        }

        static FaultException<SecurityFault> _SecurityFault(SecurityFaultCode code, string message)
        {
            return new FaultException<SecurityFault>(new SecurityFault { Code = code, Message = message }, message);
        }

        public UserSessionInfo CertificateLogin(string applicationCode, Dictionary<string, string> auxiliaryParams)
        {
            throw _SecurityFault(SecurityFaultCode.AuthenticationFailed, "Вход по сертификату не поддерживается.");
        }

        public void CancelCommand(Guid sessionKey, CommandParameters parameters)
        {
            throw new NotSupportedException();
        }

        public RawData RunUtility(Guid sessionKey, RawData parameters)
        {
            throw new NotSupportedException();
        }

        public string PerformWebRequest(Guid sessionKey, Uri uri, byte[] data)
        {
            throw new NotSupportedException();
        }

        public byte[] GetWebResponseContent(Guid sessionKey, Uri uri, byte[] data)
        {
            throw new NotSupportedException();
        }

        public void SendEmail(Guid sessionKey, string smtpServer, int smtpPort, string userName, string password,
                              string displayName, string addressFrom, string addressTo, string message, bool enableSsl)
        {
            throw new NotSupportedException();
        }
    }
}
