/*
 * Pairs a filter key string with a list of Response items; the constructor sets both, and both
 * stay publicly writable fields.
 */
using System.Collections.Generic;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    class FilterSetData
    {
        public string FilterKey = string.Empty;

        public List<Response> Items;

        public FilterSetData(string filterKey, List<Response> items)
        {
            this.FilterKey = filterKey;
            this.Items = items;
        }
    }
}
