/*
 * Wraps an XmlNode, which may be null, and reads typed values from XPath results or writes child
 * nodes and attributes. Each typed reader gets its text from ToString(xpath). The numeric,
 * boolean, date, time and Guid readers try the strict XmlConvert parse first and fall back to a
 * looser parse if it fails. The plain readers return a caller default, while the SqlParam variants
 * return the parsed value boxed, or DBNull.Value, for use as a database parameter. Each
 * AddAttribute overload turns its value into text and passes it to the string overload, which
 * writes nothing for null, empty or default-equal values.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public class SafeXmlNode
    {
        /// <summary>
        /// May be null, in which case the readers return defaults and the select methods return
        /// null. The append methods need it to be non-null.
        /// </summary>
        public readonly XmlNode Node;


        public SafeXmlNode(XmlNode node)
        {
            Node = node;
        }


        /// <summary>
        /// Lets a SafeXmlNode be passed wherever an XmlNode is expected. The wrapper itself must
        /// not be null, since its Node field is read.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator XmlNode(SafeXmlNode node)
        {
            return node.Node;
        }


        #region - ToXXX -

        /// <summary>
        /// Resolves xpath against Node and returns an attribute's value, a text node's value, or,
        /// for an element whose own Value is null, the value of its first child if that child is a
        /// text node. Example: on &lt;r&gt;&lt;a&gt;5&lt;/a&gt;&lt;/r&gt;, xpath "a" returns "5".
        /// An element whose first child is not a text node returns null instead of defValue. No
        /// match, or a null Node, returns defValue.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString(string xpath, string defValue = "")
        {
            if (Node != null)
            {
                object dataObj = Node.SelectSingleNode(xpath);
                if (dataObj is XmlAttribute)
                {
                    return ((XmlAttribute)dataObj).Value;
                }
                if (dataObj is XmlNode)
                {
                    XmlNode xmlNode = (XmlNode)dataObj;
                    if (xmlNode is XmlText)
                    {
                        return xmlNode.Value;
                    }
                    if ((xmlNode.Value == null) && (xmlNode.FirstChild is XmlText))
                    {
                        return xmlNode.FirstChild.Value;
                    }
                    return xmlNode.Value;
                }
            }
            return defValue;
        }


        [DebuggerStepThrough]
        public decimal ToDecimal(string xpath, decimal defValue = 0)
        {
            // XmlConvert accepts only the invariant XML form, such as "12.5". Text it rejects,
            // such as "12,5", is passed to SafeConvert together with the default.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDecimal(val);
                }
                catch
                {
                    return SafeConvert.ToDecimal(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToDecimalSqlParam(string xpath)
        {
            // If XmlConvert fails, the code tries a current-culture parse and then an invariant
            // NumberStyles.Number parse, which also accepts thousands separators as in "1,234.5".
            // If all three fail, the result is DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDecimal(val);
                }
                catch
                {
                    decimal result = 0M;
                    if (decimal.TryParse(val, out result)) return result;
                    if (decimal.TryParse(val, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }

        [DebuggerStepThrough]
        public float ToSingle(string xpath, float defValue = 0)
        {
            // Same order as ToDecimal. XmlConvert.ToSingle also accepts INF, -INF and NaN.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToSingle(val);
                }
                catch
                {
                    return SafeConvert.ToSingle(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToSingleSqlParam(string xpath)
        {
            // The invariant fallback allows whitespace, a sign, a decimal point, thousands
            // separators and an exponent, so text such as "1,234.5" parses. The result is a boxed
            // float, or DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToSingle(val);
                }
                catch
                {
                    float result = 0;
                    if (float.TryParse(val, out result)) return result;
                    if (float.TryParse(val, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public double ToDouble(string xpath, double defValue = 0)
        {
            // Same order as ToSingle, but with double precision.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDouble(val);
                }
                catch
                {
                    return SafeConvert.ToDouble(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToDoubleSqlParam(string xpath)
        {
            // Uses the same fallback chain and style flags as ToSingleSqlParam, producing a boxed
            // double or DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDouble(val);
                }
                catch
                {
                    double result = 0;
                    if (double.TryParse(val, out result)) return result;
                    if (double.TryParse(val, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public int ToInt32(string xpath, int defValue = 0)
        {
            // XmlConvert.ToInt32 rejects a decimal point and thousands separators, so "7.0" and
            // "1,000" go on to SafeConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt32(val);
                }
                catch
                {
                    return SafeConvert.ToInt32(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToInt32SqlParam(string xpath)
        {
            // NumberStyles.Integer allows only whitespace and a sign, so "1,000" fails all three
            // parses and returns DBNull.Value. An overflowing value such as "3000000000" also
            // returns DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt32(val);
                }
                catch
                {
                    int result = 0;
                    if (int.TryParse(val, out result)) return result;
                    if (int.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public long ToInt64(string xpath, long defValue = 0)
        {
            // Same order as ToInt32, but with the 64-bit range.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt64(val);
                }
                catch
                {
                    return SafeConvert.ToInt64(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToInt64SqlParam(string xpath)
        {
            // Same as ToInt32SqlParam, but with the 64-bit range. The result is a boxed long, or
            // DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt64(val);
                }
                catch
                {
                    long result = 0;
                    if (long.TryParse(val, out result)) return result;
                    if (long.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
    	public byte ToByte(string xpath, byte defValue = 0)
        {
            // Only 0 to 255 fits, so "256" or "-1" fail XmlConvert and reach SafeConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToByte(val);
                }
                catch
                {
                    return SafeConvert.ToByte(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToByteSqlParam(string xpath)
        {
            // Text outside 0 to 255, such as "256", fails every parse and returns DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToByte(val);
                }
                catch
                {
                    byte result = 0;
                    if (byte.TryParse(val, out result)) return result;
                    if (byte.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public short ToInt16(string xpath, short defValue = 0)
        {
            // The range is -32768 to 32767. Text outside it fails XmlConvert and is passed to
            // SafeConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt16(val);
                }
                catch
                {
                    return SafeConvert.ToInt16(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToInt16SqlParam(string xpath)
        {
            // Text outside the short range, such as "40000", returns DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToInt16(val);
                }
                catch
                {
                    short result = 0;
                    if (short.TryParse(val, out result)) return result;
                    if (short.TryParse(val, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public bool ToBoolean(string xpath, bool defValue = false)
        {
            // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0" after trimming, so
            // "True" or "yes" go on to SafeConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToBoolean(val);
                }
                catch
                {
                    return SafeConvert.ToBoolean(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToBooleanSqlParam(string xpath)
        {
            // bool.TryParse accepts "True" or "FALSE" in any case, but not "1" or "yes". So "yes"
            // gives DBNull.Value, while "1" is already handled by XmlConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToBoolean(val);
                }
                catch
                {
                    bool result = false;
                    if (bool.TryParse(val, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public DateTime ToDateTime(string xpath)
        {
            // With no default given, a missing or unparsable date gives DateTime.MinValue.
            return ToDateTime(xpath, DateTime.MinValue);
        }

        [DebuggerStepThrough]
        public DateTime ToDateTime(string xpath, DateTime defValue)
        {
            // Date-time text in XML schema form is handled by XmlConvert. Any other format goes to
            // SafeConvert with the default.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDateTime(val, XmlDateTimeSerializationMode.Unspecified);
                }
                catch
                {
                    return SafeConvert.ToDateTime(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToDateTimeSqlParam(string xpath)
        {
            // The fallbacks try the current culture and then the invariant culture. A date in the
            // invariant format therefore still parses when the current culture orders its fields
            // differently.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDateTime(val, XmlDateTimeSerializationMode.Unspecified);
                }
                catch
                {
                    DateTime result = DateTime.MinValue;
                    if (DateTime.TryParse(val, out result)) return result;
                    if (DateTime.TryParse(val, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public TimeSpan ToTimeSpan(string xpath)
        {
            // With no default given, a missing value gives TimeSpan.MinValue, which is distinct
            // from a zero duration.
            return ToTimeSpan(xpath, TimeSpan.MinValue);
        }

        [DebuggerStepThrough]
        public TimeSpan ToTimeSpan(string xpath, TimeSpan defValue)
        {
            // XmlConvert.ToTimeSpan reads ISO 8601 durations such as "PT1H30M". The form
            // "01:30:00" is not a valid duration there and goes on to SafeConvert.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToTimeSpan(val);
                }
                catch
                {
                    return SafeConvert.ToTimeSpan(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToTimeSpanSqlParam(string xpath)
        {
            // TimeSpan.TryParse accepts "01:30:00", so ninety minutes parses whether it is written
            // as "PT1H30M" or as "01:30:00".
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToTimeSpan(val);
                }
                catch
                {
                    TimeSpan result = TimeSpan.MinValue;
                    if (TimeSpan.TryParse(val, out result)) return result;
                    if (TimeSpan.TryParse(val, System.Globalization.DateTimeFormatInfo.InvariantInfo, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public Type ToEnum<Type>(string xpath, Type defValue)
        {
            // Parsing ignores case and accepts member names, comma-separated names for combined
            // flags, or numeric text. Numeric text that names no member is still returned as that
            // value. Any failure, including a type argument that is not an enum, returns defValue.
            // Inside this method the type parameter named Type hides System.Type.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return (Type)Enum.Parse(typeof(Type), val, true);
                }
                catch
                {
                }
            }
            return defValue;
        }


        [DebuggerStepThrough]
        public byte[] ToByteArray(string xpath, byte[] defValue)
        {
            // The text must be valid Base64; invalid text returns defValue.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return Convert.FromBase64String(val);
                }
                catch
                {
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToByteArraySqlParam(string xpath)
        {
            // Returns the decoded bytes, or DBNull.Value when the text is empty or is not valid
            // Base64.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return Convert.FromBase64String(val);
                }
                catch
                {
                }
            }
            return DBNull.Value;
        }

        [DebuggerStepThrough]
        public Guid ToGuid(string xpath, Guid defValue = new Guid())
        {
            // XmlConvert.ToGuid parses the standard Guid text. Any other text goes to SafeConvert
            // with defValue.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToGuid(val);
                }
                catch
                {
                    return SafeConvert.ToGuid(val, defValue);
                }
            }
            return defValue;
        }

        [DebuggerStepThrough]
        public object ToGuidSqlParam(string xpath, Guid defValue = new Guid())
        {
            // Returns the parsed Guid boxed, or DBNull.Value when the text is empty or neither
            // parse succeeds.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToGuid(val);
                }
                catch
                {
                    Guid result = Guid.Empty;
                    if (Guid.TryParse(val, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        [DebuggerStepThrough]
        public byte[] ToBase64(string xpath)
        {
            // Works like ToByteArray, but returns null instead of a caller default when the text
            // is empty or is not valid Base64.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                byte[] bytes = null;
                try
                {
                    bytes = Convert.FromBase64String(val);
                }
                catch
                { }
                return bytes;
            }
            return null;
        }


        #endregion


        #region - DOM -

        [DebuggerStepThrough]
        public SafeXmlNode SelectSingleNode(string xpath, XmlNamespaceManager nsmgr = null)
        {
            // Wraps a match so that calls can chain. When nothing matches, the result is null
            // rather than a wrapper around null, so a chain needs a null check.
            if (Node != null)
            {
                XmlNode node = Node.SelectSingleNode(xpath, nsmgr);
                if (node != null)
                {
                    return new SafeXmlNode(node);
                }
            }
            return null;
        }


        [DebuggerStepThrough]
        public XmlNodeList SelectNodes(string xpath, XmlNamespaceManager nsmgr = null)
        {
            // Returns null, not an empty list, when Node is null.
            if (Node == null) return null;
            return Node.SelectNodes(xpath, nsmgr);
        }


        [DebuggerStepThrough]
        public SafeXmlNode AppendChildNode(string name)
        {
            // Node must not be null. The element is created through the owning document; when Node
            // is the XmlDocument itself, its OwnerDocument is null and the cast supplies the
            // document, so a root element can be added. The element has no namespace.
            return new SafeXmlNode(Node.AppendChild((Node.OwnerDocument ?? (XmlDocument)Node).CreateNode(XmlNodeType.Element, name, "")));
        }

        [DebuggerStepThrough]
        public SafeXmlNode AppendTextNode(string text)
        {
            // Follows the same pattern as AppendChildNode and returns the new text node wrapped.
            return new SafeXmlNode(Node.AppendChild((Node.OwnerDocument ?? (XmlDocument)Node).CreateTextNode(text)));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, string value, string defaultValue = null)
        {
            // Writes nothing when Node is null, when value is null or empty, or when value equals
            // defaultValue; for example, AddAttribute("x", "a", "a") adds nothing. Node must
            // belong to a document, because Node.OwnerDocument is used directly. Appending a name
            // that already exists replaces the earlier attribute.
            if ((Node != null) && (value != defaultValue) && !String.IsNullOrEmpty(value))
            {
                XmlAttribute xmlAttribute = Node.OwnerDocument.CreateAttribute(name);
                xmlAttribute.Value = value;
                Node.Attributes.Append(xmlAttribute);
            }
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, DateTime value)
        {
            // Dates that Utils.IsEmpty reports as empty are left out. Other dates are written in
            // Unspecified mode.
            if (Utils.IsEmpty(value)) return;
            AddAttribute(name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, TimeSpan value)
        {
            // Durations that Utils.IsEmpty reports as empty are left out. Other durations are
            // written in ISO 8601 duration form, such as "PT1H30M".
            if (Utils.IsEmpty(value)) return;
            AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, int value, int defaultValue = int.MinValue)
        {
            // int.MinValue acts as "no value" by default: passing int.MinValue writes nothing,
            // while 0 is written as "0".
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, long value, long defaultValue = long.MinValue)
        {
            // Same rule as the int overload, with long.MinValue as the default that is left out.
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, short value, short defaultValue = short.MinValue)
        {
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, decimal value, decimal defaultValue = decimal.MinValue)
        {
            // Same rule, with decimal.MinValue as the default that is left out.
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, double value, double defaultValue = double.MinValue)
        {
            // The comparison is exact. NaN never equals any default, so it is always written, as
            // "NaN".
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, float value, float defaultValue = float.MinValue)
        {
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, bool value, bool defaultValue)
        {
            // Writes "true" or "false" only when value differs from defaultValue.
            if (value != defaultValue)
                AddAttribute(name, XmlConvert.ToString(value));
        }

        [DebuggerStepThrough]
        public void AddAttribute(string name, bool value)
        {
            // Always writes the attribute, because "true" and "false" are never empty.
            AddAttribute(name, XmlConvert.ToString(value));
        }


        [DebuggerStepThrough]
        public void AddAttribute(string name, byte[] value)
        {
            // A null or zero-length array maps to the empty string, which the string overload
            // skips.
            AddAttribute(name, ((value != null) && (value.Length > 0)) ? Convert.ToBase64String(value) : string.Empty);
        }


        public void AddAttribute(string name, DateTimeOffset value)
        {
            // There is no empty check, so DateTimeOffset.MinValue is written like any other value.
            AddAttribute(name, XmlConvert.ToString(value));
        }

        public object ToDateTimeOffsetSqlParam(string xpath)
        {
            // Uses the same fallback chain as ToDateTimeSqlParam but keeps the offset. The result
            // is a boxed DateTimeOffset, or DBNull.Value.
            string val = ToString(xpath);
            if (!Utils.IsEmpty(val))
            {
                try
                {
                    return XmlConvert.ToDateTimeOffset(val);
                }
                catch
                {
                    DateTimeOffset result = DateTimeOffset.MinValue;
                    if (DateTimeOffset.TryParse(val, out result)) return result;
                    if (DateTimeOffset.TryParse(val, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out result)) return result;
                }
            }
            return DBNull.Value;
        }


        public void AddAttribute(string name, Guid value)
        {
            // XmlConvert writes the Guid in its hyphenated 32-digit form, which is never empty, so
            // the attribute is always added.
            AddAttribute(name, XmlConvert.ToString(value));
        }

        #endregion
    }
}
