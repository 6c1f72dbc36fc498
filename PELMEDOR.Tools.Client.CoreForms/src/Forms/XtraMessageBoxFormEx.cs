/*
 * Message box form that can be shown as a pseudo-dialog instead of a modal one. With
 * showPseudoDialog set, DoShowDialog hooks every button's Click to close the form, shows it
 * through PseudoDialogHelper and returns DialogResult.None at once. The result the user picked
 * then reaches resultHandler from the helper's callback. Otherwise the base modal display is used.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using PELMEDOR.Tools.Client.CoreForms.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Forms
{
  internal class XtraMessageBoxFormEx : XtraMessageBoxForm
  {
    private readonly bool _showPseudoDialog;
    private readonly Action<DialogResult> _resultHandler;

    public XtraMessageBoxFormEx(bool showPseudoDialog, Action<DialogResult> resultHandler)
    {
      _showPseudoDialog = showPseudoDialog;
      _resultHandler = resultHandler;
    }

    protected override DialogResult DoShowDialog(IWin32Window owner)
    {
      if (_showPseudoDialog)
      {
        // Only direct children of the form are scanned, so buttons nested in containers are not
        // hooked.
        foreach (var c in Controls)
        {
          if (c is SimpleButton)
          {
            var btn = (SimpleButton)c;
            btn.Click += _button_Click;
          }
        }

        PseudoDialogHelper.Show(this, owner, f =>
        {
          if (_resultHandler != null)
          {
            _resultHandler.Invoke(DialogResult);
          }
        });

        return DialogResult.None;
      }
      else
      {
        return base.DoShowDialog(owner);
      }
    }

    /// <summary>
    /// Does nothing when the form is shown modally, where a button's DialogResult already closes
    /// it. Otherwise it closes the form only for buttons that carry a result.
    /// </summary>
    void _button_Click(object sender, EventArgs e)
    {
      if (Modal)
      {
        return;
      }

      var btn = sender as SimpleButton;
      if ((btn != null) && (btn.DialogResult != DialogResult.None))
      {
        Close();
      }
    }
  }
}
