/*
 * Chooses the border painter for LabelControlEx. When a skin is active and the owner's border
 * style is Simple, the skin's text-box border painter draws the border. Otherwise the base painter
 * is kept.
 */
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Skins;


namespace DRAMEVAN.Tools.Client.Controls
{
	/// <summary>
	/// Summary description for LabelControlViewInfoEx.
	/// </summary>
	public class LabelControlViewInfoEx : DevExpress.XtraEditors.ViewInfo.LabelControlViewInfo
	{
		public LabelControlViewInfoEx(DevExpress.XtraEditors.BaseStyleControl obj) : base(obj)
		{
		}

		public override DevExpress.Utils.Drawing.BorderPainter BorderPainter
		{ 
			get 
			{
				if (LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin && 
					OwnerControl.BorderStyle == DevExpress.XtraEditors.Controls.BorderStyles.Simple)
				{
					// A new painter is created on each read of this property.
					return new SkinTextBorderPainter(OwnerControl.LookAndFeel);
				}
				else
				{
					return base.BorderPainter;
				}
			} 
		}
	}
}
