using System;
using System.Collections;
using System.Data;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	/// <summary>
	/// Вспомогательный класс для именеия структуры и свойств колонок объекта типа DataTable.
	/// </summary>
	public class DataColumnHelper
	{
		/// <summary>
		/// Ссылка на таблицу, ссформированный объект привязывается к объекту DataTable
		/// </summary>
		private DataTable _dt;

		/// <summary>
		/// Конструктор инициализирует ссылку на таблицу DataTable.
		/// </summary>
		/// <param name="dt">Обрабатываемая таблица </param>
		public DataColumnHelper(DataTable dt)
		{
			this._dt = dt;
		}

		/// <summary>
		/// Устанвливает первичный ключ для таблицы
		/// </summary>
		/// <param name="keyColumns">Объект DataColumn</param>
		public void SetPrimaryKey(params DataColumn[] keyColumns)
		{
			// Passing an empty array clears the primary key. The columns must belong to this table
			// or DataTable rejects them.
			this._dt.PrimaryKey = keyColumns;
		}


		/// <summary>
		/// Устанавливает поля с именами keyColumnNames первичным ключом.
		/// </summary>
		/// <param name="keyColumnNames">Имена колонок, определяющих ключ к таблице</param>
		public void SetPrimaryKey(params string[] keyColumnNames)
		{
			SetPrimaryKey(_dt, keyColumnNames);
		}


		/// <summary>
		/// Устанавливает набор колонок, определяющих ключ к таблице 
		/// </summary>
		/// <param name="dt">Таблица, в которой нужно установить первичный ключ</param>
		/// <param name="keyColumnNames">Имена колонок, определяющих ключ к таблице</param>
		public static void SetPrimaryKey(DataTable dt, params string[] keyColumnNames)
		{
			// Any failure, whether a missing column, duplicate key values in the rows or a null
			// keyColumnNames, is rethrown as one general Exception that keeps the original as
			// InnerException. A null dt throws inside the catch block itself.
			try
			{
				// The key columns are all collected before PrimaryKey is assigned, so a missing
				// column leaves the existing key unchanged.
				DataColumn[] keyColumns = new DataColumn[keyColumnNames.Length];
				for (int iter = 0; iter < keyColumnNames.Length; ++iter)
				{
					if (dt.Columns.Contains(keyColumnNames[iter]))
						keyColumns[iter] = dt.Columns[keyColumnNames[iter]];
					else throw new Exception(string.Format("Не найдена колонка таблицы '{0}' таблицы {1}", keyColumnNames[iter], dt.TableName));
				}

				// DataTable enforces a unique constraint here. Existing duplicate or null key
				// values make the assignment throw.
				dt.PrimaryKey = keyColumns;
			}
			catch (Exception exp)
			{
				throw new Exception(string.Format("Системная ошибка при установке первичного ключа таблицы '{0}'.\r\nОбратитесь к Администратору системы.", dt.TableName), exp);
			}
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type)
		{
			// A DbType with no entry in ColumnTypeMap gives a null type. The framework then treats
			// the column as string-typed.
			return _dt.Columns.Add(name, ColumnTypeMap.TypeOf(type));
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls)
		{
			// AllowDBNull is set after the column is added, so it goes through the table's own
			// constraint checks.
			DataColumn col = Add(name, type);
			col.AllowDBNull = allowNulls;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, int maxLen)
		{
			DataColumn col = Add(name, type);
			// MaxLength applies only to string columns. DataColumn rejects it for other data types
			// unless it is -1.
			col.MaxLength = maxLen;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param> 
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls, int maxLen)
		{
			DataColumn col = Add(name, type, allowNulls);
			col.MaxLength = maxLen;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, string caption)
		{
			DataColumn col = Add(name, type);
			col.Caption = caption;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls, string caption)
		{
			DataColumn col = Add(name, type, allowNulls);
			col.Caption = caption;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, int maxLen, string caption)
		{
			DataColumn col = Add(name, type, maxLen);
			col.Caption = caption;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls, int maxLen, string caption)
		{
			DataColumn col = Add(name, type, allowNulls, maxLen);
			col.Caption = caption;
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="caption">Наименование колонки</param>
		/// <param name="format">Маска отображения содержимого колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, string caption, string format)
		{
			// The "Format" extended property is overwritten if present and added if not. Only the
			// two-branch form is used, because ExtendedProperties.Add throws when the key already
			// exists.
			DataColumn col = Add(name, type);
			col.Caption = caption;
			if (col.ExtendedProperties.Contains("Format"))
				col.ExtendedProperties["Format"] = format;
			else
				col.ExtendedProperties.Add("Format", format);
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="caption">Наименование колонки</param>
		/// <param name="format">Маска отображения содержимого колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls, string caption, string format)
		{
			DataColumn col = Add(name, type, allowNulls);
			col.Caption = caption;
			if (col.ExtendedProperties.Contains("Format"))
				col.ExtendedProperties["Format"] = format;
			else
				col.ExtendedProperties.Add("Format", format);
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="hidden">Признак скрытости колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, ColumnHidden hidden)
		{
			// "Hidden" is stored as a bool, so ColumnHidden.True becomes true and every other
			// value becomes false.
			DataColumn col = Add(name, type);

			if (col.ExtendedProperties.Contains("Hidden"))
				col.ExtendedProperties["Hidden"] = hidden == ColumnHidden.True;
			else
				col.ExtendedProperties.Add("Hidden", hidden == ColumnHidden.True);
			return col;
		}

		/// <summary>
		/// Формирует новую колонку, которая добавляется к таблице DataTable.
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="type">Тип колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="hidden">Признак скрытости колонки</param>
		/// <returns>Сформированный объект DataColumn</returns>
		public DataColumn Add(string name, DbType type, bool allowNulls, ColumnHidden hidden)
		{
			// Uses the hidden overload first and then sets AllowDBNull, so both properties end up
			// applied.
			DataColumn col = Add(name, type, hidden);
			col.AllowDBNull = allowNulls;
			return col;
		}

		/// <summary>
		/// Рименит свойства колонок из колонок таблицы-шаблона к колонкам данной таблице
		/// </summary>
		/// <param name="dtTemplate">Таблица-шаблон</param>
		public void SetColumnProperties(DataTable dtTemplate)
		{
			// Only columns present in both tables by name are updated. Template columns missing
			// here are skipped and no columns are added.
			for (int i = 0; i < dtTemplate.Columns.Count; i++)
			{
				DataColumn srcColumn = dtTemplate.Columns[i];
				DataColumn column = _GetColumn(srcColumn.ColumnName);
				if (column != null)
				{
					column.AllowDBNull = srcColumn.AllowDBNull;
					// MaxLength is copied as-is and may throw if the template's string-length
					// limit does not fit this column's type or data.
					column.MaxLength = srcColumn.MaxLength;
					column.Caption = srcColumn.Caption;
					// Extended properties are copied only when the template has them, so an
					// existing value here is kept otherwise.
					if (srcColumn.ExtendedProperties.Contains("Hidden"))
						column.ExtendedProperties["Hidden"] = srcColumn.ExtendedProperties["Hidden"];
					if (srcColumn.ExtendedProperties.Contains("Format"))
						column.ExtendedProperties["Format"] = srcColumn.ExtendedProperties["Format"];
				}
			}

			// The template key is copied by column name. Unlike the property copy above, a name
			// missing from this table throws from SetPrimaryKey.
			if (dtTemplate.PrimaryKey.Length > 0)
			{
				string[] primaryKey = new string[dtTemplate.PrimaryKey.Length];
				for (int i = 0; i < dtTemplate.PrimaryKey.Length; i++)
					primaryKey[i] = dtTemplate.PrimaryKey[i].ColumnName;
				SetPrimaryKey(primaryKey);
			}
		}

		/// <summary>
		/// Возвращвет объект DataColumn по имени
		/// </summary>
		/// <param name="name">Название колонки</param>
		/// <returns>Обект DataColumn</returns>
		private DataColumn _GetColumn(string name)
		{
			// Every Set overload goes through this lookup, so a missing column returns null and
			// changes nothing.
			if (_dt.Columns.Contains(name))
				return _dt.Columns[name];
			return null;
		}

		#region SET METHODs
		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls)
		{
			DataColumn column = _GetColumn(name);
			if (column != null)
				column.AllowDBNull = allowNulls;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, int maxLen)
		{
			DataColumn column = _GetColumn(name);
			if (column != null)
				column.MaxLength = maxLen;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls, int maxLen)
		{
			// Each combined Set overload checks for null before touching further properties,
			// because a missing column is returned as null.
			DataColumn column = Set(name, allowNulls);
			if (column != null)
				column.MaxLength = maxLen;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, string caption)
		{
			DataColumn column = _GetColumn(name);
			if (column != null)
				column.Caption = caption;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls, string caption)
		{
			DataColumn column = Set(name, allowNulls);
			if (column != null)
				column.Caption = caption;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, int maxLen, string caption)
		{
			DataColumn column = Set(name, maxLen);
			if (column != null)
				column.Caption = caption;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="maxLen">Максимально требуемый буфер</param>
		/// <param name="caption">Наименование колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls, int maxLen, string caption)
		{
			DataColumn column = Set(name, allowNulls, maxLen);
			if (column != null)
				column.Caption = caption;
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="caption">Наименование колонки</param>
		/// <param name="format">Маска отображения содержимого колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, string caption, string format)
		{
			DataColumn column = _GetColumn(name);
			if (column != null)
			{
				column.Caption = caption;
				if (column.ExtendedProperties.Contains("Format"))
					column.ExtendedProperties["Format"] = format;
				else
					column.ExtendedProperties.Add("Format", format);
			}
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="caption">Наименование колонки</param>
		/// <param name="format">Маска отображения содержимого колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls, string caption, string format)
		{
			DataColumn column = Set(name, allowNulls);
			if (column != null)
			{
				column.Caption = caption;
				if (column.ExtendedProperties.Contains("Format"))
					column.ExtendedProperties["Format"] = format;
				else
					column.ExtendedProperties.Add("Format", format);
			}
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="hidden">Признак скрытости колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, ColumnHidden hidden)
		{
			DataColumn column = _GetColumn(name);
			if (column != null)
			{
				if (column.ExtendedProperties.Contains("Hidden"))
					column.ExtendedProperties["Hidden"] = hidden == ColumnHidden.True;
				else
					column.ExtendedProperties.Add("Hidden", hidden == ColumnHidden.True);
			}
			return column;
		}

		/// <summary>
		/// Изменяет свойства существующей колонки из таблице DataTable
		/// </summary>
		/// <param name="name">Имя колонки</param>
		/// <param name="allowNulls">Разрешить Null</param>
		/// <param name="hidden">Признак скрытости колонки</param>
		/// <returns>Измененный объект DataColumn</returns>
		public DataColumn Set(string name, bool allowNulls, ColumnHidden hidden)
		{
			DataColumn column = Set(name, hidden);
			if (column != null)
				column.AllowDBNull = allowNulls;
			return column;
		}
		#endregion

		#region Вспомогательный класс, map db-сов типов к типам данных.
		/// <summary>
		/// Translates a DbType into the .NET type used for a DataTable column. Time and
		/// DateTimeOffset both map to DateTime here, not TimeSpan or DateTimeOffset.
		/// </summary>
		internal class ColumnTypeMap
		{
			/// <summary>
			/// Filled once in the static constructor and only read afterwards.
			/// </summary>
			static private readonly Hashtable _map;

			static ColumnTypeMap()
			{
				_map = new Hashtable();
				_map[DbType.AnsiString] = typeof(string);
				_map[DbType.Binary] = typeof(byte[]);
				_map[DbType.Byte] = typeof(byte);
				_map[DbType.Boolean] = typeof(bool);
				_map[DbType.Currency] = typeof(decimal);
				_map[DbType.Date] = typeof(DateTime);
				_map[DbType.DateTime] = typeof(DateTime);
				_map[DbType.Decimal] = typeof(decimal);
				_map[DbType.Double] = typeof(double);
				_map[DbType.Guid] = typeof(Guid);
				_map[DbType.Int16] = typeof(Int16);
				_map[DbType.Int32] = typeof(int);
				_map[DbType.Int64] = typeof(Int64);
				_map[DbType.Object] = typeof(object);
				_map[DbType.SByte] = typeof(SByte);
				_map[DbType.Single] = typeof(float);
				_map[DbType.String] = typeof(string);
				_map[DbType.Time] = typeof(DateTime);
				_map[DbType.UInt16] = typeof(UInt16);
				_map[DbType.UInt32] = typeof(UInt32);
				_map[DbType.UInt64] = typeof(UInt64);
				_map[DbType.VarNumeric] = typeof(decimal);
				_map[DbType.AnsiStringFixedLength] = typeof(string);
				_map[DbType.StringFixedLength] = typeof(string);
				_map[DbType.Xml] = typeof(string);
				_map[DbType.DateTime2] = typeof(DateTime);
				_map[DbType.DateTimeOffset] = typeof(DateTime);
			}

			public static Type TypeOf(DbType dbType)
			{
				// Returns null for any DbType not listed, for example DbType.DateTimeOffset's
				// neighbours added to DbType later.
				return (Type)_map[dbType];
			}
		}
		#endregion
	}
}
