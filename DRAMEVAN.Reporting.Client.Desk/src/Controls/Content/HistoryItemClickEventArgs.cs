/*
 * Event arguments that hand one HistoryItemButtonData, fixed in the constructor, to handlers of a
 * history item click.
 */
using System;
using DevExpress.XtraLayout;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public class HistoryItemClickEventArgs : EventArgs
    {
        public readonly HistoryItemButtonData HistoryItemData;

        public HistoryItemClickEventArgs(HistoryItemButtonData data)
        {
            HistoryItemData = data;
        }
    }

}
