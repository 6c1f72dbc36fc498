/*
 * Event arguments that carry one FilterSetData instance, fixed at construction through a readonly
 * field.
 */
using System;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    class FilterSetEventArgs: EventArgs
    {
        public readonly FilterSetData ForSendData;

        public FilterSetEventArgs(FilterSetData forSendData)
        {
            this.ForSendData = forSendData;
        }
    }
}
