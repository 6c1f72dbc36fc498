using System;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Один период периодического запроса: с Begin по End включительно.
    /// </summary>
    public class RequestPeriod
    {
        public RequestPeriod(DateTime begin, DateTime end)
        {
            Begin = begin;
            End = end;
        }

        public DateTime Begin { get; private set; }

        public DateTime End { get; private set; }
    }
}
