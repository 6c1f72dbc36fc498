using System;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Передает подписчикам LocalBufferClick запрос, репозиторий (локальный буфер) файлов которого
    /// нужно открыть.
    /// </summary>
    class LocalBufferClickEventArgs : EventArgs
    {
        public readonly Request Request;

        public LocalBufferClickEventArgs(Request request)
        {
            Request = request;
        }
    }
}
