using System;
using DevExpress.Xpf.Editors;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Методы-хелперы для редакторов</summary>
	public static class EditorHelpers
	{
		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение строкового типа в источнике данных</param>
		///  <param name="strict">Быстрое сравнение EditValue?</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(TextEdit ctl, ref string value, bool strict = false)
		{
			if (ctl != null && !ctl.IsReadOnly)
			{
				// && binds tighter than ||. Non-strict mode compares the text with trailing spaces
				// trimmed, so "abc" against "abc  " is not a change. Strict mode compares
				// EditValue exactly.
				if (strict && !Equals(value, ctl.EditValue) || !strict && !Equals(value, ctl.Text.TrimEnd()))
				{
					// In strict mode EditValue must be a string or null, or the cast throws.
					value = strict ? (string) ctl.EditValue : ctl.Text.TrimEnd();
					return true;
				}
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение строкового типа в источнике данных</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(TextEdit ctl, SimpleIntItem value)
		{
			// The value must not be null.
			if (ctl != null && !ctl.IsReadOnly && !Equals(value.Name, ctl.Text.TrimEnd()))
			{
				value.Name = ctl.Text.TrimEnd();
				// A typed name no longer matches the chosen item, so the ID is reset to 0.
				value.ID = 0;
				return true;
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение строкового типа в источнике данных</param>
		///  <param name="strict">Быстрое сравнение EditValue?</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(DateEdit ctl, ref DateTime value, bool strict = false)
		{
			if (ctl != null && !ctl.IsReadOnly)
			{
				// In strict mode a null or non-DateTime EditValue always counts as a change. The
				// stored value is still taken from DateTime.
				if (strict && !value.Equals(ctl.EditValue) || !strict && value != ctl.DateTime)
				{
					value = ctl.DateTime;
					return true;
				}
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение прецизионного типа в источнике данных</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(SpinEdit ctl, ref decimal value)
		{
			if (ctl != null && !ctl.IsReadOnly && value != ctl.Value)
			{
				value = ctl.Value;
				return true;
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение прецизионного типа в источнике данных</param>
		///  <param name="strict">Быстрое сравнение EditValue?</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(SpinEdit ctl, ref decimal value, bool strict = false)
		{
			if (ctl != null && !ctl.IsReadOnly)
			{
				if (strict && !value.Equals(ctl.EditValue) || !strict && value != ctl.Value)
				{
					value = ctl.Value;
					return true;
				}
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение прецизионного типа в источнике данных</param>
		///  <param name="strict">Быстрое сравнение EditValue?</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(SpinEdit ctl, ref Decimal? value, bool strict)
		{
			if (ctl != null && !ctl.IsReadOnly)
			{
				var newValue = ctl.EditValue.ToNullable<decimal>();
				// In non-strict mode null and 0 count as equal through GetValueOrDefault. Example:
				// null against an editor showing 0 is not a change.
				if (strict && !value.Equals(ctl.EditValue) || !strict && value.GetValueOrDefault() != newValue.GetValueOrDefault())
				{
					value = newValue;
					return true;
				}
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение целочисленного типа в источнике данных</param>
		///  <param name="strict">Быстрое сравнение EditValue?</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(SpinEdit ctl, ref int value, bool strict = false)
		{
			if (ctl != null && !ctl.IsReadOnly)
			{
				// The int is widened to decimal for the comparison, so a fractional editor value
				// such as 2.5 differs from 2.
				if (strict && !value.Equals(ctl.EditValue) || !strict && (decimal) value != ctl.Value)
				{
					value = ctl.Value.ToInt32(0);
					return true;
				}
			}
			return false;
		}

		///  <summary>Обработка события редактирования</summary>
		///  <param name="ctl">Редактор</param>
		///  <param name="value">Значение логического типа в источнике данных</param>
		///  <returns>Признак работы обработчика события</returns>
		public static bool OnEditorValidated(CheckEdit ctl, ref bool value)
		{
			// An indeterminate (null) check state always counts as a change and is stored as
			// false.
			if (ctl != null && !ctl.IsReadOnly && value != ctl.IsChecked)
			{
				value = ctl.IsChecked == true;
				return true;
			}
			return false;
		}
	}
}
