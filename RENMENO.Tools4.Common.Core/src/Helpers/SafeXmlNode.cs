using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Security;

using RENMENO.Tools4.Common.Core;
using RENMENO.Tools4.Common.Core.Misc;

namespace RENMENO.Tools4.Common.Core.Helpers
{
    /// <summary>
    /// Simple wrapper for an XmlNode instance.
    /// Overloads all typical xpath accessors to exclude XmlException
    /// This class is useful when XML data comes from an external source, i.e. user input, files, etc.
    /// </summary>
    public class SafeXmlNode
    {
        /// <summary>
        /// Gets the encapsulated XmlNode instance.
        /// </summary>
        public readonly XmlNode Node;

        /// <summary>
        /// A null node is accepted; every reader then returns its default or DBNull, and
        /// SelectSingleNode and SelectNodes return null.
        /// </summary>
        public SafeXmlNode(XmlNode node)
        {
            Node = node;
        }

        /// <summary>
        /// Allows implicit conversion to XmlNode instance.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static implicit operator XmlNode(SafeXmlNode node)
        {
            // Converting a null wrapper throws NullReferenceException, since the wrapper itself is
            // dereferenced.
            return node.Node;
        }

        /// <summary>
        /// Custom string conversion.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <param name="defValue">The default value.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString(string xpath, string defValue = "")
        {
            if (Node != null)
            {
                // Unlike the other selectors, no namespace manager is passed here, so prefixed
                // xpaths in the readers throw XPathException rather than falling back to the
                // default.
                var value = Node.SelectSingleNode(xpath);

                // Attributes are checked first because their Value is the text; elements have a
                // null Value.
                if (value is XmlAttribute)
                {
                    return ((XmlAttribute)value).Value;
                }
                if (value is XmlNode)
                {
                    var node = ((XmlNode)value);
                    if (node is XmlText)
                        return node.Value;
                    // For an element such as <a>5</a> the text lives in the first child; an
                    // element with mixed or nested content returns null here.
                    if (node.Value == null && node.FirstChild is XmlText)
                        return node.FirstChild.Value;
                    return node.Value;
                }
            }
            // Returned both when the node is null and when the xpath matches nothing.
            return defValue;
        }

        /// <summary>
        /// Safely creates a decimal instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public decimal ToDecimal(string xpath, decimal defValue = 0)
        {
            string temp = ToString(xpath);
            // An empty or missing value never reaches the parser, so it yields the default rather
            // than an exception.
            if (!temp.IsEmpty())
            {
                try
                {
                    // XmlConvert only accepts the invariant XML Schema form, e.g. "1.5"; culture
                    // formats such as "1,5" fall to the catch.
                    return XmlConvert.ToDecimal(temp);
                }
                catch 
                { 
                    // fallback to custom safe convert
                    return temp.ToDecimal(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a decimal instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToDecimalSqlParam(string xpath)
        {
            // The SqlParam variants return a boxed value or DBNull.Value, never null, so the
            // result can go straight into a command parameter.
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToDecimal(temp);
                }
                catch
                {
                    decimal value = default(decimal);
                    // Tries the current culture first, then invariant; under a comma-decimal
                    // culture "1.5" may parse differently in each, and the first success wins.
                    if (decimal.TryParse(temp, out value))
                        return value;
                    else if (decimal.TryParse(temp, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            // Reached on a missing node, an empty string or text that no parser accepts.
            return System.DBNull.Value;
        }

        /// <summary>
        /// Safely creates a float instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public float ToSingle(string xpath, float defValue = 0)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // XmlConvert.ToSingle accepts "INF" and "-INF" which the culture parsers may
                    // reject.
                    return XmlConvert.ToSingle(temp);
                }
                catch
                {
                    // fallback to custom safe convert
                    return temp.ToSingle(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a float instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToSingleSqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToSingle(temp);
                }
                catch
                {
                    float value = default(float);
                    // The invariant retry spells out its flags; it allows exponent and thousands
                    // separators but not currency or parentheses.
                    if (float.TryParse(temp, out value))
                        return value;
                    else if (float.TryParse(temp, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }
        
        /// <summary>
        /// Safely creates a double instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public double ToDouble(string xpath, double defValue = 0)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToDouble(temp);
                }
                catch
                {
                    // fallback to custom safe convert
                    return temp.ToDouble(defValue);
                }
            }
            return defValue;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public object ToDoubleSqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToDouble(temp);
                }
                catch
                {
                    double value = default(double);
                    if (double.TryParse(temp, out value))
                        return value;
                    else if (double.TryParse(temp, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Safely creates a int32 instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public int ToInt32(string xpath, int defValue = 0)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // Values beyond the Int32 range throw OverflowException here and fall to the
                    // fallback, which also cannot fit them.
                    return XmlConvert.ToInt32(temp);
                }
                catch 
                { 
                    // fallback to custom safe convert
                    return temp.ToInt32(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a int32 instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToInt32SqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToInt32(temp);
                }
                catch 
                {
                    int value = default(int);
                    if (int.TryParse(temp, out value))
                        return value;
                    else if (int.TryParse(temp, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Safely creates a int64 instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public long ToInt64(string xpath, long defValue = 0)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToInt64(temp);
                }
                catch 
                { 
                    // fallback to custom safe convert
                    return temp.ToInt64(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a int64 instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToInt64SqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToInt64(temp);
                }
                catch
                {
                    long value = default(long);
                    if (long.TryParse(temp, out value))
                        return value;
                    else if (long.TryParse(temp, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }


        /// <summary>
        /// Safely creates a bool instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool ToBoolean(string xpath, bool defValue = false)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // XmlConvert accepts only "true", "false", "1" and "0"; anything else goes to
                    // the extension fallback.
                    return XmlConvert.ToBoolean(temp);
                }
                catch
                {
                    // fallback to custom safe convert
                    return temp.ToBoolean(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a bool instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToBooleanSqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToBoolean(temp);
                }
                catch
                {
                    bool value = default(bool);
                    // bool.TryParse accepts "True"/"False" in any case but not "1" or "0", which
                    // were already handled above.
                    if (bool.TryParse(temp, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Safely creates a DateTime instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public DateTime ToDateTime(string xpath)
        {
            // DateTime.MinValue marks "no value" by default, matching the skipped attribute in
            // AddAttribute(DateTime).
            return ToDateTime(xpath, DateTime.MinValue);
        }

        /// <summary>
        /// Safely creates a DateTime instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public DateTime ToDateTime(string xpath, DateTime defValue)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // Unspecified keeps the clock time as written and drops any offset conversion,
                    // so "2020-01-01T10:00:00+02:00" keeps its 10:00.
                    return XmlConvert.ToDateTime(temp, XmlDateTimeSerializationMode.Unspecified);
                }
                catch
                {
                    // fallback to custom safe convert
                    return temp.ToDateTime(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a DateTime instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToDateTimeSqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToDateTime(temp, XmlDateTimeSerializationMode.Unspecified);
                }
                catch
                {
                    DateTime value = default(DateTime);
                    if (DateTime.TryParse(temp, out value))
                        return value;
                    else if (DateTime.TryParse(temp, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Safely creates a TimeSpan instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TimeSpan ToTimeSpan(string xpath)
        {
            // TimeSpan.MinValue is the default marker, not TimeSpan.Zero, so a stored zero stays
            // distinguishable.
            return ToTimeSpan(xpath, TimeSpan.MinValue);
        }

        /// <summary>
        /// Safely creates a TimeSpan instance without an XmlException.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public TimeSpan ToTimeSpan(string xpath, TimeSpan defValue)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // Expects the ISO 8601 duration form, e.g. "PT1H30M"; a form like "01:30:00"
                    // only succeeds through the fallback.
                    return XmlConvert.ToTimeSpan(temp);
                }
                catch
                {
                    // fallback to custom safe convert
                    return temp.ToTimeSpan(defValue);
                }
            }
            return defValue;
        }

        /// <summary>
        /// Safely creates a TimeSpan instance without an XmlException.
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToTimeSpanSqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return XmlConvert.ToTimeSpan(temp);
                }
                catch
                {
                    TimeSpan value = default(TimeSpan);
                    if (TimeSpan.TryParse(temp, out value))
                        return value;
                    else if (TimeSpan.TryParse(temp, System.Globalization.DateTimeFormatInfo.InvariantInfo, out value))
                        return value;
                }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Enum variant from string.
        /// Internally tries the Enum.Parse and returns the default value on failure
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public Type ToEnum<Type>(string xpath, Type defValue)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    // Parsing ignores case, and a numeric string such as "7" succeeds even when no
                    // member has that value.
                    return (Type)Enum.Parse(typeof(Type), temp, true);
                }
                catch
                {
                    // fallback to default value
                }
            }
            return defValue;
        }

        /// <summary>
        /// Converts to blob data (original/compressed)
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public byte[] ToByteArray(string xpath, byte[] defValue)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try 
                {
                    // Invalid Base64 is swallowed and the default returned.
                    return Convert.FromBase64String(temp);
                }
                catch { }
            }
            return defValue;
        }

        /// <summary>
        /// Converts to blob data (original/compressed)
        /// For SQL only. Null value translates to DBNull.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public object ToByteArraySqlParam(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                try
                {
                    return Convert.FromBase64String(temp);
                }
                catch { }
            }
            return System.DBNull.Value;
        }

        /// <summary>
        /// Converts to blob data
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public byte[] ToBase64(string xpath)
        {
            string temp = ToString(xpath);
            if (!temp.IsEmpty())
            {
                byte[] blob = null;
                try
                {
                    blob = System.Convert.FromBase64String(temp);
                }
                catch { }
                // Returns null when the text is not valid Base64, the same as for a missing value.
                return blob;
            }
            return null;
        }

        /// <summary>
        /// Selects the single node.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public SafeXmlNode SelectSingleNode(string xpath, XmlNamespaceManager nsmgr = null)
        {
            if (Node != null)
            {
                // Returns null rather than an empty wrapper, so chained calls need a null check.
                var result = Node.SelectSingleNode(xpath, nsmgr);
                if (result != null)
                    return new SafeXmlNode(result);
            }
            return null;
        }

        /// <summary>
        /// Selects the nodes.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public XmlNodeList SelectNodes(string xpath, XmlNamespaceManager nsmgr = null)
        {
            if (Node == null)
                return null;
            return Node.SelectNodes(xpath, nsmgr);
        }

        /// <summary>
        /// Appends the child node.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public SafeXmlNode AppendChildNode(string name)
        {
            // When the wrapped node is the document itself OwnerDocument is null, so the node is
            // cast to XmlDocument; any other ownerless node makes this cast throw.
            var newData = (Node.OwnerDocument ?? (XmlDocument)Node).CreateNode(XmlNodeType.Element, name, string.Empty);
            return new SafeXmlNode(Node.AppendChild(newData));
        }

        /// <summary>
        /// Appends a text node.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        public SafeXmlNode AppendTextNode(string text)
        {
            XmlText newData = (Node.OwnerDocument ?? (XmlDocument)Node).CreateTextNode(text);
            return new SafeXmlNode(Node.AppendChild(newData));
        }
        
        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, string value, string defaultValue = null)
        {
            // Null, empty and default-equal values are skipped, so an absent attribute means
            // "default" on reading back.
            if (Node != null && value != defaultValue && !string.IsNullOrEmpty(value))
            {
                // see http://msdn.microsoft.com/en-us/library/ms256047.aspx
                var xmlAttrib = Node.OwnerDocument.CreateAttribute(name);
                xmlAttrib.Value = value;
                // Append replaces an existing attribute of the same name rather than adding a
                // duplicate.
                Node.Attributes.Append(xmlAttrib);
            }
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, DateTime value)
        {
            // IsEmpty is expected to flag the default marker, so DateTime.MinValue writes nothing.
            if (!value.IsEmpty())
                this.AddAttribute(name, XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, TimeSpan value)
        {
            if (!value.IsEmpty())
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, int value, int defaultValue = int.MinValue)
        {
            // The MinValue default makes every ordinary number, zero included, get written.
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, long value, long defaultValue = long.MinValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, short value, short defaultValue = short.MinValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, decimal value, decimal defaultValue = decimal.MinValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, double value, double defaultValue = double.MinValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, float value, float defaultValue = float.MinValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, bool value, bool defaultValue)
        {
            if (value != defaultValue)
                this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, bool value)
        {
            // Always writes, since "true" and "false" are never empty.
            this.AddAttribute(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Adds the attribute.
        /// </summary>
        /// <param name="name">The attribute's name.</param>
        /// <param name="value">The attribute's value.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public void AddAttribute(string name, byte[] value)
        {
            // Null or empty arrays become an empty string, which the string overload then skips.
            this.AddAttribute(name, value != null && value.Length > 0 ? Convert.ToBase64String(value) : string.Empty);
        }
    }
}
