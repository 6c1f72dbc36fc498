/*
 * Grid control that builds its default view by asking CreateView for the view registered as
 * AdvBandedGridViewEx, instead of the inherited default view.
 */
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Base;


namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
  /// <summary>
  /// Контрол-обёртка для сетки AdvBandedGridView!
  /// </summary>
  public class AdvBandedGridControlEx : GridControlEx
  {
    protected override BaseView CreateDefaultView()
    {
      return CreateView("AdvBandedGridViewEx");
    }
  }
}
