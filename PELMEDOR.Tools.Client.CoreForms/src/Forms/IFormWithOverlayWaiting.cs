using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
    /// <summary>
    /// Форма, которая показывает поверх себя форму ожидания асинхронных операций.
    /// </summary>
    public interface IFormWithOverlayWaiting
    {
        /// <summary>Форма ожидания; null, пока она не показана.</summary>
        Form WaitingForm { get; }
    }
}
