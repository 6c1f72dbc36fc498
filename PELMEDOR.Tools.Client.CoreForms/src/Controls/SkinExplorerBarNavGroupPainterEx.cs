/*
 * An explorer-bar group painter whose only override returns
 * SkinExplorerBarNavGroupClientPainterEx, so group client areas get its bordered background and
 * indents.
 */
using DevExpress.XtraNavBar.ViewInfo;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraNavBar;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class SkinExplorerBarNavGroupPainterEx : SkinExplorerBarNavGroupPainter
	{
		public SkinExplorerBarNavGroupPainterEx(NavBarControl navBar) 
            : base(navBar)
        { }

		protected override BaseNavGroupClientPainter CreateGroupClientPainter() 
        { 
            return new SkinExplorerBarNavGroupClientPainterEx(this); 
        }
	}
}
