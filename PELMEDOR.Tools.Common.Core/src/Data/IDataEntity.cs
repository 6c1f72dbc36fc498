using System;
using System.Data;


namespace PELMEDOR.Tools.Common.Core.Data
{
    /// <summary>
    /// Состояние записи в коллекции
    /// </summary>
    [Serializable]
    public enum ItemState
    {
        Unchanged,
        Added,
        Changed,
        Deleted
    }

    /// <summary>
    /// Интерфейс сущности, используемой для доступа к данным
    /// </summary>
    /// <typeparam name="TKey">Тип суррогатного ключа</typeparam>
    public interface IDataEntity<TKey>
    {
        /// <summary>
        /// Суррогатный ключ
        /// </summary>
        TKey Key { get; }

        /// <summary>
        /// Загрузить данные из строки таблицы данных
        /// </summary>
        /// <param name="dr">Строка таблицы данных</param>
        /// <param name="auxiliaryParams">Вспомогательные параметры</param>
        void LoadFrom(DataRow dr, params object[] auxiliaryParams);

        /// <summary>
        /// Скопировать значения из другого объекта
        /// </summary>
        /// <param name="src">Другой объект</param>
        void CopyFrom(IDataEntity<TKey> src);

        /// <summary>
        /// Отличается ли объект от другого
        /// </summary>
        /// <param name="src">Другой объект</param>
        /// <returns>
        ///   <c>true</c> позиция отличается от другой
        /// </returns>
        bool IsDifferFrom(IDataEntity<TKey> src);
    }


    /// <summary>
    /// Contract for whole collections: comparison and copying work across the ISimpleItemColl
    /// interface, so implementations receive src typed only by that interface.
    /// </summary>
    public interface ISimpleItemColl
    {
        /// <summary>
        /// Отличается ли коллекция от другой
        /// </summary>
        /// <param name="src">Другая коллекция</param>
        /// <returns>
        ///   <c>true</c> если коллекция отличается от другой
        /// </returns>
        bool IsDifferFromColl (ISimpleItemColl src);

        /// <summary>
        /// Копировать коллекцию из другой коллекции
        /// </summary>
        /// <param name="src">Другая коллекция</param>
        void CopyFromColl(ISimpleItemColl src);
    }


    /// <summary>
    /// Contract for simple records loaded from a data row, with the name and description column
    /// names supplied by the caller.
    /// </summary>
    public interface ISimpleItem
    {
        /// <summary>
        /// Заполнить данные из строки таблицы
        /// </summary>
        /// <param name="dr">Строка таблицы с записью</param>
        /// <param name="nameField">Поле 'Наименование'</param>
        /// <param name="descriptionField">Поле 'Описание'</param>
        void LoadFromDataRow (DataRow dr, string nameField, string descriptionField);

        /// <summary>
        /// Отличается ли запись от другой
        /// </summary>
        /// <param name="src">Другая запись</param>
        /// <returns>
        ///   <c>true</c> если запись отличается от другой
        /// </returns>
        bool IsDifferFromItem(ISimpleItem src);

        /// <summary>
        /// Копировать запись из другой записи
        /// </summary>
        /// <param name="src">Другая запись</param>
        void CopyFromItem(ISimpleItem src);
    }
}
