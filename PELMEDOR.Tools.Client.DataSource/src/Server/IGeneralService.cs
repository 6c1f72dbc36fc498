/*
 * WCF contract for the application server: the client logs in to get a session key, and every
 * later call carries that key. With the key it opens and ends transactions and runs database
 * commands, and it also reaches a few side services. Each operation lists the typed faults it may
 * return, and a client catches those as FaultException of that type. A transaction is named by the
 * TransactionInfo that BeginTransaction returns, and a command by the CommandInfo that InitCommand
 * returns.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELMEDOR.Tools.Server.Core.Service.Misc;

namespace PELMEDOR.Tools.Server.Core.Service
{
    /// <summary>
    /// Контракт сервера приложений, через который клиент выполняет команды к БД.
    /// Команда выполняется в несколько вызовов: InitCommand, SendCommandChunkData (по частям),
    /// RunCommand, GetCommandChunkData (по частям), FinalizeCommand.
    /// </summary>
    [ServiceContract(Namespace = "http://pelmedor.tools/server/core/service")]
    public interface IGeneralService
    {
        /// <summary>
        /// Takes a hash of the password, not the password itself. The optional auxiliaryParams pass
        /// named flags to the server.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(VersionViolationFault))]
        [FaultContract(typeof(GeneralFault))]
        UserSessionInfo Login(string applicationCode, string login, byte[] passwordHash, Dictionary<string, string> auxiliaryParams);

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(VersionViolationFault))]
        [FaultContract(typeof(GeneralFault))]
        UserSessionInfo CertificateLogin(string applicationCode, Dictionary<string, string> auxiliaryParams);

        /// <summary>
        /// Declares no fault contract, so the client gets no typed fault from logging out.
        /// </summary>
        [OperationContract]
        void Logout(Guid sessionKey);

        /// <summary>
        /// The isolation level is sent as a plain int. The returned TransactionInfo must be passed
        /// back unchanged to CommitTransaction or RollbackTransaction.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(DatabaseFault))]
        [FaultContract(typeof(GeneralFault))]
        TransactionInfo BeginTransaction(Guid sessionKey, int isolationLevel);

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(DatabaseFault))]
        [FaultContract(typeof(GeneralFault))]
        void CommitTransaction(Guid sessionKey, TransactionInfo transactionInfo);

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(DatabaseFault))]
        [FaultContract(typeof(GeneralFault))]
        void RollbackTransaction(Guid sessionKey, TransactionInfo transactionInfo);

        /// <summary>
        /// The returned CommandInfo carries CommandKey, which every later step of this command must
        /// send. It also carries AssignedInChunkLength, the length into which the client cuts the
        /// data it sends.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        CommandInfo InitCommand(Guid sessionKey, CommandInnerParameters parameters);

        /// <summary>
        /// Declares no DatabaseFault: sending parts only transfers data.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        void SendCommandChunkData(Guid sessionKey, CommandChunkData chunkData);

        /// <summary>
        /// The only step of the command sequence that declares DatabaseFault. ChunkCount in the
        /// result tells how many parts GetCommandChunkData must fetch.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(DatabaseFault))]
        [FaultContract(typeof(GeneralFault))]
        CommandInnerResult RunCommand(Guid sessionKey, CommandInfo commandInfo);

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        CommandChunkData GetCommandChunkData(Guid sessionKey, CommandChunkInfo chunkInfo);

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        void FinalizeCommand(Guid sessionKey, CommandInfo commandInfo);

        /// <summary>
        /// Names the command by its full CommandParameters, not by a CommandKey from InitCommand.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        void CancelCommand(Guid sessionKey, CommandParameters parameters);

        /// <summary>
        /// The only operation that declares UpdateFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(DatabaseFault))]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(UpdateFault))]
        RawData RunUtility(Guid sessionKey, RawData parameters);

        [OperationContract]
        string PerformWebRequest(Guid sessionKey, Uri uri, byte[] data);

        [OperationContract]
        byte[] GetWebResponseContent(Guid sessionKey, Uri uri, byte[] data);

        /// <summary>
        /// The SMTP server, port, credentials and SSL choice all come from the caller with each
        /// call.
        /// </summary>
        [OperationContract]
        void SendEmail(Guid sessionKey, string smtpServer, int smtpPort, string userName, string password,
                       string displayName, string addressFrom, string addressTo, string message, bool enableSsl);
    }
}
