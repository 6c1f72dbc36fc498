using System;
using System.Windows.Forms;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    /// <summary>
    /// Стандартные окна сообщений библиотеки (ошибка, информация, подтверждение) поверх XtraMessageBoxEx.
    /// </summary>
    public static class MsgBox
    {
        private const string ErrorCaption = "Ошибка";
        private const string InfoCaption = "Информация";
        private const string ConfirmCaption = "Подтверждение";

        public static void ShowErrorBox(IWin32Window owner, string text)
        {
            XtraMessageBoxEx.Show(owner, text, ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// За текстом следуют сообщения исключения и его вложенных исключений (без повторов).
        /// </summary>
        public static void ShowErrorBox(IWin32Window owner, string text, Exception ex)
        {
            ShowErrorBox(owner, _GetErrorText(text, ex));
        }

        /// <summary>
        /// То же, что ShowErrorBox, но псевдодиалогом: управление возвращается сразу, нажатая кнопка
        /// приходит в resultHandler.
        /// </summary>
        public static void ShowErrorPseudoDlg(IWin32Window owner, string text, Exception ex, Action<DialogResult> resultHandler)
        {
            XtraMessageBoxEx.ShowPseudoDialog(owner, _GetErrorText(text, ex), ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error,
                MessageBoxDefaultButton.Button1, resultHandler);
        }

        public static void ShowInfoBox(IWin32Window owner, string text)
        {
            XtraMessageBoxEx.Show(owner, text, InfoCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// True, если пользователь ответил "Да"; defaultYes = false ставит фокус на "Нет".
        /// </summary>
        public static bool ShowYesNoConfirmBox(IWin32Window owner, string text, bool defaultYes = true)
        {
            return XtraMessageBoxEx.Show(owner, text, ConfirmCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                       defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        private static string _GetErrorText(string text, Exception ex)
        {
            string message, fullMessage;
            ex.GetMessage(ref text, out message, out fullMessage);
            return text + fullMessage;
        }
    }
}
