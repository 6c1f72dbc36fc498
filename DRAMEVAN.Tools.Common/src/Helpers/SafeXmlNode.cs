/*
 * Reads typed values from an XmlNode by XPath, so callers need not check for missing nodes. Every
 * typed getter first gets text through ToString and converts it only when Utils.IsEmpty reports it
 * as not empty. Otherwise it returns the supplied default, or a type default such as 0, false or
 * DateTime.MinValue. Conversion is handed to SafeConvert together with the default, except for
 * enums and Base64, which catch their own parse errors. A null wrapped node makes every getter
 * return its default and the select methods return null.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public class SafeXmlNode
    {
        /// <summary>
        /// May be null; each member checks it before selecting.
        /// </summary>
        public readonly XmlNode Node;

        public SafeXmlNode(XmlNode node)
        {
            Node = node;
        }

        [DebuggerStepThrough]
        public string ToString(string xpath)
        {
            return ToString(xpath, "");
        }

        [DebuggerStepThrough]
        public string ToString(string xpath, string defValue)
        {
            if (Node != null)
            {
                // SelectSingleNode may yield an attribute, a text node or an element, and each is
                // read differently below.
                object node = Node.SelectSingleNode(xpath);
                var attr = node as XmlAttribute;
                if (attr != null)
                    return attr.Value;

                if (node != null)
                {
                    var xmlNode = (XmlNode)node;

                    if (xmlNode is XmlText)
                        return xmlNode.Value;

                    // An element has a null Value, so its text is taken from a leading text child:
                    // for <qty>5</qty> and xpath "qty" the result is "5". An element whose first
                    // child is not a text node falls through and returns null, not defValue.
                    if (xmlNode.Value == null && xmlNode.FirstChild is XmlText)
                        return xmlNode.FirstChild.Value;

                    return xmlNode.Value;
                }
            }

            // Reached only when Node is null or the XPath matched nothing.
            return defValue;
        }

        [DebuggerStepThrough]
        public decimal ToDecimal(string xpath)
        {
            return ToDecimal(xpath, decimal.Zero);
        }

        [DebuggerStepThrough]
        public decimal ToDecimal(string xpath, decimal defValue)
        {
            // ToString is called with an empty default, so a missing node and an empty value both
            // fall back to defValue.
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToDecimal(value, defValue);
            
            return defValue;
        }

        [DebuggerStepThrough]
        public float ToSingle(string xpath)
        {
            return ToSingle(xpath, 0);
        }

        [DebuggerStepThrough]
        public float ToSingle(string xpath, float defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToSingle(value, defValue);

            return defValue;
        }

        [DebuggerStepThrough]
        public int ToInt32(string xpath)
        {
            return ToInt32(xpath, 0);
        }

        [DebuggerStepThrough]
        public int ToInt32(string xpath, int defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToInt32(value, defValue);
            
            return defValue;
        }

        [DebuggerStepThrough]
        public long ToInt64(string xpath)
        {
            return ToInt64(xpath, 0);
        }

        [DebuggerStepThrough]
        public long ToInt64(string xpath, long defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToInt64(value, defValue);

            return defValue;
        }

        [DebuggerStepThrough]
        public bool ToBoolean(string xpath)
        {
            return ToBoolean(xpath, false);
        }

        [DebuggerStepThrough]
        public bool ToBoolean(string xpath, bool defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToBoolean(value, defValue);

            return defValue;
        }

        [DebuggerStepThrough]
        public DateTime ToDateTime(string xpath)
        {
            return ToDateTime(xpath, DateTime.MinValue);
        }

        [DebuggerStepThrough]
        public DateTime ToDateTime(string xpath, DateTime defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToDateTime(value, defValue);
            
            return defValue;
        }

        [DebuggerStepThrough]
        public DateTime ToDateTimeFormat(string xpath, string format)
        {
            return ToDateTimeFormat(xpath, format, DateTime.MinValue);
        }

        [DebuggerStepThrough]
        public DateTime ToDateTimeFormat(string xpath, string format, DateTime defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
                return SafeConvert.ToDateTimeFormat(value, format, defValue);
            
            return defValue;
        }
        
        [DebuggerStepThrough]
        public T ToEnum<T>(string xpath, T defValue)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
            {
                // Parsing ignores case, so "RED" matches a member named Red; any parse failure
                // returns defValue.
                try { return (T)Enum.Parse(typeof(T), value, true); }
                catch { return defValue;}
            }
            
            return defValue;
        }

        [DebuggerStepThrough]
        public byte[] ToBase64(string xpath)
        {
            string value = ToString(xpath);
            if (!Utils.IsEmpty(value))
            {
                // Invalid Base64 returns null, the same as a missing or empty value.
                try { return Convert.FromBase64String(value); }
                catch { return null; }
            }

            return null;
        }

        [DebuggerStepThrough]
        public SafeXmlNode SelectSingleNode(string xpath)
        {
            // Returns null, not a wrapper around a null node, when nothing matches, so chained
            // calls need a null check.
            if (Node != null)
            {
                XmlNode res = Node.SelectSingleNode(xpath);
                if (res != null)
                    return new SafeXmlNode(res);
            }

            return null;
        }

        [DebuggerStepThrough]
        public XmlNodeList SelectNodes(string xpath)
        {
            return Node == null ? null : Node.SelectNodes(xpath);
        }

    }
}
