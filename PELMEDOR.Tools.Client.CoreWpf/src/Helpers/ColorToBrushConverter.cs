/*
 * Binding converter between Color and brush: forward it wraps a Color in a SolidColorBrush, or in
 * a single-stop LinearGradientBrush when DoNotUseSolidColorBrush is set, and back it reads the
 * color of a SolidColorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Конвертор из Color в Brush</summary>
	public class ColorToBrushConverter : IValueConverter
	{
		///  <summary>Устанавливает будет ли конвертор возвращать градиентную кисть вместо SolidColorBrush</summary>
		public bool DoNotUseSolidColorBrush { get; set; }
		
		///  <summary>Конвертер для Binding</summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not a Color, including null, yields null instead of a brush.
			var colorValue = value as Color?;
			if (colorValue == null)
			{
				return null;
			}
			var color = colorValue.Value;

			if (DoNotUseSolidColorBrush)
			{
				// A single stop paints the whole gradient brush in that one color.
				var lb = new LinearGradientBrush();
				var gs = new GradientStop {Color = color};
				lb.GradientStops.Add(gs);
				return lb;
			}

			return new SolidColorBrush(color);
		}

		///  <summary>Конвертер для Binding назад</summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other brush, including the gradient form, converts back as Transparent.
			var brush = value as SolidColorBrush;
			return brush == null ? Colors.Transparent : brush.Color;
		}
	}
}
