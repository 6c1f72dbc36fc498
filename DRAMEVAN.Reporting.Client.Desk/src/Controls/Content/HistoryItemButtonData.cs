/*
 * Holds the two identifiers a history item click carries: the item's id and the id of the server
 * its group belongs to.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Данные кнопки информационного элемента истории
    /// </summary>
    public class HistoryItemButtonData
    {
        public string ItemId;
        public string ServerId;

        public HistoryItemButtonData(string itemId, string serverId)
        {
            ItemId = itemId;
            ServerId = serverId;
        }
    }

}
