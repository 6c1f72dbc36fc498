namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    /// <summary>
    /// Цветовая схема формы ожидания.
    /// </summary>
    public enum OverlayFormColorScheme
    {
        Dark,
        Light,
    }

    /// <summary>
    /// Набор кнопок сообщения формы ожидания.
    /// </summary>
    public enum OverlayFormButtons
    {
        None,
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel,
        /// <summary>"Закрыть окно" (OK) и "Продолжить" (Cancel).</summary>
        CloseReturn,
    }

    /// <summary>
    /// Значок (и цвет) сообщения формы ожидания.
    /// </summary>
    public enum OverlayFormIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question,
        Done,
    }
}
