/*
 * Declares the WCF operations a client calls on the application server. Login opens a session, and
 * every other operation takes a Guid session key. BeginTransaction returns a TransactionInfo that
 * Commit and Rollback take back. InitCommand returns a CommandInfo that RunCommand and
 * FinalizeCommand take back, while chunk data moves separately in each direction. Typed faults are
 * declared per operation, and DatabaseFault appears only on the transaction calls and RunCommand.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELMEDOR.Tools.Server.Core.Service;
using PELMEDOR.Tools.Server.Core.Service.Misc;

namespace PELMEDOR.Tools.Common.DataSource.Contracts
{
    /// <summary>
    /// Контракт сервера приложений MS SQL Server: вход по логину и SID; команды выполняются так же,
    /// как через IGeneralService.
    /// </summary>
    [ServiceContract(Namespace = "http://pelmedor.tools/common/datasource/contracts")]
    public interface ISedUniServer
    {
        /// <summary>
        /// This is the only operation that declares VersionViolationFault. auxiliaryParams carries
        /// extra string key-value pairs alongside login and sid.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(VersionViolationFault))]
        [FaultContract(typeof(GeneralFault))]
        UserSessionInfo Login(string login, string sid, Dictionary<string, string> auxiliaryParams);

        /// <summary>
        /// Unlike the other operations, this declares no typed faults.
        /// </summary>
        [OperationContract]
        void Logout(Guid sessionKey);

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

        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        CommandInfo InitCommand(Guid sessionKey, CommandInnerParameters parameters);

        /// <summary>
        /// Returns nothing; the reverse direction, GetCommandChunkData, takes a CommandChunkInfo
        /// and returns one chunk.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        void SendCommandChunkData(Guid sessionKey, CommandChunkData chunkData);

        /// <summary>
        /// Declares DatabaseFault, unlike the other command operations, and returns the command's
        /// result as CommandInnerResult.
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
        /// Takes CommandParameters rather than the CommandInfo returned by InitCommand.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SecurityFault))]
        [FaultContract(typeof(GeneralFault))]
        void CancelCommand(Guid sessionKey, CommandParameters parameters);
    }
}
