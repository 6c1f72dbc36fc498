/*
 * A DevExpress label whose view info is LabelControlViewInfoEx, so under a skin a Simple border is
 * drawn like a text-box border.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Skins;


namespace DRAMEVAN.Tools.Client.Controls
{
	/// <summary>
	/// Summary description for LabelControlEx.
	/// </summary>
	public class LabelControlEx : DevExpress.XtraEditors.LabelControl
	{
		public LabelControlEx()
		{
		}

		protected override BaseStyleControlViewInfo CreateViewInfo() {
			return new LabelControlViewInfoEx(this);
		}
	}
}
