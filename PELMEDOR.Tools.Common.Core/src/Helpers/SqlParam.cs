using System;
using PELMEDOR.Tools.Common.Core.Data;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	/// <summary>
	/// Класс предназначен для упращения работы с параметрами команд SqlCommand или OleDbCommand
	/// Сессно самодокументируются методы NullIf в зависимости от типа. По умлочанию неопределимые
	/// значения null, что соответствует "реюзабельности" соответствующих полей БД
	/// </summary>
	public class SqlParam
	{
		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(int value, int nullValue = 0)
		{
			// A caller that really means 0 cannot send it with the default nullValue, because 0
			// always becomes DBNull.
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(long value, long nullValue = 0)
		{
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(string value, string nullValue = "")
		{
			// Only an exact match becomes DBNull. A null string is not equal to "" and is returned
			// as a plain null object, not DBNull.
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(DateTime value, DateTime nullValue)
		{
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно DateTime.MinValue, иначе - значение
		/// </summary>
		public static Object NullIf(DateTime value)
		{
			return NullIf(value, DateTime.MinValue);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(TimeSpan value, TimeSpan nullValue)
		{
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно TimeSpan.Zero, иначе - значение
		/// </summary>
		public static Object NullIf(TimeSpan value)
		{
			return NullIf(value, TimeSpan.Zero);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(decimal value, decimal nullValue = 0)
		{
			return (value == nullValue ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение пустой массив или =null, иначе - значение
		/// </summary>
		public static Object NullIf(byte[] value)
		{
			// A null array and an empty array both become DBNull.
			return ((value == null || value.Length == 0) ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение равно nullValue, иначе - значение
		/// </summary>
		public static Object NullIf(double value, double nullValue = 0)
		{
			// double.Epsilon is the smallest positive double, so in practice this only matches
			// values exactly equal to nullValue. It does not treat results like 0.1 + 0.2 - 0.3 as
			// null.
			return (Math.Abs(value - nullValue) <= double.Epsilon ? DBNull.Value : (object)value);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение null или свойство ID равно nullValue, иначе - идентификатор
		/// </summary>
		public static Object NullIf(SimpleIntItem value, int nullValue = 0)
		{
			// Sends only the ID, not the item itself. A null item and an ID equal to nullValue
			// both give DBNull.
			return (value == null || value.ID == nullValue ? DBNull.Value : (object)value.ID);
		}

		/// <summary>
		/// Возвращает DBNull.Value если значение null или свойство ID равно nullValue, иначе - идентификатор
		/// </summary>
		public static Object NullIf(SimpleStringItem value, string nullValue = "")
		{
			return (value == null || value.ID == nullValue ? DBNull.Value : (object)value.ID);
		}


		/// <summary>
		/// Возвращает DBNull.Value если null, иначе - значение
		/// </summary>
		public static Object NullIf<T>(T? value) where T : struct
		{
			// Unwraps the value, so the parameter receives a T rather than a boxed Nullable.
			return value == null ? DBNull.Value : (object)value.Value;
		}

		/// <summary>
		/// Возвращает DBNull.Value если null, иначе - значение
		/// </summary>
		public static Object NullIf(object value)
		{
			// A generic object catch-all: overload resolution prefers the typed overloads above
			// whenever a static type matches.
			return value ?? DBNull.Value;
		}
	}
}
