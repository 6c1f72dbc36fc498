using System;
using System.Data;
using System.Diagnostics;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	/// <summary>
	/// Wraps a DataRow that may be null. Every accessor checks for a null row and a missing column
	/// and returns its default value instead of throwing.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	public class SafeDataRow
	{
		/// <summary>
		/// Инкапсулированная DataRow
		/// </summary>
		public readonly DataRow Row;

		/// <summary>
		/// A private parameterless constructor, so every instance has to come from one of the
		/// public constructors.
		/// </summary>
		private SafeDataRow()
		{
		}

		/// <summary>
		/// Инициализация SafeDataRow. В случае, если переданное значение null, то создается безопасный объект, при попытках обратиться к Field будет возвращаться DBNull.Value
		/// </summary>
		/// <param name="row">Инкапсулируемый объкт DataRow</param>
		public SafeDataRow(DataRow row)
		{
			this.Row = row;
		}

		/// <summary>
		/// Инициализация объкта SafeDataRow, если rows == null или число элементов в коллекции меньше rowIndex, то возвращается безопасный объект, при попытках обратиться к Field будет возвращаться DBNull.Value
		/// </summary>
		/// <param name="rows">Коллекция объектов DataRow</param>
		/// <param name="rowIndex"></param>
		public SafeDataRow(DataRow[] rows, int rowIndex)
		{
			// A negative rowIndex passes this check and the indexer throws. Only an index past the
			// end gives an empty wrapper.
			if (rows != null && rowIndex < rows.Length)
				this.Row = rows[rowIndex];
		}

		/// <summary>
		/// Инициализация объкта SafeDataRow, если dt == null или число строк в dt.Rows меньше rowIndex, то возвращается безопасный объект, при попытках обратиться к Field будет возвращаться DBNull.Value
		/// </summary>
		/// <param name="dt">Объект DataTable</param>
		/// <param name="rowIndex"></param>
		public SafeDataRow(DataTable dt, int rowIndex)
		{
			// The same rule as the array overload: an index past the row count leaves Row null,
			// while a negative index throws.
			if (dt != null && rowIndex < dt.Rows.Count)
				this.Row = dt.Rows[rowIndex];
		}

		#region Common

		/// <summary>
		/// Определяет наличие колонки в целевой таблице.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <returns>Результат проверки.</returns>
		[DebuggerStepThrough]
		public bool HasColumn(string fieldName)
		{
			return Row != null && Row.Table.Columns.Contains(fieldName);
		}

		/// <summary>
		/// Определяет равенство значения ячейки таблице DBNull.Value.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <returns>Результат проверки.</returns>
		[DebuggerStepThrough]
		public bool IsNull(string fieldName)
		{
			// A missing row or missing column counts as null, the same as a DBNull cell.
			return Row == null || !Row.Table.Columns.Contains(fieldName) || Utils.IsNull(Row[fieldName]);
		}

		[DebuggerStepThrough]
		public object ToObject(string fieldName)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return Row[fieldName];
			// Returns null rather than DBNull when the row or column is missing, but returns the
			// raw DBNull if the cell holds it.
			return null;
		}

		/// <summary>
		/// The type parameter named Type shadows System.Type here as well.
		/// </summary>
		[DebuggerStepThrough]
		public Type ToObject<Type>(string fieldName, Type defaultValue)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToObject<Type>(Row[fieldName], defaultValue);
			return defaultValue;
		}

		[DebuggerStepThrough]
		public Type ToObject<Type>(string fieldName)
		{
			return ToObject<Type>(fieldName, default(Type));
		}

		#endregion

		#region Typed


		/// <summary>
		/// Возращает преобразованное до Int32 значение сроки в объкте, если невозможно - значение по умолчанию.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public Int32 ToInt32(string fieldName, Int32 defaultValue = 0)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToInt32(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возращает преобразованное до Int64 значение сроки в объкте, если невозможно - значение по умолчанию.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public Int64 ToInt64(string fieldName, Int64 defaultValue = 0)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToInt64(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возращает преобразованное до Guid значение сроки в объекте, если невозможно - значение по умолчанию.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public Guid ToGuid(string fieldName, Guid defaultValue = new Guid())
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToGuid(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возращает преобразованную до decimal запись из целевой колонки. Если преобразовать невозможно, то возвращает значение по умолчанию.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public decimal ToDecimal(string fieldName, decimal defaultValue = default(decimal))
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToDecimal(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возращает преобразованную до double запись из целевой колонки. Если преобразовать невозможно, то возвращает значение по умолчанию.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public double ToDouble(string fieldName, double defaultValue = default(double))
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToDouble(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возращает содержимое целевой колонки. При отсутствии данных или DBNull возвращает defaultValue, по умолчанию string.Empty.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public string ToString(string fieldName, string defaultValue = "")
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToString(Row[fieldName], defaultValue);
			return defaultValue;
		}

		/// <summary>
		/// Возщает преобразованную до DateTime запись из целевой колонки. Если преобразовать невозможно, то возвращает DateTime.MinValue.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public DateTime ToDateTime(string fieldName)
		{
			// Every failure path ends in DateTime.MinValue: missing row, missing column, DBNull or
			// an unconvertible value.
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToDateTime(Row[fieldName]);
			return DateTime.MinValue;
		}

		/// <summary>
		/// Возращает преобразованную до TimeSpan запись из целевой колонки. Если преобразовать невозможно, то возвращает TimeSpan.Zero.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public TimeSpan ToTimeSpan(string fieldName)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToTimeSpan(Row[fieldName]);
			return TimeSpan.Zero;
		}

		/// <summary>
		/// Возращает преобразованную до byte[] запись из целевой колонки. Если преобразовать невозможно, то возвращает null.
		/// </summary>
		/// <param name="fieldName">Имя поля</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public byte[] ToByteArray(string fieldName)
		{
			if (Row != null && Row.Table.Columns.Contains(fieldName))
				return SafeConvert.ToByteArray(Row[fieldName]);
			return null;
		}

		/// <summary>
		/// Возщает преобразованную до nullable значение заданного типа.
		/// </summary>
		/// <typeparam name="T">Заланный тип</typeparam>
		/// <param name="fieldName">Имя поля</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public Nullable<T> ToNullable<T>(string fieldName) where T : struct
		{
			// Row.IsNull is checked first, so a DBNull cell never reaches the conversion. A failed
			// conversion still gives null.
			if (Row != null && Row.Table.Columns.Contains(fieldName) && !Row.IsNull(fieldName))
				return SafeConvert.ToNullable<T>(Row[fieldName]);
			return null;
		}

		/// <summary>
		/// Возщает преобразованную до nullable значение заданного типа. Если целевая ячейка содержит null, то возвращает defaultValue.
		/// </summary>
		/// <typeparam name="T">Заланный тип</typeparam>
		/// <param name="fieldName">Имя поля</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public Nullable<T> ToNullable<T>(string fieldName, T defaultValue) where T : struct
		{
			// defaultValue covers only a missing row, a missing column or DBNull. An unconvertible
			// value returns null, because this calls the overload without a default.
			if (Row != null && Row.Table.Columns.Contains(fieldName) && !Row.IsNull(fieldName))
				return SafeConvert.ToNullable<T>(Row[fieldName]);
			return new Nullable<T>(defaultValue);
		}
		#endregion
	}
}
