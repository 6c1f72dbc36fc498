/*
 * Draws the client area of explorer-bar groups with the skin's bordered group-client element and
 * sets its indents. SkinExplorerBarNavGroupPainterEx creates one for each group painter.
 */
using System.Drawing;
using DevExpress.XtraNavBar;
using DevExpress.XtraNavBar.ViewInfo;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class SkinExplorerBarNavGroupClientPainterEx : SkinExplorerBarNavGroupClientPainter
	{
		public SkinExplorerBarNavGroupClientPainterEx(BaseNavGroupPainter groupPainter) : base(groupPainter) { }

		protected override int CalcClientIndent(NavGroupClientInfoArgs e, IndentType indent)
		{
			// Control-container groups get zero indent on every side.
			if (e.Group.GroupStyle == NavBarGroupStyle.ControlContainer) return 0;
			if (indent == IndentType.Top) return NavPaneSkins.GetSkin(NavBar).Properties.GetInteger(NavPaneSkins.OptGroupClientTopIndent);
			// Left is a fixed 1, while right and bottom fall through to 0. The top indent comes
			// from the skin.
			if (indent == IndentType.Left) return 1;
			return 0;
		}

		protected virtual SkinElementInfo GetClientInfo(Rectangle rect)
		{
			string pref = NavPaneSkins.SkinGroupClientWithBorder;
			return new SkinElementInfo(NavPaneSkins.GetSkin(NavBar)[pref], rect);
		}

		protected override void DrawBackgroundCore(NavGroupClientInfoArgs e, CustomDrawObjectEventArgs custom)
		{
			// GetClientInfo is virtual, so a subclass can pick another skin element for the same
			// bounds.
			SkinElementInfo ei = GetClientInfo(e.Bounds);
			ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, ei);
		}
	}
}
