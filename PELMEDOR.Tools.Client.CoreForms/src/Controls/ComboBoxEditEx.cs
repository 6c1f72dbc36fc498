/*
 * Implements a combo box editor that DevExpress can create by name, whose drop-down rows can each
 * be indented. The editor and its repository item both register the pair under the name
 * "ComboBoxEditEx" from their static constructors, with the stock combo view info and button-edit
 * painter. The editor replaces the popup with PopupListBoxFormEx. During list item layout that
 * popup calls OnCustomItemInfo, and CustomItemInfo handlers can return an indent through the event
 * args.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;


namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
	public class ComboBoxEditEx : ComboBoxEdit
	{
		static ComboBoxEditEx()
		{
			// инициализирует редактор, если он используется из VS Designer`а.
			RepositoryItemComboBoxEditEx.RegisterCustomEdit();
		}

		public ComboBoxEditEx() : base() { }

		public override string EditorTypeName
		{
			get { return RepositoryItemComboBoxEditEx.CustomEditName; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemComboBoxEditEx Properties
		{
			// The "as" cast yields null if the underlying repository item is not a
			// RepositoryItemComboBoxEditEx.
			get { return base.Properties as RepositoryItemComboBoxEditEx; }
		}

		protected override PopupBaseForm CreatePopupForm()
		{
			return new PopupListBoxFormEx(this);
		}

		/// <summary>
		/// A handler may set Indent on the args. The popup then moves that item's row and text
		/// right by that many pixels and narrows both by the same amount.
		/// </summary>
		public event ComboBoxEditExCustomItemInfoEventHandler CustomItemInfo;
		internal bool HasCustomItemInfoHandler
		{
			get { return CustomItemInfo != null; }
		}
		/// <summary>
		/// The popup's view info calls this once for each item info it creates.
		/// </summary>
		internal void OnCustomItemInfo(ComboBoxEditExCustomItemInfoEventArgs args)
		{
			if (CustomItemInfo != null)
				CustomItemInfo(this, args);
		}
	}

	 #region RepositoryItemComboBoxEditEx class
	[UserRepositoryItem("RegisterCustomEdit")]
	public class RepositoryItemComboBoxEditEx : DevExpress.XtraEditors.Repository.RepositoryItemComboBox
	{
		public const string CustomEditName = "ComboBoxEditEx";
		/// <summary>
		/// Registration also runs here, so the editor name is known even when only the repository
		/// item type is touched first.
		/// </summary>
		static RepositoryItemComboBoxEditEx()
		{
			RegisterCustomEdit();
		}

		public RepositoryItemComboBoxEditEx() : base() { }

		public override string EditorTypeName
		{
			get { return RepositoryItemComboBoxEditEx.CustomEditName; }
		}

		public static void RegisterCustomEdit()
		{
			EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(
			   RepositoryItemComboBoxEditEx.CustomEditName,
			   typeof(ComboBoxEditEx),
			   typeof(RepositoryItemComboBoxEditEx),
			   typeof(DevExpress.XtraEditors.ViewInfo.ComboBoxViewInfo),
			   new DevExpress.XtraEditors.Drawing.ButtonEditPainter(),
			   true, null));
		}
	}
	#endregion

	#region handler
	public class ComboBoxEditExCustomItemInfoEventArgs : EventArgs
	{
		public ComboBoxEditExCustomItemInfoEventArgs(int indent, object item, int index)
		{
			this.Indent = indent;
			this.Item = item;
			this.Index = index;
		}
		/// <summary>
		/// Indent is the only writable property. The popup passes 0, so the layout stays unchanged
		/// unless a handler sets it.
		/// </summary>
		public int Indent { get; set; }

		public int Index { get; private set; }
		public object Item { get; private set; }
	}
	#endregion
}
