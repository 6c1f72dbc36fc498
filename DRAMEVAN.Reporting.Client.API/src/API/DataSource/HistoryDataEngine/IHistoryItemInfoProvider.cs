namespace DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine
{
    /// <summary>
    /// Описание объекта, на который указывает запись истории, для показа в журнале.
    /// </summary>
    public interface IHistoryItemInfoProvider
    {
        string GetDescription();
    }
}
