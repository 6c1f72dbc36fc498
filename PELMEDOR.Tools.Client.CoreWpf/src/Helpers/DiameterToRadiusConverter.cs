/*
 * Binding converter that halves a double toward the target and doubles it back, e.g. 40 becomes 20
 * and 20 returns as 40.
 */
using System;
using System.Windows.Data;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Преобразователь данных</summary>>
	public class DiameterToRadiusConverter : IValueConverter
	{
		#region Методы IValueConverter

		///  <summary>Convert</summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Value must be a boxed double; null or another boxed type makes the cast throw.
			return (double) value/2;
		}

		///  <summary>ConvertBack</summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return (double) value*2;
		}
		#endregion
	}
}
