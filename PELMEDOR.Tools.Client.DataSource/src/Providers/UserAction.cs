namespace PELMEDOR.Tools.Client.DataSource.Providers
{
    /// <summary>
    /// Представляет доступные действия пользователя в Базовой системе защиты 3.0.
    /// </summary>
    public static class UserAction
    {
        #region All permissions...

        /// <summary>
        /// Позволяет создавать, просматривать и управлять объектами.
        /// </summary>
        public const string All = "ALLA";

        #endregion

        #region Funcs permissions...

        /// <summary>
        /// Позволяет создавать объекты.
        /// </summary>
        public const string Create = "CREA";

        /// <summary>
        /// Позволяет изменять объекты.
        /// </summary>
        public const string Edit = "EDIT";

        /// <summary>
        /// Позволяет удалять объекты.
        /// </summary>
        public const string Delete = "DELE";

        #endregion

        #region Query permissions...

        /// <summary>
        /// Позволяет просматривать свойства и элементы управления объектов.
        /// </summary>
        public const string View = "VIEW";

        /// <summary>
        /// Позволяет просматривать список объектов.
        /// </summary>
        public const string List = "LIST";

        /// <summary>
        /// Позволяет утверждать объекты.
        /// </summary>
        public const string Approve = "APPR";

        /// <summary>
        /// Позволяет экспортировать данные объектов.
        /// </summary>
        public const string Export = "EXPT";

        /// <summary>
        /// Позволяет выполнять объекты.
        /// </summary>
        public const string Execute = "EXEC";

        #endregion
    }
}
