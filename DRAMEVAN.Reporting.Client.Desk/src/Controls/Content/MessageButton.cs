/*
 * Data carriers for message-related events. MessageButtonData pairs a message id with the id of
 * its server. MessageClickEventArgs wraps one such pair for a click. ServerMessageChangedEventArgs
 * carries only a server id.
 */
using System;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    public class MessageButtonData
    {
        public string MessageId;

        public string ServerId;

        public MessageButtonData(string messageId, string serverId)
        {
            MessageId = messageId;
            ServerId = serverId;
        }
    }

    public class MessageClickEventArgs : EventArgs
    {
        public readonly MessageButtonData MessageData;

        public MessageClickEventArgs(MessageButtonData messageData)
        {
            MessageData = messageData;
        }
    }

    public class ServerMessageChangedEventArgs : EventArgs
    {
        public readonly string ServerID;

        public ServerMessageChangedEventArgs(string serverID)
        {
            ServerID = serverID;
        }
    }
}
