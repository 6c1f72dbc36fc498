namespace PELMEDOR.Tools.Client.DataSource.Objects
{ 
    /// <summary>
    /// Перечисление действий, которые можно выполнить с выбранным объектом.
    /// </summary>
    public enum ItemAction
    {
        /// <summary>
        /// Добавить объект.
        /// </summary>
        Add,

        /// <summary>
        /// Редактировать объект.
        /// </summary>
        Edit,

        /// <summary>
        /// Копировать объект.
        /// </summary>
        Copy,

        /// <summary>
        /// Просмотр объекта.
        /// </summary>
        View
    }
}
