/*
 * Adapts a paged server table to the DevExpress IListServer server-mode interface. Apply turns the
 * grid's sort and total-summary descriptors into SQL-like text for StorageProxy, and turns the
 * filter criteria into an Oracle WHERE clause through GetWhereClause. Setting these clauses on the
 * storage re-queries the row count and drops cached rows whenever the text changes. Row access,
 * counting and key lookup all go through Storage, which loads rows in blocks. Total summaries are
 * read from a single row that the storage fetches with the summary clause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using DevExpress.Data;
using DevExpress.Data.Filtering;

using PELMEDOR.Tools.Client.DataSource.Pagination;
using PELMEDOR.Tools.Client.DataSource.Providers;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource.Pagination
{
  public class ServerModeDataSource<T> : IListServer
    where T : IDataItem, new()
  {
    /// <summary>
    /// Default number of rows fetched per block. Half of it is the prefetch distance used by
    /// StorageProxy.
    /// </summary>
    protected const int _defaultBufferSize = 500;
    private readonly System.ComponentModel.PropertyDescriptor _pdKey;

    public ServerModeDataSource()
    {
    }

    /// <summary>
    /// Looks up the key property on T by name and builds the storage. The storage's constructor
    /// already fetches the row count and the first block, so this call blocks until both have
    /// arrived.
    /// </summary>
    public ServerModeDataSource(string keyProperty, string tableName, ITablesPaginationProvider dataProvider, int bufferSize = _defaultBufferSize)
    {
      PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof (T));

      _pdKey = pdc[keyProperty];

      Storage = new StorageProxy<T>(bufferSize, tableName, keyProperty, dataProvider);
    }

    /// <summary>
    /// Holds all row data. Every row read, count and summary query on this source goes through it.
    /// </summary>
    public readonly StorageProxy<T> Storage;

    /// <summary>
    /// The last filter passed to Apply, which _ProcessCollection turns into the storage's WHERE
    /// clause.
    /// </summary>
    private CriteriaOperator filter;
    /// <summary>
    /// Kept so that GetTotalSummary reads result columns in the same order the summary clause was
    /// built.
    /// </summary>
    private System.Collections.Generic.ICollection<ServerModeSummaryDescriptor> totalSummaryInfo;

    /// <summary>
    /// Virtual, so a subclass can produce a WHERE clause for another SQL dialect.
    /// </summary>
    public virtual string GetWhereClause(CriteriaOperator filterOperatorp)
    {
      return CriteriaToWhereClauseHelper.GetOracleWhere(filterOperatorp);
    }

    /// <summary>
    /// Assigning WhereClause only clears the cache and recounts rows when the new text differs from
    /// the current one.
    /// </summary>
    void _ProcessCollection()
    {
      Storage.WhereClause = GetWhereClause(filter);
    }

    public event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
    public event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;

    /// <summary>
    /// Example: the descriptors Name ascending and Date descending give "Name asc,Date desc". Each
    /// sort expression must be an OperandProperty, or the cast throws. A null list gives an empty
    /// string.
    /// </summary>
    public string _GetOrderString(ICollection<ServerModeOrderDescriptor[]> sortInfoList)
    {
      if (sortInfoList == null)
      {
        return string.Empty;
      }

      var orderClauses = new List<string>();
      foreach (ServerModeOrderDescriptor[] osd in sortInfoList)
      {
        foreach (ServerModeOrderDescriptor d in osd)
        {
          orderClauses.Add(string.Format("{0} {1}", ((OperandProperty) d.SortExpression).PropertyName, (d.IsDesc) ? "desc" : "asc"));
        }
      }

      return string.Join(",", orderClauses);
    }

    /// <summary>
    /// Returns only the opening of the aggregate call, and the caller appends the column and
    /// closing parenthesis. Count maps to count(distinct , so a count summary counts distinct
    /// column values. Any other aggregate throws.
    /// </summary>
    public string _GetAggregateString(Aggregate a)
    {
      switch (a)
      {
        case Aggregate.Avg:
          return "avg(";
        case Aggregate.Count:
          return "count(distinct ";
        case Aggregate.Max:
          return "max(";
        case Aggregate.Min:
          return "min(";
        case Aggregate.Sum:
          return "sum(";
        default:
          throw new Exception("wrong aggregate function");
      }
    }

    /// <summary>
    /// Example: a Sum over Amount gives "sum(Amount) as Amount". The alias equals the column name,
    /// which is how GetTotalSummary finds each value in the result row. A null list gives an empty
    /// string.
    /// </summary>
    public string _GetSummariesString(ICollection<ServerModeSummaryDescriptor> totalSummaryInfoList)
    {
      if (totalSummaryInfoList == null)
      {
        return string.Empty;
      }

      var summaryClauses = new List<string>();
      foreach (ServerModeSummaryDescriptor ssd in totalSummaryInfoList)
      {
        summaryClauses.Add(string.Format("{0}{1}) as {1}", _GetAggregateString(ssd.SummaryType), ((OperandProperty) ssd.SummaryExpression).PropertyName));
      }

      return string.Join(",", summaryClauses);
    }

    /// <summary>
    /// The order clause is set before the filter. If both change, the storage recounts twice, and
    /// the first recount still uses the old WHERE clause. The summary clause only takes effect on
    /// the next summary request.
    /// </summary>
    public void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfoList, int groupCount, ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfoList)
    {
      Storage.OrderClause = _GetOrderString(sortInfoList);

      filter = filterCriteria;

      Storage.SummaryClause = _GetSummariesString(totalSummaryInfoList);
      totalSummaryInfo = totalSummaryInfoList;

      _ProcessCollection();
    }

    /// <summary>
    /// Scans indexes 0 to Count-1 in order, and each Storage[i] read may block while an unloaded
    /// block is fetched. Finding a key far down the table therefore loads every block before it.
    /// Returns -1 when no row matches.
    /// </summary>
    int IListServer.GetRowIndexByKey(object key)
    {
      for (int i = 0; i < Storage.Count; i++)
      {
        if (Equals(_pdKey.GetValue(Storage[i]), key)) return i;
      }

      return -1;
    }

    /// <summary>
    /// Reading this[index] may trigger a block load before the key is taken from the row.
    /// </summary>
    object IListServer.GetRowKey(int index)
    {
      return _pdKey.GetValue(this[index]);
    }

    /// <summary>
    /// Values come back in the order of totalSummaryInfo, read from the alias columns. The list is
    /// empty when the server returns no summary row.
    /// </summary>
    List<object> IListServer.GetTotalSummary()
    {
      var resultSummaries = new List<object>();

      DataRow row = Storage.GetSummariesDataRow();

      if (row != null)
      {
        foreach (ServerModeSummaryDescriptor ssd in totalSummaryInfo)
        {
          resultSummaries.Add(row[((OperandProperty) ssd.SummaryExpression).PropertyName]);
        }
      }

      return resultSummaries;
    }

    /// <summary>
    /// Only plain column references are supported. Any other expression yields an empty array
    /// without a server call.
    /// </summary>
    public object[] GetUniqueColumnValues(CriteriaOperator expression, int maxCount, CriteriaOperator filterExpression, bool ignoreAppliedFilter)
    {
      if (!(expression is OperandProperty))
      {
        return new object[0];
      }

      return Storage.GetUniqValues(((OperandProperty) expression).PropertyName, filterExpression, ignoreAppliedFilter);
    }

    /// <summary>
    /// This is the server's total row count for the current filter, not the number of rows cached.
    /// </summary>
    public int Count
    {
      get { return Storage.Count; }
    }

    public object this[int index]
    {
      get { return Storage[index]; }
      set { throw new System.NotImplementedException(); }
    }

    public IEnumerator GetEnumerator()
    {
      return Storage.GetEnumerator();
    }

    public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch)
    {
      throw new NotImplementedException();
    }

    public void CopyTo(System.Array array, int index)
    {
      throw new NotImplementedException();
    }

    public bool IsSynchronized
    {
      get { throw new NotImplementedException(); }
    }

    public object SyncRoot
    {
      get { throw new NotImplementedException(); }
    }

    public int Add(object value)
    {
      throw new NotImplementedException();
    }

    public void Clear()
    {
      throw new NotImplementedException();
    }

    public bool Contains(object value)
    {
      throw new NotImplementedException();
    }

    public int IndexOf(object value)
    {
      throw new NotImplementedException();
    }

    public void Insert(int index, object value)
    {
      throw new NotImplementedException();
    }

    public bool IsFixedSize
    {
      get { throw new NotImplementedException(); }
    }

    public bool IsReadOnly
    {
      get { throw new NotImplementedException(); }
    }

    public void Remove(object value)
    {
      throw new NotImplementedException();
    }

    public void RemoveAt(int index)
    {
      throw new NotImplementedException();
    }

    public bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, System.Threading.CancellationToken cancellationToken)
    {
      throw new NotImplementedException();
    }

    void DevExpress.Data.IListServer.Refresh()
    {
      throw new NotImplementedException();
    }

    int DevExpress.Data.IListServer.FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop)
    {
      throw new NotImplementedException();
    }

    int DevExpress.Data.IListServer.LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
    {
      throw new NotImplementedException();
    }

    public int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp)
    {
      throw new NotImplementedException();
    }

    IList DevExpress.Data.IListServer.GetAllFilteredAndSortedRows()
    {
      throw new NotImplementedException();
    }

    List<ListSourceGroupInfo> DevExpress.Data.IListServer.GetGroupInfo(ListSourceGroupInfo parentGroup)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Raised only when there are subscribers.
    /// </summary>
    protected virtual void OnExceptionThrown(ServerModeExceptionThrownEventArgs e)
    {
      if (ExceptionThrown != null)
      {
        ExceptionThrown(this, e);
      }
    }

    protected virtual void OnInconsistencyDetected(ServerModeInconsistencyDetectedEventArgs e)
    {
      if (InconsistencyDetected != null)
      {
        InconsistencyDetected(this, e);
      }
    }
  }
}
