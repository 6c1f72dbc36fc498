/*
 * Turns loosely typed values, such as DataRow cells, into typed results without letting conversion
 * exceptions reach the caller. Each method first maps null and DBNull.Value to the caller's
 * default, or to null for byte arrays and nullables, and then tries a conversion. Numeric, date
 * and boolean methods call Convert with the current culture and retry with the invariant culture
 * before returning the default. TimeSpan, DateTimeOffset and Guid parse strings and unbox anything
 * else. The methods share no state and can be called in any order.
 */
using System;
using System.Globalization;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	/// <summary>
	/// Класс-обертка для метода Convert.ToType. В качестве результата всегда возвращает заданное значение при невозможности преобразования.
	/// Не выкидывает exception-ы, результатом функции никогда не будет null
	/// </summary>
	public static class SafeConvert
	{
		/// <summary>
		/// Strings go through integer parsing, so "12.7" fails both attempts and yields
		/// defaultValue, while a boxed double 12.7 is rounded to 13. An out-of-range value such as
		/// a long of 3000000000 overflows twice and also yields defaultValue.
		/// </summary>
		public static Int32 ToInt32(object value, Int32 defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToInt32(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					// The retry only changes the outcome for strings written in invariant format
					// that the current culture rejects.
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		public static Int64 ToInt64(object value, Int64 defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToInt64(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		public static Int16 ToInt16(object value, Int16 defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToInt16(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToInt16(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		public static Byte ToByte(object value, Byte defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToByte(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToByte(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		/// <summary>
		/// The string branch comes first because NumberStyles.Float accepts exponents: "1e3" parses
		/// to 1000, which the later Convert call would reject.
		/// </summary>
		public static Decimal ToDecimal(object value, Decimal defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				if (value is string)
				{
					decimal parsed;
					// Under a culture whose decimal separator is a comma, "1,5" becomes 1.5 on the
					// first try. Both TryParse calls reject thousands separators, so a string like
					// "1,000.5" falls through to Convert.ToDecimal, which can still accept it.
					if (Decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
						|| Decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
						return parsed;
				}
				return Convert.ToDecimal(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		/// <summary>
		/// Same order as ToDecimal: culture-aware TryParse with exponent support, then Convert with
		/// the current culture, then Convert with the invariant culture, then defaultValue.
		/// </summary>
		public static Double ToDouble(object value, Double defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				if (value is string)
				{
					double parsed;
					if (Double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
						|| Double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
						return parsed;
				}
				return Convert.ToDouble(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		/// <summary>
		/// Same order as ToDecimal. A value outside the float range makes Convert overflow, and the
		/// method then returns defaultValue.
		/// </summary>
		public static Single ToSingle(object value, Single defaultValue = 0)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				if (value is string)
				{
					float parsed;
					if (Single.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
						|| Single.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
						return parsed;
				}
				return Convert.ToSingle(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToSingle(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		/// <summary>
		/// Callers that need to tell a missing value from a real date must compare the result
		/// against DateTime.MinValue.
		/// </summary>
		public static DateTime ToDateTime(object value)
		{
			return ToDateTime(value, DateTime.MinValue);
		}

		public static DateTime ToDateTime(object value, DateTime defaultValue)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToDateTime(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		public static TimeSpan ToTimeSpan(object value)
		{
			return ToTimeSpan(value, TimeSpan.Zero);
		}

		/// <summary>
		/// Unlike the numeric methods, there is no current-culture attempt: strings are parsed only
		/// with the invariant culture.
		/// </summary>
		public static TimeSpan ToTimeSpan(object value, TimeSpan defaultValue)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			if (value is string)
			{
				try
				{
					return TimeSpan.Parse((string)value, CultureInfo.InvariantCulture);
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			else
			{
				try
				{
					// Unboxing succeeds only for a boxed TimeSpan, so a long tick count or a
					// DateTime throws and ends at defaultValue.
					return (TimeSpan)value;
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			return defaultValue;
		}

		public static DateTimeOffset ToDateTimeOffset(object value)
		{
			return ToDateTimeOffset(value, DateTimeOffset.MinValue);
		}

		public static DateTimeOffset ToDateTimeOffset(object value, DateTimeOffset defaultValue)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			if (value is string)
			{
				try
				{
					return DateTimeOffset.Parse((string)value, CultureInfo.InvariantCulture);
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			else
			{
				try
				{
					// A boxed DateTime cannot be unboxed as DateTimeOffset, so it yields
					// defaultValue rather than being converted.
					return (DateTimeOffset)value;
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			return defaultValue;
		}

		public static Guid ToGuid(object value)
		{
			return ToGuid(value, Guid.Empty);
		}

		public static Guid ToGuid(object value, Guid defaultValue)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			if (value is string)
			{
				try
				{
					return Guid.Parse((string)value);
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			else
			{
				try
				{
					// Only a boxed Guid unboxes here; a byte[] of 16 bytes is not converted and
					// returns defaultValue.
					return (Guid)value;
				}
				catch
				{
					// ReSharper disable EmptyGeneralCatchClause
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
			return defaultValue;
		}

		public static string ToString(object value, string defaultValue = "")
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return value.ToString();
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
			}
			// ReSharper restore EmptyGeneralCatchClause
			return defaultValue;
		}

		/// <summary>
		/// Unlike the other methods, this one has no default parameter and signals a missing or
		/// non-array value with null.
		/// </summary>
		public static byte[] ToByteArray(object value)
		{
			if (value == null || value == DBNull.Value) return null;
			try
			{
				return (byte[])value;
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
			}
			// ReSharper restore EmptyGeneralCatchClause
			return null;
		}


		/// <summary>
		/// Strings must read "True" or "False", case-insensitively, so "1" fails both attempts and
		/// yields defaultValue. A numeric value is true when it is non-zero.
		/// </summary>
		public static bool ToBoolean(object value, bool defaultValue = false)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			try
			{
				return Convert.ToBoolean(value);
			}
			catch
			{
				// ReSharper disable EmptyGeneralCatchClause
				try
				{
					return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				}
				catch
				{
					return defaultValue;
				}
				// ReSharper restore EmptyGeneralCatchClause
			}
		}

		public static Type ToObject<Type>(object value)
		{
			return ToObject(value, default(Type));
		}

		/// <summary>
		/// The type parameter named Type hides System.Type inside this method.
		/// </summary>
		public static Type ToObject<Type>(object value, Type defaultValue)
		{
			if (value == null || value == DBNull.Value)
				return defaultValue;
			// An instance that already matches is returned as is. For example, ToObject<int?>(5)
			// returns 5 here, while ToObject<int?>("5") reaches Convert.ChangeType, which cannot
			// target Nullable, and returns defaultValue.
			if (value is Type)
				return (Type)value;
			try
			{
				return (Type)Convert.ChangeType(value, typeof(Type));
				// ReSharper disable EmptyGeneralCatchClause
			}
			catch
			{
				// ReSharper restore EmptyGeneralCatchClause
				return defaultValue;
			}
		}

		/// <summary>
		/// A missing value and a failed conversion both produce null, so the result cannot tell
		/// them apart.
		/// </summary>
		public static Nullable<T> ToNullable<T>(object value) where T : struct
		{
			if (value == null || value == DBNull.Value)
				return null;
			try
			{
				// Convert.ChangeType uses the current culture and needs the value to be
				// IConvertible; anything else throws and ends in null.
				return new Nullable<T>((T)Convert.ChangeType(value, typeof(T)));
				// ReSharper disable EmptyGeneralCatchClause
			}
			catch { }
			// ReSharper restore EmptyGeneralCatchClause
			return null;
		}

		/// <summary>
		/// The result is never null: a missing value and a failed conversion both become
		/// defaultValue.
		/// </summary>
		public static Nullable<T> ToNullable<T>(object value, T defaultValue) where T : struct
		{
			if (value == null || value == DBNull.Value)
				return new Nullable<T>(defaultValue);
			try
			{
				return new Nullable<T>((T)Convert.ChangeType(value, typeof(T)));
				// ReSharper disable EmptyGeneralCatchClause
			}
			catch
			{
				// ReSharper restore EmptyGeneralCatchClause
				return new Nullable<T>(defaultValue);
			}
		}
	}
}
