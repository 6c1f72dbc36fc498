using System;
using System.Drawing;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;

using DRAMEVAN.Tools.Common.Helpers;


namespace DRAMEVAN.Tools.Client.Helpers
{
	/// <summary>
	/// Common handling of the editors on the program's pages and of its skin.
	/// </summary>
	public static class EditorHelpers
	{
		public static readonly Font DefaultBoldFont = new Font("Tahoma", 8.25F, FontStyle.Bold);

		/// <summary>
		/// A disabled editor stays readable: it turns read-only and leaves the tab order.
		/// </summary>
		public static void EnableEditControl(bool enable, params BaseEdit[] editors)
		{
			foreach (BaseEdit editor in editors)
			{
				editor.Properties.ReadOnly = !enable;
				editor.TabStop = enable;
			}
		}

		public static void SetTextEditValue(TextEdit editor, string value)
		{
			editor.EditValue = value;
		}

		/// <summary>
		/// Copies the editor's value into the setting; true when the setting changed.
		/// </summary>
		public static bool OnEditorValidated(BaseEdit editor, ref string value)
		{
			string newValue = SafeConvert.ToString(editor.EditValue);
			if (newValue == value)
				return false;
			value = newValue;
			return true;
		}

		public static bool OnEditorValidated(BaseEdit editor, ref int value)
		{
			int newValue = SafeConvert.ToInt32(editor.EditValue, value);
			if (newValue == value)
				return false;
			value = newValue;
			return true;
		}

		public static bool OnEditorValidated(BaseEdit editor, ref bool value)
		{
			bool newValue = SafeConvert.ToBoolean(editor.EditValue, value);
			if (newValue == value)
				return false;
			value = newValue;
			return true;
		}

		/// <summary>
		/// Throws for a skin that is not registered, leaving the current one.
		/// </summary>
		public static void ApplyCurrentSkin(string skinName)
		{
			if (SkinManager.Default.Skins[skinName] == null)
				throw new ArgumentException("Тема оформления \"" + skinName + "\" не найдена.", "skinName");
			UserLookAndFeel.Default.SetSkinStyle(skinName);
		}
	}
}
