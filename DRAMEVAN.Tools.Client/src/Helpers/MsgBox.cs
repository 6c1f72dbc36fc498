using System;
using System.Windows.Forms;

using DRAMEVAN.Tools.Common.Helpers;


namespace DRAMEVAN.Tools.Client.Helpers
{
	/// <summary>
	/// The program's message boxes: errors, warnings, information and confirmations.
	/// </summary>
	public static class MsgBox
	{
		public static void ShowErrorBox(IWin32Window owner, string text)
		{
			_Show(owner, text, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// The messages of the exception and its inner exceptions follow the text, one a line.
		/// </summary>
		public static void ShowErrorBox(IWin32Window owner, string text, Exception ex)
		{
			ShowErrorBox(owner, text + Utils.GetFullExceptionString(ex));
		}

		public static void ShowErrorBox(IWin32Window owner, Exception ex)
		{
			ShowErrorBox(owner, Utils.GetFullExceptionString(ex).Trim());
		}

		public static void ShowWarningBox(IWin32Window owner, string text)
		{
			_Show(owner, text, "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		public static void ShowInfoBox(IWin32Window owner, string text)
		{
			_Show(owner, text, "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// True when the user answers Yes; defaultYes false puts the focus on No.
		/// </summary>
		public static bool ShowYesNoConfirmBox(IWin32Window owner, string text, bool defaultYes = true)
		{
			return _Show(owner, text, "Подтверждение", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}

		public static DialogResult ShowYesNoCancelConfirmBox(IWin32Window owner, string text)
		{
			return _Show(owner, text, "Подтверждение", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		private static DialogResult _Show(IWin32Window owner, string text, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
		}
	}
}
