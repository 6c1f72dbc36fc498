/*
 * Paged reading of database tables by name. Callers pass raw where and order clause text and get
 * back pages of rows, a row count, the unique values of a column, or summary rows.
 */
using System;
using System.Data;

namespace RENMENO.Tools4.Client.DataSource.Providers {
  /// <summary> Управление постраничной обработкой таблиц: </summary>
  public interface ITablesPaginationProvider {
    DataTable GetPaginationData(string tableName, string idColumnName, string whereClause, string orderClause, Int32 startPos = -1, Int32 length = 1);
    int GetPaginationDataCount(string tableName, string whereClause);
    DataTable GetPaginationUniqValuesDataTable(string tableName, string columnName, string whereClause);
    DataTable GetPaginationSummaries(string tableName, string summariesClause, string whereClause);
  }
}
