/*
 * Caches rows of a server table by absolute row index in a dictionary. Blocks of up to bufferSize
 * rows are fetched through ITablesPaginationProvider on a BackgroundWorker. The indexer is the
 * main path: an uncached row blocks the caller until a block around it has loaded, and reading a
 * cached row near the edge of the cached data starts a further background load without waiting.
 * Changing WhereClause or OrderClause empties the cache and re-queries the total count. The wait
 * cursor and the waiting events bracket each blocking call, and _backgroundIsWorking is the flag
 * shared with the worker thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows.Forms;

using DevExpress.Data.Filtering;

using PELMEDOR.Tools.Client.DataSource.Pagination;
using PELMEDOR.Tools.Client.DataSource.Providers;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource.Pagination
{
  public class StorageProxy<T> : IList<object>
    where T : IDataItem, new()
  {
    /// <summary>
    /// Rows per block. Half of it is the distance at which prefetching starts and the offset used
    /// to center a blocking load.
    /// </summary>
    private readonly int _bufferSize;
    /// <summary>
    /// Set to true on the caller's thread before the worker starts, and cleared by the worker in
    /// its finally block. _WaitWhileBackgroundIsWorking polls it.
    /// </summary>
    private bool _backgroundIsWorking;
    private readonly ITablesPaginationProvider _dataProvider;
    /// <summary>
    /// Maps an index in the current filtered and sorted order to its loaded item. The worker writes
    /// to it under lock on the dictionary itself.
    /// </summary>
    private readonly Dictionary<int, T> _data = new Dictionary<int, T>();
    private string _whereClause = string.Empty;
    private string _orderClause = string.Empty;
    public string TableName { get; private set; }
    public string KeyProperty { get; private set; }

    /// <summary>
    /// Only a changed value triggers _ClearData, so assigning the same text keeps the cache.
    /// </summary>
    public string WhereClause
    {
      get { return _whereClause; }
      set
      {
        if (_whereClause == value) return;
        _whereClause = value;
        _ClearData();
      }
    }

    public string OrderClause
    {
      get { return _orderClause; }
      set
      {
        if (_orderClause == value) return;
        _orderClause = value;
        _ClearData();
      }
    }

    /// <summary>
    /// Changing this does not clear the cache. It is read only by GetSummariesDataRow.
    /// </summary>
    public string SummaryClause { get; set; }

    /// <summary>
    /// Runs synchronously on the caller: it empties the cache and fetches the new count, but does
    /// not preload, so rows load again on the first indexer access.
    /// </summary>
    private void _ClearData()
    {
      Cursor.Current = Cursors.WaitCursor;
      if (WaitingStarted != null)
      {
        WaitingStarted();
      }

      lock (_data)
      {
        _data.Clear();
      }
      Count = GetTotalCount(WhereClause);

      if (WaitingFinished != null)
      {
        WaitingFinished();
      }

      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Fetches the count with an empty WHERE clause, then loads the first block from index 0 and
    /// waits for it, so rows are cached when construction returns.
    /// </summary>
    public StorageProxy(int bufferSize, string tableName, string keyProperty, ITablesPaginationProvider dataProvider)
    {
      _dataProvider = dataProvider;

      TableName = tableName;
      KeyProperty = keyProperty;

      if (WaitingStarted != null)
      {
        WaitingStarted();
      }

      Count = GetTotalCount(WhereClause);

      // Must be set before _PreloadBackground, because the load bounds depend on it.
      _bufferSize = bufferSize;
      _PreloadBackground();
      _WaitWhileBackgroundIsWorking();

      if (WaitingFinished != null)
      {
        WaitingFinished();
      }
    }

    public virtual int GetTotalCount(string whereClause)
    {
      return _dataProvider.GetPaginationDataCount(
        TableName,
        whereClause);
    }

    /// <summary>
    /// Passes the paging window straight to the provider, together with the table name and key
    /// column.
    /// </summary>
    public virtual DataTable GetData(string whereClause, string orderClause, int startPos = -1, int length = 1)
    {
      return _dataProvider.GetPaginationData(
        TableName,
        KeyProperty,
        whereClause,
        orderClause,
        startPos,
        length);
    }

    /// <summary>
    /// Uses the current WhereClause, so the totals match the rows being shown. Returns the first
    /// row, or null when the result is empty.
    /// </summary>
    public virtual DataRow GetSummariesDataRow()
    {
      DataRow row = null;
      Cursor.Current = Cursors.WaitCursor;
      if (WaitingStarted != null)
      {
        WaitingStarted();
      }

      DataTable tbl = _dataProvider.GetPaginationSummaries(TableName, SummaryClause, WhereClause);
      if (tbl.Rows.Count != 0)
      {
        row = tbl.Rows[0];
      }

      if (WaitingFinished != null)
      {
        WaitingFinished();
      }

      Cursor.Current = Cursors.Default;

      return row;
    }

    public void Sort(IComparer comparer)
    {
      // not implemented
    }

    public delegate void SimpleDelegate();
    public event SimpleDelegate BackgroudWorkStarted;
    public event SimpleDelegate BackgroudWorkFinished;
    public event SimpleDelegate WaitingStarted;
    public event SimpleDelegate WaitingFinished;

    /// <summary>
    /// Example with bufferSize 500 and an empty cache: reading index 1000 blocks and loads rows 750
    /// to 1249. Once that block is there, the check at 1250 finds no row, so a background load of
    /// 1250 to 1749 starts and the value at 1000 is returned at once.
    /// </summary>
    public object this[int index]
    {
      get
      {
        if (!_HasRow(index))
        {
          Cursor.Current = Cursors.WaitCursor;
          if (WaitingStarted != null)
          {
            WaitingStarted();
          }

          // Lets a running load finish before a new one starts, because both share the single
          // flag.
          if (_backgroundIsWorking)
          {
            _WaitWhileBackgroundIsWorking();
          }

          // Centers the blocking load on the requested row, so rows on either side are cached.
          _PreloadBackground(index - (_bufferSize / 2));
          _WaitWhileBackgroundIsWorking();

          if (WaitingFinished != null)
          {
            WaitingFinished();
          }

          Cursor.Current = Cursors.Default;
        }

        // Non-blocking prefetch. It is skipped while a load is already running.
        if (!_backgroundIsWorking && _IsPreloadRequired(index))
        {
          _PreloadBackground(index);
        }

        lock (_data)
        {
          // Null when the row is still missing, for example when the server returned fewer rows
          // than requested.
          return _data.ContainsKey(index) ? (object) _data[index] : null;
        }
      }
      set { throw new System.NotImplementedException(); }
    }

    /// <summary>
    /// The default index 0 is what the constructor uses for the first block.
    /// </summary>
    private void _PreloadBackground(int index = 0)
    {
      int startPos;
      int length;

      _GetLoadBounds(index, out startPos, out length);

      var bw = new BackgroundWorker();
      bw.DoWork += BackgroundWorkerOnDoWork;
      bw.ProgressChanged += BackgroundWorkerOnProgressChanged;

      _backgroundIsWorking = true;
      bw.RunWorkerAsync(new Tuple<int, int>(startPos, length));
    }

    /// <summary>
    /// Chooses the right branch when the row half a buffer ahead of index is uncached, and the left
    /// branch otherwise.
    /// </summary>
    private void _GetLoadBounds(int index, out int start, out int length)
    {
      if (_IsNextPreloadRequired(index))
      {
        start = index; // сдвиг вправо

        // отсекаем загруженные по граням
        while (_data.ContainsKey(start))
        {
          start++;
        }

        // Shrinks the block while the row at start+length is cached. Example: with bufferSize 500,
        // start 1000 and rows 1250 to 1749 cached, the loop stops once start+length is 1249,
        // giving length 249.
        length = _bufferSize;
        while (_data.ContainsKey(start + length))
        {
          length--;
        }
      }
      else
      {
        // Example for the left branch with bufferSize 500 and rows 1000 to 1499 cached: index 1100
        // moves def down to 999, which gives start 499 and length 500.
        int def = index; // сдвиг влево

        // перемещаем границу вниз до первого отсутствующего
        while (_data.ContainsKey(def))
        {
          def--;
        }

        start = def - _bufferSize;

        // отсекаем загруженные по граням
        while (_data.ContainsKey(start))
        {
          start++;
        }

        length = def - start;
      }

      // Near the top of the table start can fall below zero. Only start is clamped here, after
      // length has been computed.
      start = Math.Max(start, 0);
    }

    private bool _HasRow(int index)
    {
      lock (_data)
      {
        return _data.ContainsKey(index);
      }
    }

    private bool _IsPreloadRequired(int index)
    {
      return _IsNextPreloadRequired(index) || _IsPrevPreloadRequired(index);
    }

    /// <summary>
    /// Example with bufferSize 500: index 10 checks row 0 here and row 260 in the next check. Both
    /// targets are clamped to the table's bounds.
    /// </summary>
    private bool _IsPrevPreloadRequired(int index)
    {
      return !_data.ContainsKey(Math.Max(index - (_bufferSize / 2), 0));
    }

    private bool _IsNextPreloadRequired(int index)
    {
      return !_data.ContainsKey(Math.Min(index + (_bufferSize / 2), Count - 1));
    }

    /// <summary>
    /// Polls every 100 ms and blocks the calling thread until the worker clears the flag.
    /// </summary>
    private void _WaitWhileBackgroundIsWorking()
    {
      while (_backgroundIsWorking)
      {
        Thread.Sleep(100);
      }
    }

    /// <summary>
    /// Numbers the rows from startPos in the order the server returns them. Each item is built with
    /// new T() and filled by Load. Fewer rows than length leaves the remaining indexes uncached.
    /// </summary>
    private void _PreloadDataBulk(int startPos, int length)
    {
      DataTable tbl = GetData(WhereClause, OrderClause, startPos, length);

      int index = startPos;

      foreach (DataRow row in tbl.Rows)
      {
        var item = new T();
        item.Load(row);
        lock (_data)
        {
          _data[index] = item;
        }
        index++;
      }
    }

    /// <summary>
    /// Runs on the worker thread, so both background events are raised there rather than on the
    /// caller's thread.
    /// </summary>
    private void BackgroundWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
    {
      if (BackgroudWorkStarted != null)
      {
        BackgroudWorkStarted();
      }

      var tpl = (Tuple<int, int>) doWorkEventArgs.Argument;
      try
      {
        _PreloadDataBulk(tpl.Item1, tpl.Item2);
      }
      finally
      {
        // Cleared in finally so that waiting loops end even when the load throws. In that case
        // BackgroudWorkFinished is not raised.
        _backgroundIsWorking = false;
      }

      if (BackgroudWorkFinished != null)
      {
        BackgroudWorkFinished();
      }
    }

    /// <summary>
    /// Total row count from the server for the current WHERE clause, set by the constructor and by
    /// _ClearData.
    /// </summary>
    public int Count { get; private set; }

    /// <summary>
    /// Applies filterExpression, turned into an Oracle WHERE clause, or no filter at all when
    /// ignoreAppliedFilter is set. The storage's own WhereClause is not used here. Values come back
    /// in server order.
    /// </summary>
    public object[] GetUniqValues(string columnName, CriteriaOperator filterExpression, bool ignoreAppliedFilter)
    {
      var retVal = new List<object>();

      using (
        DataTable tbl = _dataProvider.GetPaginationUniqValuesDataTable(
        TableName,
        columnName, 
        ignoreAppliedFilter ? string.Empty : CriteriaToWhereClauseHelper.GetOracleWhere(filterExpression)))
      {
        foreach (DataRow row in tbl.Rows)
        {
          retVal.Add(row[columnName]);
        }
      }

      return retVal.ToArray();
    }

    public int IndexOf(object item)
    {
      throw new System.NotImplementedException();
    }

    public void Insert(int index, object item)
    {
      throw new System.NotImplementedException();
    }

    public void RemoveAt(int index)
    {
      throw new System.NotImplementedException();
    }

    private void BackgroundWorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
    {
      throw new System.NotImplementedException();
    }

    public void Add(object item)
    {
      throw new System.NotImplementedException();
    }

    public void Clear()
    {
      throw new System.NotImplementedException();
    }

    public bool Contains(object item)
    {
      throw new System.NotImplementedException();
    }

    public void CopyTo(object[] array, int arrayIndex)
    {
      throw new System.NotImplementedException();
    }

    public bool IsReadOnly
    {
      get { throw new System.NotImplementedException(); }
    }

    public bool Remove(object item)
    {
      throw new System.NotImplementedException();
    }

    public IEnumerator<object> GetEnumerator()
    {
      throw new System.NotImplementedException();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      throw new System.NotImplementedException();
    }
  }
}
