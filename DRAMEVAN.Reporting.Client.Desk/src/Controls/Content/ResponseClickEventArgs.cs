using System;
using DRAMEVAN.Reporting.Client.DataSource;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Что выбрано в панели ответов: существующий ответ (Response задан) или создание нового ответа
    /// либо набора ответов (Response равен null).
    /// </summary>
    class ResponseButtonData
    {
        public readonly ResponseButtonDataType Type;

        public readonly Response Response;

        public ResponseButtonData(ResponseButtonDataType type, Response response)
        {
            Type = type;
            Response = response;
        }
    }

    /// <summary>
    /// Передает подписчикам ResponseClick выбранный в панели ответов элемент.
    /// </summary>
    class ResponseClickEventArgs : EventArgs
    {
        public readonly ResponseButtonData ResponseData;

        public ResponseClickEventArgs(ResponseButtonData responseData)
        {
            ResponseData = responseData;
        }
    }
}
