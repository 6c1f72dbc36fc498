// Stand-in for DevExpress.Data's server-mode list contract (DevExpress WinForms), written from
// its one implementer (PELMEDOR.Tools.Client.CoreForms's ServerModeDataSource). It needs
// DevExpress.Data.Filtering (CriteriaOperator, Aggregate) from the XPO part, so it builds together with Xpo/.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public class ListSourceGroupInfo
    {
        public int Level { get; set; }
        public object GroupValue { get; set; }
        public int ChildDataRowCount { get; set; }
        public List<object> Summary { get; set; } = new List<object>();
    }

    public class ServerModeOrderDescriptor
    {
        public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc) { SortExpression = sortExpression; IsDesc = isDesc; }
        public CriteriaOperator SortExpression { get; }
        public bool IsDesc { get; }
    }

    public class ServerModeSummaryDescriptor
    {
        public ServerModeSummaryDescriptor(CriteriaOperator summaryExpression, Aggregate summaryType) { SummaryExpression = summaryExpression; SummaryType = summaryType; }
        public CriteriaOperator SummaryExpression { get; }
        public Aggregate SummaryType { get; }
    }

    public class ServerModeExceptionThrownEventArgs : EventArgs
    {
        public ServerModeExceptionThrownEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }

    public class ServerModeInconsistencyDetectedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
        public string Message { get; set; }
    }

    /// <summary>A list that sorts, filters and totals on its server.</summary>
    public interface IListServer : IList
    {
        event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
        event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;
        void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount, ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);
        int GetRowIndexByKey(object key);
        object GetRowKey(int index);
        List<object> GetTotalSummary();
        object[] GetUniqueColumnValues(CriteriaOperator expression, int maxCount, CriteriaOperator filterExpression, bool ignoreAppliedFilter);
        bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, System.Threading.CancellationToken cancellationToken);
        void Refresh();
        int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop);
        int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp);
        int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp);
        IList GetAllFilteredAndSortedRows();
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
    }
}
