using System.Data;

namespace PELMEDOR.Tools.Client.DataSource.MssClient
{
    /// <summary>
    /// Определяет требования к функционалу отображения данных с постраничным доступом,
    /// получением общего количества, уникальных значений и др. функций.
    /// </summary>
    public interface ITablesPaginationProvider
    {
        /// <summary>
        /// Осуществляет загрузку данных списка с постраничным доступом.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="idColumnName">Идентификатор записи в таблице.</param>
        /// <param name="whereClause">Условия фильтрации данных.</param>
        /// <param name="orderClause">Условия сортировки данных.</param>
        /// <param name="startPos">Начальная позиция строки.</param>
        /// <param name="length">Количество строк для выборки.</param>
        /// <returns>Возвращает данные по списку.</returns>
        DataTable GetPaginationData(string tableName, string idColumnName, string whereClause, string orderClause, int startPos = -1, int length = 1);

        /// <summary>
        /// Осуществляет получение количества записей, отвечающих условию.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="whereClause">Условия фильтрации данных.</param>
        /// <returns></returns>
        int GetPaginationDataCount(string tableName, string whereClause);

        /// <summary>
        /// Рассчитывает количество уникальных значений по параметру.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="columnName">Колонка в таблице, по которой идет расчет уникальных значений.</param>
        /// <param name="whereClause">Условия фильтрации исходных данных по поиску уникальных значений.</param>
        /// <returns></returns>
        DataTable GetPaginationUniqValuesDataTable(string tableName, string columnName, string whereClause);

        /// <summary>
        /// Рассчитывает суммы значений для выбранных колонок.
        /// </summary>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="summariesClause">Список полей для суммирования с указанием алиаса. <br />
        /// Используется следующий синтаксис 'FieldName1, SUM(FieldName2) as Alias2'</param>
        /// <param name="whereClause">Условия фильтрации исходных данных по поиску уникальных значений.</param>
        /// <returns></returns>
        DataTable GetPaginationSummaries(string tableName, string summariesClause, string whereClause);
    }
}
