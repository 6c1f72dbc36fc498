using System.Data;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	/// <summary>
	/// Вспомогательный класс для манипуляции структорой таблиц в DataSet-е.
	/// </summary>
	public class DataSetHelper
	{
		/// <summary>
		/// The DataSet is held by reference, so renames and keys change the caller's DataSet
		/// directly.
		/// </summary>
		private readonly DataSet _ds;

		/// <summary>
		/// Инициализаия
		/// </summary>
		/// <param name="ds"></param>
		public DataSetHelper(DataSet ds)
		{
			this._ds = ds;
		}

		/// <summary>
		/// Переименовывает таблицу и задает набор полей, образующих ключ.
		/// </summary>
		/// <param name="oldName">Старое имя</param>
		/// <param name="newName">Новое имя</param>
		/// <param name="keyColumnNames">Набор полей, образующих ключ</param>
		public void RenameTableAndSetPrimaryKey(string oldName, string newName, params string[] keyColumnNames)
		{
			// The rename has to happen first, because SetPrimaryKey looks the table up by newName.
			// If oldName is absent, the key is applied only if a table already named newName
			// exists.
			RenameTable(oldName, newName);
			SetPrimaryKey(newName, keyColumnNames);
		}

		/// <summary>
		/// Переименовывает таблицу
		/// </summary>
		/// <param name="oldName">Старое имя</param>
		/// <param name="newName">Новое имя</param>
		public void RenameTable(string oldName, string newName)
		{
			// A missing table is silently ignored. Renaming to a name another table already uses
			// is rejected by DataTableCollection.
			if (this._ds.Tables.Contains(oldName))
				this._ds.Tables[oldName].TableName = newName;
		}

		/// <summary>
		/// Задает набор полей, образующих ключ для таблицы с индексом tableIndex.
		/// </summary>
		/// <param name="tableIndex"></param>
		/// <param name="keyColumnNames">Набор полей, образующих ключ</param>
		public void SetPrimaryKey(int tableIndex, params string[] keyColumnNames)
		{
			// Out-of-range indexes are ignored rather than raising an error.
			if (tableIndex >= 0 && tableIndex < this._ds.Tables.Count)
				DataColumnHelper.SetPrimaryKey(this._ds.Tables[tableIndex], keyColumnNames);
		}

		/// <summary>
		/// Задает набор полей, образующих ключ для таблицы с именем tableName.
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="keyColumnNames">Набор полей, образующих ключ</param>
		public void SetPrimaryKey(string tableName, params string[] keyColumnNames)
		{
			if (this._ds.Tables.Contains(tableName))
				DataColumnHelper.SetPrimaryKey(this._ds.Tables[tableName], keyColumnNames);
		}
	}
}
