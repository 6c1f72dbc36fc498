/*
 * Shows DevExpress-styled message boxes through an API shaped like MessageBox.Show. The standard
 * WinForms button, icon and default-button enums are converted into the array of results, the icon
 * and the button index that XtraMessageBoxArgs takes. Show blocks and returns the chosen result,
 * while ShowPseudoDialog returns nothing and passes its handler to the form. If anything fails,
 * including conversion of an undefined enum value, both fall back to the standard MessageBox with
 * the same arguments.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.CoreForms.Forms;
using WinApi = PELMEDOR.Tools.Client.Core.Helpers.WinApi;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    public static class XtraMessageBoxEx
    {
        public static DialogResult Show(IWin32Window owner, String text, String caption = "", 
                                        MessageBoxButtons buttons = MessageBoxButtons.OK, 
                                        MessageBoxIcon icon = MessageBoxIcon.None,
                                        MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            try
            {
                // The icon's numeric value doubles as the beep type. It is called before the form
                // is built, so it runs even when the fallback path is taken.
                WinApi.MessageBeep((int)icon);
                XtraMessageBoxFormEx messageBoxForm = new XtraMessageBoxFormEx(false, null);
                return messageBoxForm.ShowMessageBoxDialog(new XtraMessageBoxArgs((UserLookAndFeel)null, owner, text, caption, MessageBoxButtonsToDialogResults(buttons), MessageBoxIconToIcon(icon), MessageBoxDefaultButtonToInt(defaultButton), DefaultBoolean.Default, MessageBeepSound.Default));
            }
            catch     // В случае ошибки выводим обычный диалог
            {
                // Catches every exception from beeping, building or showing the styled box.
                return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
            }
        }

        public static void ShowPseudoDialog(IWin32Window owner, String text, String caption = "", 
                                            MessageBoxButtons buttons = MessageBoxButtons.OK, 
                                            MessageBoxIcon icon = MessageBoxIcon.None,
                                            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
                                            Action<DialogResult> resultHandler = null)
        {
            try
            {
                WinApi.MessageBeep((int)icon);
                // The true flag and the handler are what set this apart from Show; the return
                // value of ShowMessageBoxDialog is not used here.
                XtraMessageBoxFormEx messageBoxForm = new XtraMessageBoxFormEx(true, resultHandler);
                messageBoxForm.ShowMessageBoxDialog(new XtraMessageBoxArgs((UserLookAndFeel)null, owner, text, caption, MessageBoxButtonsToDialogResults(buttons), MessageBoxIconToIcon(icon), MessageBoxDefaultButtonToInt(defaultButton), DefaultBoolean.Default, MessageBeepSound.Default));
            }
            catch     // В случае ошибки выводим обычный диалог
            {
                // In the fallback the result handler is called synchronously after the standard
                // box closes; with no handler the result is dropped.
                DialogResult dialogResult = MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);

                if (resultHandler != null)
                {
                    resultHandler(dialogResult);
                }
            }
        }

        // Конвертация кнопок: Windows-> DevExpress.
        private static DialogResult[] MessageBoxButtonsToDialogResults(MessageBoxButtons buttons)
        {
            // Undefined values are rejected before the switch; the exception is caught by the
            // public methods and leads to the fallback box.
            if (Enum.IsDefined(typeof(MessageBoxButtons), buttons) == false)
            {
                throw new InvalidEnumArgumentException("buttons", (int)buttons, typeof(DialogResult));
            }

            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    // Array order is the button order that the default-button index refers to: for
                    // YesNo with Button2, index 1 selects No.
                    return new[] { DialogResult.OK };
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                // Reached only by a defined MessageBoxButtons value not listed above.
                default:
                    throw new ArgumentException("buttons");
            }
        }

        // Конвертация иконок: Windows-> DevExpress.
        private static Icon MessageBoxIconToIcon(MessageBoxIcon icon)
        {
            if (Enum.IsDefined(typeof(MessageBoxIcon), icon) == false)
            {
                throw new InvalidEnumArgumentException("icon", (int)icon, typeof(DialogResult));
            }

            switch (icon)
            {
                case MessageBoxIcon.None:
                    return null;
                // Error and Stop share Hand's value, Warning shares Exclamation's and Information
                // shares Asterisk's, so these cases also cover those names.
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error;
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Exclamation;
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                default:
                    throw new ArgumentException("icon");
            }
        }

        // Конвертация кнопок по умолчанию: Windows-> DevExpress.
        private static int MessageBoxDefaultButtonToInt(MessageBoxDefaultButton defButton)
        {
            if (Enum.IsDefined(typeof(MessageBoxDefaultButton), defButton) == false)
            {
                throw new InvalidEnumArgumentException("defaultButton", (int)defButton, typeof(DialogResult));
            }

            switch (defButton)
            {
                case MessageBoxDefaultButton.Button1:
                    // Converts the 1-based button choice into a zero-based index into the results
                    // array.
                    return 0;
                case MessageBoxDefaultButton.Button2:
                    return 1;
                case MessageBoxDefaultButton.Button3:
                    return 2;
                default:
                    throw new ArgumentException("defaultButton");
            }
        }
    }
}
