// Stand-in part of the reporting server: the message encoding of the HTTP file-transfer endpoint.
// The desk sends file parts over HTTP as MTOM; Mono's MTOM reader cannot read what Mono's client
// writes (the MIME headers travel in the body), so this encoder unpacks the XOP parts itself,
// puts them back as base64 and reads the envelope as text; replies to MTOM requests are one-part
// MTOM packages, replies to text requests are text.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Text.RegularExpressions;

namespace DRAMEVAN.ReportingServer.Stub
{
    internal class XopEncodingBindingElement : MessageEncodingBindingElement
    {
        readonly TextMessageEncodingBindingElement _text = new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8);

        public XopEncodingBindingElement()
        {
            _text.ReaderQuotas.MaxArrayLength = int.MaxValue;
            _text.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            _text.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
        }

        public override MessageVersion MessageVersion { get { return _text.MessageVersion; } set { _text.MessageVersion = value; } }

        public override MessageEncoderFactory CreateMessageEncoderFactory() { return new Factory(_text.CreateMessageEncoderFactory().Encoder); }

        public override BindingElement Clone() { return new XopEncodingBindingElement(); }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context) { return context.CanBuildInnerChannelListener<TChannel>(); }

        class Factory : MessageEncoderFactory
        {
            readonly MessageEncoder _encoder;
            public Factory(MessageEncoder text) { _encoder = new XopEncoder(text); }
            public override MessageEncoder Encoder { get { return _encoder; } }
            public override MessageVersion MessageVersion { get { return _encoder.MessageVersion; } }
        }

        class XopEncoder : MessageEncoder
        {
            readonly MessageEncoder _text;
            public XopEncoder(MessageEncoder text) { _text = text; }

            const string Boundary = "stand-in-mtom-boundary-8d2f6c";
            const string RootId = "root@reporting.stand-in";

            /// <summary>Message ids of the MTOM requests not answered yet: their replies go out as MTOM too.</summary>
            readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> _mtomRequests = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

            /// <summary>Whether the reply this thread wrote last is an MTOM package (Mono reads ContentType right after WriteMessage).</summary>
            [ThreadStatic] static bool _mtomReply;

            /// <summary>Whether the request this thread read last was an MTOM package.</summary>
            [ThreadStatic] static bool _mtomRead;

            /// <summary>MTOM replies are one-part packages with a properly quoted header, which Mono's MTOM client reads.</summary>
            public override string ContentType
            {
                get
                {
                    return _mtomReply
                        ? "multipart/related; type=\"application/xop+xml\"; boundary=\"" + Boundary + "\"; start=\"<" + RootId + ">\"; start-info=\"" + _text.MediaType + "\""
                        : _text.ContentType;
                }
            }

            public override string MediaType { get { return _text.MediaType; } }
            public override MessageVersion MessageVersion { get { return _text.MessageVersion; } }

            static bool IsMultipart(string contentType) { return contentType != null && contentType.StartsWith("multipart/related", StringComparison.OrdinalIgnoreCase); }

            public override bool IsContentTypeSupported(string contentType) { return IsMultipart(contentType) || _text.IsContentTypeSupported(contentType); }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                var data = new byte[buffer.Count];
                Array.Copy(buffer.Array, buffer.Offset, data, 0, buffer.Count);
                bufferManager?.ReturnBuffer(buffer.Array);
                return Read(data, int.MaxValue, contentType);
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                var ms = new MemoryStream();
                stream.CopyTo(ms);
                return Read(ms.ToArray(), maxSizeOfHeaders, contentType);
            }

            Message Read(byte[] data, int maxSizeOfHeaders, string contentType)
            {
                _mtomRead = IsMultipart(contentType);
                if (!_mtomRead) return _text.ReadMessage(new MemoryStream(data), maxSizeOfHeaders, contentType);
                var message = _text.ReadMessage(new MemoryStream(Unpack(data, contentType)), maxSizeOfHeaders, _text.ContentType);
                if (message.Headers.MessageId != null) _mtomRequests[message.Headers.MessageId.ToString()] = true;
                return message;
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                bool mtom;
                // Faults may go out without RelatesTo: then the request this thread read last decides.
                _mtomReply = message.Headers.RelatesTo != null ? _mtomRequests.TryRemove(message.Headers.RelatesTo.ToString(), out mtom) : _mtomRead;
                if (!_mtomReply)
                {
                    _text.WriteMessage(message, stream);
                    return;
                }
                var head = Encoding.ASCII.GetBytes("--" + Boundary + "\r\nContent-ID: <" + RootId + ">\r\nContent-Transfer-Encoding: 8bit\r\n" +
                    "Content-Type: application/xop+xml;charset=utf-8;type=\"" + _text.MediaType + "\"\r\n\r\n");
                stream.Write(head, 0, head.Length);
                _text.WriteMessage(message, stream);
                var tail = Encoding.ASCII.GetBytes("\r\n--" + Boundary + "--\r\n");
                stream.Write(tail, 0, tail.Length);
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                var ms = new MemoryStream();
                ms.Write(new byte[messageOffset], 0, messageOffset);
                WriteMessage(message, ms);
                var data = ms.ToArray();
                var buffer = bufferManager.TakeBuffer(data.Length);
                Array.Copy(data, buffer, data.Length);
                return new ArraySegment<byte>(buffer, messageOffset, data.Length - messageOffset);
            }

            static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

            /// <summary>
            /// The XOP package as one envelope: its root part with every &lt;xop:Include href="cid:..."/&gt;
            /// replaced by the base64 of the part with that Content-ID.
            /// </summary>
            static byte[] Unpack(byte[] data, string contentType)
            {
                var text = Latin1.GetString(data);
                var boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value;
                if (boundary.Length == 0)
                {
                    // The boundary came with MIME headers at the start of the body.
                    var headersEnd = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    boundary = Regex.Match(text.Substring(0, Math.Max(headersEnd, 0)), "boundary=\"?([^\";\r\n]+)").Groups[1].Value;
                }
                if (boundary.Length == 0) throw new FormatException("MTOM boundary not found");
                string root = null;
                var parts = new System.Collections.Generic.Dictionary<string, string>();
                // The first piece is what precedes the first boundary; the last one starts with the closing "--".
                foreach (var chunk in text.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1))
                {
                    var split = chunk.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (split < 0 || chunk.StartsWith("--")) continue;
                    var headers = chunk.Substring(0, split);
                    var body = chunk.Substring(split + 4);
                    if (body.EndsWith("\r\n")) body = body.Substring(0, body.Length - 2);
                    var id = Regex.Match(headers, @"Content-ID:\s*<?([^>\r\n]+)>?", RegexOptions.IgnoreCase).Groups[1].Value;
                    if (root == null) root = body;
                    else parts[id] = body;
                }
                if (root == null) throw new FormatException("MTOM root part not found");
                var xml = Encoding.UTF8.GetString(Latin1.GetBytes(root));
                xml = Regex.Replace(xml, @"<(\w+:)?Include\b[^>]*href=""cid:([^""]+)""[^>]*?(/>|>\s*</(\w+:)?Include>)", m =>
                {
                    string part;
                    var cid = Uri.UnescapeDataString(m.Groups[2].Value);
                    if (!parts.TryGetValue(cid, out part)) throw new FormatException("MTOM part not found: " + cid);
                    return Convert.ToBase64String(Latin1.GetBytes(part));
                });
                return Encoding.UTF8.GetBytes(xml);
            }
        }
    }
}
