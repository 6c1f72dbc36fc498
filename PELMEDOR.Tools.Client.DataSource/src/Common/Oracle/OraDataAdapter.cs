/*
 * Fills a DataSet or DataTable from its select command by handing both to that command's
 * connection, which applies its thread and cancellation checks and returns the count from its
 * Fill. Dispose releases nothing and leaves the command alone.
 */
using System;
using System.Data;

namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Заполняет DataSet или DataTable результатом команды Oracle.
    /// </summary>
    public class OraDataAdapter : IDisposable
    {
        public OraDataAdapter(OraCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OraCommand SelectCommand { get; private set; }

        public int Fill(DataSet dataSet)
        {
            return SelectCommand.Connection.Fill(SelectCommand, dataSet);
        }

        public int Fill(DataTable dataTable)
        {
            return SelectCommand.Connection.Fill(SelectCommand, dataTable);
        }

        public void Dispose()
        {
        }
    }
}
