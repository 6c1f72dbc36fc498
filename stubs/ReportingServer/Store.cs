// Stand-in for the reporting server's data store: one in-memory XML tree loaded from seed.xml,
// with a running timestamp. Elements and attributes carry the names the client's update readers
// use; "password", "content", "base64" and "owner" are kept for the server only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace DRAMEVAN.ReportingServer.Stub
{
    /// <summary>File content: the plain bytes and the gzip form the transfers carry.</summary>
    internal class Blob
    {
        public byte[] Raw;
        public byte[] Transfer;
        public byte[] Signature = new byte[0];

        public static Blob FromRaw(byte[] raw) { return new Blob { Raw = raw, Transfer = Gzip.Pack(raw) }; }

        public static Blob FromTransfer(byte[] transfer, byte[] signature)
        {
            byte[] raw;
            try { raw = Gzip.Unpack(transfer); } catch (InvalidDataException) { raw = transfer; }
            return new Blob { Raw = raw, Transfer = transfer, Signature = signature ?? new byte[0] };
        }
    }

    internal static class Gzip
    {
        public static byte[] Pack(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress, true)) gz.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }

        public static byte[] Unpack(byte[] data)
        {
            using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                gz.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static byte[] PackXml(XElement root) { return Pack(Encoding.UTF8.GetBytes(root.ToString(SaveOptions.DisableFormatting))); }

        public static byte[] Md5(byte[] data) { using (var md5 = MD5.Create()) return md5.ComputeHash(data); }

        public static string Hex(byte[] data) { return string.Concat(data.Select(b => b.ToString("X2"))); }
    }

    internal class Store
    {
        public const string DateFormat = "dd.MM.yyyy H:mm:ss";
        public static readonly HashSet<string> PrivateNames = new HashSet<string> { "password", "content", "base64", "owner" };

        public readonly object Lock = new object();
        public readonly XElement Root;
        public readonly Dictionary<string, Blob> Blobs = new Dictionary<string, Blob>();
        long _timestamp;

        public Store(string seedPath)
        {
            Root = XDocument.Load(seedPath).Root;
            foreach (var e in Root.Descendants().ToList())
            {
                var content = (string)e.Attribute("content");
                var base64 = (string)e.Attribute("base64");
                if (content != null || base64 != null)
                {
                    var blob = Blob.FromRaw(base64 != null ? Convert.FromBase64String(base64) : Encoding.UTF8.GetBytes(content));
                    Blobs[(string)e.Attribute("id") ?? e.Name.LocalName] = blob;
                    SetLength(e, blob.Raw.Length);
                }
                // Every element below the sections gets its own timestamp, in document order.
                if (e.Parent != Root) e.SetAttributeValue("timestamp", Next());
            }
        }

        /// <summary>Sets the length attribute under the name the client reads for this element.</summary>
        public static void SetLength(XElement e, long length)
        {
            switch (e.Parent?.Name.LocalName + "/" + e.Name.LocalName)
            {
                case "message/messageFile": e.SetAttributeValue("file_length", length); break;
                case "decision/file": case "normDoc/file": e.SetAttributeValue("length", length); break;
                default:
                    if (e.Name.LocalName == "file") e.SetAttributeValue("fileLength", length);
                    break;
            }
        }

        /// <summary>Last timestamp given out.</summary>
        public long Now { get { lock (Lock) return _timestamp; } }

        /// <summary>Next timestamp: local ticks, always above the last one (the client reads them as dates).</summary>
        public long Next()
        {
            lock (Lock)
            {
                _timestamp = Math.Max(_timestamp + 1, DateTime.Now.Ticks);
                return _timestamp;
            }
        }

        public XElement Section(string name)
        {
            var s = Root.Element(name);
            if (s == null) Root.Add(s = new XElement(name));
            return s;
        }

        public IEnumerable<XElement> Participants { get { return Section("participants").Elements("participant"); } }

        public IEnumerable<XElement> Users { get { return Participants.Elements("user"); } }

        public XElement FindById(string section, string id)
        {
            return Section(section).Descendants().FirstOrDefault(e => string.Equals((string)e.Attribute("id"), id, StringComparison.OrdinalIgnoreCase));
        }

        public XElement User(string id) { return Users.FirstOrDefault(u => string.Equals((string)u.Attribute("id"), id, StringComparison.OrdinalIgnoreCase)); }

        public XElement Participant(string id) { return Participants.FirstOrDefault(p => string.Equals((string)p.Attribute("id"), id, StringComparison.OrdinalIgnoreCase)); }

        /// <summary>Participants whose parent is the given one.</summary>
        public List<string> Children(string participantId)
        {
            return Participants.Where(p => string.Equals((string)p.Attribute("parentGuid"), participantId, StringComparison.OrdinalIgnoreCase))
                               .Select(p => (string)p.Attribute("id")).ToList();
        }

        public static long Ts(XElement e) { return (long?)e.Attribute("timestamp") ?? 0; }

        /// <summary>Latest timestamp in the element's subtree.</summary>
        public static long MaxTs(XElement e) { return Math.Max(Ts(e), e.Descendants().Select(Ts).DefaultIfEmpty(0).Max()); }

        /// <summary>
        /// Copy of the element for a client that has everything up to <paramref name="since"/>: children whose subtree
        /// has not changed since are left out, private attributes are dropped, and state rows (which the client appends
        /// without a lookup) are sent only when newer.
        /// </summary>
        public static XElement Changed(XElement e, long since)
        {
            var copy = new XElement(e.Name, e.Attributes().Where(a => !PrivateNames.Contains(a.Name.LocalName)));
            foreach (var c in e.Elements())
            {
                if (c.Name.LocalName == "state" ? Ts(c) > since : MaxTs(c) > since)
                    copy.Add(Changed(c, since));
            }
            return copy;
        }

        public static string Date(DateTime d) { return d.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture); }
    }
}
