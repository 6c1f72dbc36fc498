/*
 * Extension methods that read an XElement attribute as a string, int, long, bool, DateTime or
 * Guid. Each returns the caller's default when the attribute is absent, fails to convert, or any
 * exception occurs, including on a null node. DebuggerStepThrough makes the debugger step over
 * these methods.
 */
using System.Xml.Linq;
using System.Diagnostics;
using System.Globalization;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	public static class XmlUtils
	{
		[DebuggerStepThrough]
		public static string SafeGetAttribute(this XElement node, string name, string defaultValue)
		{
			try
			{
				return (string)node.Attribute(name) ?? defaultValue;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}
	
		[DebuggerStepThrough]
		public static int SafeGetAttribute(this XElement node, string name, int defaultValue)
		{
			try
			{
				// The explicit XAttribute conversions parse XML schema formats with the invariant
				// culture, so "abc" or "1,5" throws inside the try and the default is returned.
				XAttribute attr = node.Attribute(name);
				return attr == null
					? defaultValue
					: (int)attr;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}
		
		[DebuggerStepThrough]
		public static long SafeGetAttribute(this XElement node, string name, long defaultValue)
		{
			try
			{
				XAttribute attr = node.Attribute(name);
				return attr == null
					? defaultValue
					: (long)attr;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}
		
		[DebuggerStepThrough]
		public static bool SafeGetAttribute(this XElement node, string name, bool defaultValue)
		{
			try
			{
				// The XML boolean conversion accepts "true", "false", "1" and "0"; anything else
				// falls back to the default.
				XAttribute attr = node.Attribute(name);
				return attr == null
					? defaultValue
					: (bool)attr;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}
		
		[DebuggerStepThrough]
		public static System.DateTime SafeGetAttribute(this XElement node, string name, string format, System.DateTime defaultValue)
		{
			try
			{
				string val = (string)node.Attribute(name);
				// Empty or whitespace-only values skip parsing; otherwise the text must match
				// format exactly in the invariant culture.
				if(!Utils.IsEmpty(val))
				{
					try
					{
						CultureInfo ci = CultureInfo.InvariantCulture;
						return System.DateTime.ParseExact(val, format, ci);
					}
					catch
					{
						return defaultValue;
					}
				}
				return defaultValue;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}
		
		[DebuggerStepThrough]
		public static System.DateTime SafeGetAttribute(this XElement node, string name, System.DateTime defaultValue)
		{
			try
			{
				string val = (string)node.Attribute(name);
				// Only a missing attribute skips parsing: an empty value is still tried in both
				// cultures before falling back to the default.
				if(val != null)
				{
					//try parse using current culture
					try
					{
						// Current-culture parsing comes first, so "01.02.2020" is read by local
						// day and month order before the invariant retry.
						return System.Convert.ToDateTime(val);
					}
					catch
					{
						//try parse using invariant culture
						try
						{
							return System.Convert.ToDateTime(val, CultureInfo.InvariantCulture);
						}
						catch
						{
							return defaultValue;
						}
					}
				}
				return defaultValue;
			}
			catch(System.Exception)
			{
				return defaultValue;
			}
		}

		[DebuggerStepThrough]
		public static System.Guid SafeGetAttribute(this XElement node, string name, System.Guid defaultValue)
		{
			try
			{
				string val = (string)node.Attribute(name);
				if (val != null)
				{
					try
					{
						// Accepts the string forms the Guid constructor parses; anything else
						// returns the default.
						return new System.Guid(val);
					}
					catch
					{
						return defaultValue;
					}
				}
				return defaultValue;
			}
			catch (System.Exception)
			{
				return defaultValue;
			}
		}
	}
}
