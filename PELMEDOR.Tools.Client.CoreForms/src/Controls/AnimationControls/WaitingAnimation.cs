using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls
{
    /// <summary>
    /// Анимация ожидания, которую форма ожидания запускает на время операции и останавливает после неё.
    /// </summary>
    public abstract class WaitingAnimation : UserControl
    {
        public abstract void Start();

        public abstract void Stop();
    }
}
