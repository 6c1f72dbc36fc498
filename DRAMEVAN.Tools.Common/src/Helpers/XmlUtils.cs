/*
 * Helpers for building XmlDocument nodes and for reading XElement attributes with a fallback. Each
 * SafeGetAttribute overload is an extension on XElement that returns its default when the
 * attribute is missing or its text does not convert. Its outer catch also turns any other
 * exception, such as one from a null node, into the default. The type of the default picks the
 * overload and with it the conversion.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public static class XmlUtils
    {
        public static void SetAttribute(XmlNode node, string name, string value)
        {
            // An empty value, as Utils.IsEmpty judges it, adds no attribute at all.
            if (!Utils.IsEmpty(value))
            {
                XmlAttribute attr = node.OwnerDocument.CreateAttribute(name);
                attr.Value = value;
                node.Attributes.Append(attr);
            }
        }

		public static XmlNode CreateRootNode(XmlDocument doc, string name)
		{
			// Creates an element with no namespace but does not insert it; the caller must append
			// it to the document or to another node.
			return doc.CreateNode(XmlNodeType.Element, name, String.Empty);
		}

        [DebuggerStepThrough]
        public static string SafeGetAttribute(this XElement node, string name, string defaultValue)
        {
            try
            {
                // The explicit string conversion of a missing XAttribute gives null, which ??
                // turns into defaultValue.
                return (string)node.Attribute(name) ?? defaultValue;
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static int SafeGetAttribute(this XElement node, string name, int defaultValue)
        {
            try
            {
                var attr = node.Attribute(name);
                if (attr == null)
                    return defaultValue;
                // The explicit int conversion parses the text with XmlConvert, so "42" gives 42,
                // while "4.2" or an out-of-range value throws and falls through to defaultValue.
                return (int)attr;
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static long SafeGetAttribute(this XElement node, string name, long defaultValue)
        {
            try
            {
                var attr = node.Attribute(name);
                if (attr == null)
                    return defaultValue;
                return (long)attr;
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static bool SafeGetAttribute(this XElement node, string name, bool defaultValue)
        {
            try
            {
                var attr = node.Attribute(name);
                if (attr == null)
                    return defaultValue;
                // The explicit bool conversion accepts the XML Schema forms true, false, 1 and 0;
                // any other text yields defaultValue.
                return (bool)attr;
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static DateTime SafeGetAttribute(this XElement node, string name, string format, DateTime defaultValue)
        {
            try
            {
                var value = (string)node.Attribute(name);
                // Empty text is rejected before parsing. Otherwise the text must match format
                // exactly under the invariant culture, so with format "HHmm" the text "0930"
                // parses while "9:30" returns defaultValue.
                if (!Utils.IsEmpty(value))
                {
                    try
                    {
                        CultureInfo customCI = CultureInfo.InvariantCulture;
                        return DateTime.ParseExact(value, format, customCI);
                    }
                    catch { return defaultValue; }
                }

            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static DateTime SafeGetAttribute(this XElement node, string name, DateTime defaultValue)
        {
            try
            {
                var value = (string)node.Attribute(name);
                // Only a missing attribute skips parsing, so an empty value goes through both
                // attempts and then returns defaultValue.
                if (value != null)
                {
                    try
                    {
                        // The current culture is tried first and the invariant culture only after
                        // it fails, so text both cultures accept is read the current culture's
                        // way.
                        return Convert.ToDateTime(value);
                    }
                    catch
                    {
                        try
                        {
                            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            return defaultValue;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        [DebuggerStepThrough]
        public static Guid SafeGetAttribute(this XElement node, string name, Guid defaultValue)
        {
            try
            {
                var value = (string)node.Attribute(name);
                if (value != null)
                {
                    try
                    {
                        // The Guid constructor accepts its standard text forms; anything else
                        // gives defaultValue.
                        return new Guid(value);
                    }
                    catch
                    {
                        return defaultValue;
                    }
                }
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }
    }
}
