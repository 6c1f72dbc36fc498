/*
 * Collects stored-procedure calls with their parameters and runs them in the order added, each as
 * its own OraCommand on the given transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Параметры одного вызова пакетной команды.
    /// </summary>
    public class OraBulkParameterCollection : OraParameterCollection
    {
    }

    /// <summary>
    /// Вызов хранимой процедуры в составе пакетной команды.
    /// </summary>
    public class OraBulkCommandCall
    {
        public OraBulkCommandCall(string procedureName)
        {
            ProcedureName = procedureName;
        }

        public string ProcedureName { get; private set; }
        public OraBulkParameterCollection Parameters { get; } = new OraBulkParameterCollection();
    }

    /// <summary>
    /// Пакет вызовов хранимых процедур, выполняемых по порядку в одной транзакции.
    /// </summary>
    public class OraBulkCommand : IDisposable
    {
        /// <summary>
        /// Kept in insertion order; ExecuteNonQuery runs them in this order.
        /// </summary>
        private readonly List<OraBulkCommandCall> _calls = new List<OraBulkCommandCall>();

        public OraBulkCommand(OraTransaction transaction)
        {
            Transaction = transaction;
        }

        public OraTransaction Transaction { get; private set; }

        public void Add(OraBulkCommandCall call)
        {
            _calls.Add(call);
        }

        public void ExecuteNonQuery()
        {
            foreach (var call in _calls)
            {
                // One command per call, created on the transaction so it runs on the transaction's
                // connection with that connection's checks.
                using (var cm = new OraCommand(Transaction, call.ProcedureName, CommandType.StoredProcedure))
                {
                    // The same parameter objects are added, not copies, so values written back
                    // into them show up in the call's own parameters.
                    foreach (var parameter in call.Parameters)
                        cm.Parameters.Add(parameter);
                    // An exception stops the loop: later calls are not run, and calls that already
                    // ran are not undone here.
                    cm.ExecuteNonQuery();
                }
            }
        }

        public void Dispose()
        {
            // Only forgets the queued calls; the transaction is left to its owner.
            _calls.Clear();
        }
    }
}
