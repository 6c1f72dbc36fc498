using System;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    //---------------------------------------------------------------------------

    /// <summary>
    /// Флаги элементов в навигаторе
    /// </summary>
    [Flags]
    public enum NavItemFlags
    {
        //! Нет флагов
        None = 0,

        //! Требуется привилегия управляющего
        RequireMgrSupport = 1,

        //! Отсутствие видимости для пользователя без привилегий управляющего
        Invisible = 2 | RequireMgrSupport,
    }

    //---------------------------------------------------------------------------
}
