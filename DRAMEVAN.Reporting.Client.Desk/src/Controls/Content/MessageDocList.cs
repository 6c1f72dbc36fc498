using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Events;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Misc.Helpers;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.DataSource;
using Message = DRAMEVAN.Reporting.Client.DataSource.Message;
using DRAMEVAN.Tools.Common.Helpers.Logging;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Контрол отображения списка сообщений
    /// </summary>
    internal class MessageDocList : BaseObjectDocList
    {
        /// <summary>
        /// Запрос для поиска по всем серверам
        /// </summary>
        protected CriteriaOperator _serverOp;

        /// <summary>
        /// Признак того, что _serverOp задан для всех серверов
        /// </summary>
        private bool _serverOpAllServers;

        /// <summary>
        /// Имя свойства объекта, которое должно быть отображено как основное название
        /// </summary>
        protected override string DisplayNameFieldName
        {
            get { return "Subject"; }
        }
        /// <summary>
        /// Имя свойства объекта, которое должно быть отображено как состояние объекта
        /// </summary>
        protected override string DisplayStateNameFieldName
        {
            get { return "MessageTypeName"; }
        }
        /// <summary>
        /// Имя свойства объекта, которое должно быть отображено как дата состояния объекта
        /// </summary>
        protected override string DisplayStateDateFieldName
        {
            get { return "DisplayMessageDate"; }
        }
        /// <summary>
        /// Имя свойства объекта, по которому производится сортировка списка
        /// </summary>
        protected override string SortFieldName
        {
            get { return "MessageDate"; }
        }
        /// <summary>
        /// Отображать примечания в списке
        /// </summary>
        protected override bool DisplayComments
        {
            get { return true; }
        }
        /// <summary>
        /// Признак отображения у каждого объекта переключателя возможности множественного выбора записей
        /// </summary>
        protected override bool ShowCheckBoxColumn
        {
            get { return true; }
        }
        /// <summary>
        /// Имя свойства объекта, которое должно быть отображено в примечании
        /// </summary>
        protected override string DisplayCommentsFieldName
        {
            get 
            {
                // A single server filter shows the participant name; the all-servers filter gets
                // the server name instead. Null (no filter set yet) also falls back to the server name.
                if (_serverOp != null && !_serverOpAllServers)
                {
                    return "SenderWithParticipantName";
                }
                return "SenderWithServerName"; 
            }
        }
        /// <summary>
        /// Заголовок списка
        /// </summary>
        protected override string ListCaption
        {
            get { return "Список сообщений"; }
        }
        protected override Image SuperTipImage
        {
            get { return Resources.decrease; }
        }

        public MessageDocList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Инициализация списка
        /// </summary>
        /// <param name="messages">Запрос списка</param>
        internal void Init(XPCollection<Message> messages)
        {
            // Rejects a null query before InitList, so the list never binds without a data source.
            if (messages == null)
            {
                throw new ArgumentException("Не указан запрос для отображения списка ответов.");
            }

            InitList(messages);

        }
        #region Методы
        /// <summary>
        /// Получить ID объекта
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>ID объекта</returns>
        protected override string GetObjectGuid(XPCustomObject obj)
        {
            Message message = obj as Message;
            if (message == null) return null;

            return message.Guid;
        }
        /// <summary>
        /// Получить текущий фокусный объект в списке
        /// </summary>
        /// <returns>Выбранный объект в списке</returns>
        public Message GetFocusedMessage()
        {
            return m_gv.GetFocusedRow() as Message;
        }
        /// <summary>
        /// Получить картинку объекта для строки в списке
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Картинка объекта</returns>
        protected override Image GetObjectImage(XPCustomObject obj)
        {
            Message message = obj as Message;
            if (message == null) return null;

            Image result = null;
            // Message types are compared as exact case-sensitive codes; any unlisted code, or
            // null, gets the generic mail icon.
            switch (message.MessageType)
            {
                case "DRFT": result = Resources.ico_mail_edit.ToBitmap(20, 20); break;
                case "INBX": 
                    if (message.IsReaden)
                    {
                        // For incoming mail, importance and read state together select one of four
                        // icons; only the exact value "HIGH" counts as important.
                        result = message.Importance == "HIGH"
                            ? Resources.ico_mail_important_readen.ToBitmap(20, 20)
                            : Resources.ico_mail_inbox_readen.ToBitmap(20, 20);
                    }
                    else
                    {
                        result = message.Importance == "HIGH"
                            ? Resources.ico_mail_important.ToBitmap(20, 20)
                            : Resources.ico_mail_inbox.ToBitmap(20, 20);
                    }
                    break;
                case "SENT": result = Resources.ico_mail_sent.ToBitmap(20, 20); break;

                default: result = Resources.ico_mail.ToBitmap(20, 20); break;
            }

            return result;
        }
        /// <summary>
        /// Получить текущий фокусный объект в списке
        /// </summary>
        /// <returns>Выбранный объект в списке</returns>
        public Message GetCurrentFocusedMessage()
        {
            return m_gv.GetFocusedRow() as Message;
        }
        /// <summary>
        /// Устанавливает информацию о всплывающей подсказке для объкта
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Метод возвращает информацию о подсказке</returns>
        protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            var message = obj as Message;
            // Only incoming messages get a tooltip; null means no tooltip for drafts, sent and
            // other types.
            if (message != null && message.MessageType == "INBX")
            {
                return new ToolTipControlInfo
                {
                    Object = message.Guid,
                    ToolTipType = ToolTipType.SuperTip,
                    SuperTip = CreateSuperTip(message.Subject, message.MessageInfo)
                };
            }
            return null;
        }
        /// <summary>
        /// Устанавливает фильтр по выбранному серверу
        /// </summary>
        /// <param name="server">Сервер, сообщения на котором необходимо отображать</param>
        internal void SetFilter(RemoteServerBase server)
        {
            try
            {
                // BeginUpdate is matched by EndUpdate in finally, so the early return on a missing
                // collection and any exception still end the update.
                m_gd.BeginUpdate();

                XPBaseCollection collection = m_gv.DataSource as XPBaseCollection;
                if (collection == null) return;

                // Every filter variant is And-ed with Deleted = false, so deleted messages are
                // never listed whichever server is chosen.
                var opDeleted = new BinaryOperator("Deleted", false);

                if (server != null)
                {
                    // A message belongs to a server only when both the server id and the user
                    // login match, so different logins on one server are kept apart.
                    _serverOp = GroupOperator.Combine(
                            GroupOperatorType.And,
                            new BinaryOperator("ServerGuid", server.ServerId,
                                BinaryOperatorType.Equal),
                            new BinaryOperator("UserLogin", server.Login, BinaryOperatorType.Equal)
                            );
                    _serverOpAllServers = false;

                    var resultOp = GroupOperator.Combine(
                            GroupOperatorType.And,
                                _serverOp,
                                opDeleted
                            );

                    collection.Filter = resultOp;
                }
                else
                {
                    // Only servers that are both active and connected are included. ToDictionary
                    // throws on a duplicate ServerId; that exception is caught and logged below,
                    // leaving the previous filter in place.
                    var criteriaList = MainForm.Global.ServerManager.ServersList
                                           .Where(srv => srv.IsActive && srv.IsConnected)
                                           .ToDictionary(s => s.ServerId, s => s.Login)
                                           .Select(criteria =>
                                           {
                                               var opServer = new BinaryOperator("ServerGuid", criteria.Key,
                                                         BinaryOperatorType.Equal);

                                               var opLogin = new BinaryOperator("UserLogin", criteria.Value,
                                                         BinaryOperatorType.Equal);

                                               return GroupOperator.Combine(
                                                         GroupOperatorType.And,
                                                         opServer,
                                                         opLogin
                                                     );
                                           });

                    // With no active connected servers the Or combine has no operands; the result
                    // then depends on how GroupOperator.Combine treats an empty list.
                    _serverOp = GroupOperator.Combine(
                            GroupOperatorType.Or,
                             criteriaList);
                    _serverOpAllServers = true;

                    var resultOp = GroupOperator.Combine(
                            GroupOperatorType.And,
                                _serverOp,
                                opDeleted
                            );

                    collection.Filter = resultOp;
                }


                // Must follow the assignment of _serverOp, since DisplayCommentsFieldName reads it
                // to choose the comment field.
                UpdateDisplayCommentsFieldName(DisplayCommentsFieldName);
                
                

            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex.FormatError("Application"));
            }
            finally
            {
                m_gd.EndUpdate();
            }
        }

        protected override void ApplyCustomFieldValueStyle(XPCustomObject doc, LayoutViewFieldValueStyleEventArgs e)
        {
            base.ApplyCustomFieldValueStyle(doc, e);

            var message = doc as Message;
            // Only the subject field is restyled; other fields keep the style set by the base
            // class.
            if(message!=null && e.Column.FieldName == DisplayNameFieldName)
            {
                // Unread incoming mail is bold and 1 pt larger (9.75 vs 8.75) so it stands out in
                // the list.
                if(message.MessageType == "INBX" && !message.IsReaden)
                {
                    e.Appearance.Font = new Font("Tahoma",9.75f, FontStyle.Bold);
                }
                else
                {
                    e.Appearance.Font = new Font("Tahoma", 8.75f);
                }
            }
        }

        #endregion
        /// <summary>
        /// Формат отбора при поиске
        /// </summary>
        protected override string RowFilterFormatForSearch
        {
            // {0} is replaced by the search text in every clause, so the term is matched against
            // subject, type name, date and sender at once.
            get { return "(Subject like '{0}' OR MessageTypeName LIKE '{0}' OR MessageDate LIKE '{0}' OR SenderName LIKE '{0}')"; }
        }


        /// <summary>
        /// Проверяет возможность выделить элемент
        /// </summary>
        /// <param name="item">Проверяемый элемент</param>
        /// <returns>Если допускается - true; иначе false</returns>
        protected override bool ItemCanBeChecked(object item)
        {
            var message = item as Message;
            // Important incoming mail cannot be checked for group actions; every other message,
            // including normal incoming mail, can.
            return (message != null) && (message.MessageType != "INBX" || message.Importance != "HIGH");
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
