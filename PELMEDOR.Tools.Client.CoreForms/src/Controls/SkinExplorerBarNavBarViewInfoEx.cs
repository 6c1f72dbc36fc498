/*
 * Extends the skinned explorer-bar view info to set which NavBar areas react to hovering and to
 * pressing, and what state a press shows. The two hit-test lists hold the same eight areas, and
 * the state list has eight entries too.
 */
using DevExpress.XtraNavBar;
using DevExpress.XtraNavBar.ViewInfo;
using DevExpress.Skins;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class SkinExplorerBarNavBarViewInfoEx : SkinExplorerBarNavBarViewInfo
	{
		public SkinExplorerBarNavBarViewInfoEx(NavBarControl navBar)
			: base(navBar)
		{
		}

		protected override NavBarHitTest[] CreateValidHotTracks()
		{
			return new NavBarHitTest[]
			{
				NavBarHitTest.UpButton, 
				NavBarHitTest.DownButton, 
				NavBarHitTest.GroupCaption, 
				NavBarHitTest.GroupClient,  
				NavBarHitTest.GroupBottom, 
				NavBarHitTest.LinkCaption,  
				NavBarHitTest.LinkImage, 
				NavBarHitTest.Link
			};
		}

		protected override NavBarHitTest[] CreateValidPressedInfo()
		{
			return new NavBarHitTest[]
			{
				NavBarHitTest.UpButton,
				NavBarHitTest.DownButton,
				NavBarHitTest.GroupCaption,
				NavBarHitTest.GroupClient,
				NavBarHitTest.GroupBottom,
				NavBarHitTest.LinkCaption,
				NavBarHitTest.LinkImage,
				NavBarHitTest.Link
			};
		}

		/// <summary>
		/// Entries line up by position with CreateValidPressedInfo. The third to fifth entries
		/// (GroupCaption, GroupClient, GroupBottom) show Hot instead of Pressed when clicked.
		/// </summary>
		protected override NavBarState[] CreateValidPressedStateInfo()
		{
			return new NavBarState[]
			{
				NavBarState.Pressed, 
				NavBarState.Pressed,  
				NavBarState.Hot, 
				NavBarState.Hot, 
				NavBarState.Hot,
				NavBarState.Pressed, 
				NavBarState.Pressed,    
				NavBarState.Pressed   
			};
		}
	}
}
