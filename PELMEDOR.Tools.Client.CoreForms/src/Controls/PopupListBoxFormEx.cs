/*
 * Chains overrides so that the combo popup form creates a custom list box, and that list box
 * creates a custom view info. While laying out each item, the view info raises CustomItemInfo on
 * the owning ComboBoxEditEx and applies the returned indent to the row and text rectangles.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;


namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class PopupListBoxFormEx : PopupListBoxForm
	{
		public PopupListBoxFormEx(ComboBoxEdit be) : base(be) { }
		#region listbox
		protected override PopupListBox CreateListBox()
		{
			return new PopupComboBoxEditListBoxEx(this);
		}
		#endregion
	}

	public class PopupComboBoxEditListBoxEx : PopupListBox
	{
		public PopupComboBoxEditListBoxEx(PopupListBoxForm owner) : base(owner) { }
		// view info
		protected override BaseStyleControlViewInfo CreateViewInfo()
		{
			return new CustomBaseStyleControlViewInfoEx(this);
		}
	}

	public class CustomBaseStyleControlViewInfoEx : PopupListBoxViewInfo
	{
		public CustomBaseStyleControlViewInfoEx(PopupListBox owner) : base(owner) { }
		protected override void CalcItemsInfo()
		{
			// This only defers to the base calculation, which in turn calls CreateItemInfo for
			// each item.
			base.CalcItemsInfo();
		}
		protected override ItemInfo CreateItemInfo(System.Drawing.Rectangle bounds, object item, string text, int index)
		{
			ItemInfo res = base.CreateItemInfo(bounds, item, text, index);
			// If the popup's owner is not a ComboBoxEditEx, the item info from the base is
			// returned unchanged.
			var formEx = OwnerControl.OwnerForm.OwnerEdit as ComboBoxEditEx;

			if (formEx != null)
			{
				var args = new ComboBoxEditExCustomItemInfoEventArgs(0, item, index);

				formEx.OnCustomItemInfo(args);

				// For example, an Indent of 16 turns bounds with Left 0 and Width 200 into Left 16
				// and Width 184, so the right edge stays put.
				res.Bounds = new System.Drawing.Rectangle(
					res.Bounds.Left + args.Indent,
					res.Bounds.Top,
					res.Bounds.Width - args.Indent,
					res.Bounds.Height);

				res.TextRect = new System.Drawing.Rectangle(
					res.TextRect.Left + args.Indent,
					res.TextRect.Top,
					res.TextRect.Width - args.Indent,
					res.TextRect.Height);
			}

			return res;
		}
	}
}
