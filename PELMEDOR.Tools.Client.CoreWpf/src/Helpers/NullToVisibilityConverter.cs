/*
 * Binding converter that hides an element when the bound data is empty and shows it otherwise.
 */
#region Using
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
#endregion

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	/// <summary>
	/// Converter для null->Visibility
	/// </summary>
	public class NullToVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Конвертер для Binding
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null, an empty string and an IList with no items count as empty; any other value,
			// including a whitespace string or zero, is shown.
			if ((value == null) || ((value is string) && string.IsNullOrEmpty((string) value)) || ((value is System.Collections.IList) && (((System.Collections.IList) value).Count == 0)))
			{
				// Collapsed rather than Hidden, so the element also gives up its layout space.
				return Visibility.Collapsed;
			}
			return Visibility.Visible;
		}

		/// <summary>
		/// Конвертер для Binding назад
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
