using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    /// <summary>
    /// Псевдодиалог: форма показывается немодально поверх владельца, владелец на это время
    /// запрещён, а результат приходит в обработчик после закрытия формы. Цикл сообщений
    /// вызывающего не блокируется.
    /// </summary>
    public static class PseudoDialogHelper
    {
        /// <summary>
        /// Показать форму как псевдодиалог. closedHandler получает закрытую форму (её DialogResult);
        /// немодальная форма освобождается сама при закрытии.
        /// </summary>
        public static void Show(Form form, IWin32Window owner, Action<Form> closedHandler)
        {
            Control ownerControl = owner as Control ?? (owner != null ? Control.FromHandle(owner.Handle) : null);
            Form ownerForm = ownerControl != null ? ownerControl.FindForm() : null;

            form.StartPosition = FormStartPosition.Manual;
            form.ShowInTaskbar = false;
            if (ownerForm != null)
            {
                Rectangle bounds = ownerForm.Bounds;
                form.Location = new Point(
                    bounds.Left + Math.Max(0, (bounds.Width - form.Width) / 2),
                    bounds.Top + Math.Max(0, (bounds.Height - form.Height) / 2));
                ownerForm.Enabled = false;
            }
            else
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
            }

            form.FormClosed += delegate
            {
                if (ownerForm != null)
                {
                    ownerForm.Enabled = true;
                    ownerForm.Activate();
                }
                if (closedHandler != null)
                {
                    closedHandler(form);
                }
            };

            if (ownerForm != null)
            {
                form.Show(ownerForm);
            }
            else
            {
                form.Show();
            }
        }
    }
}
