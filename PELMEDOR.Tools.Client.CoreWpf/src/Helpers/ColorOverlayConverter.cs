/*
 * Binding converter that blends a color given as the converter parameter with the bound color or
 * brush color through ColorHelper.OverlayColor, and returns the result as a Color or as a
 * SolidColorBrush depending on the requested target type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using System.Windows.Media;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Преобразователь данных</summary>>
	public class ColorOverlayConverter : IValueConverter
	{
		///  <summary>Преобразование значений цвета</summary>
		private static byte TransformValue(byte baseValue, byte value)
		{
			// Value acts as a shift around 128: above it the base channel moves toward 255 in
			// proportion, at or below it the base is scaled down; e.g. base 100 with 192 gives
			// 100+155*64/128=177, with 64 gives 50, with 128 stays 100.
			return value > 128 ? (byte) (baseValue + (0xFF - baseValue)*(value - 128)/0x80) : (byte) (baseValue*value/0x80);
		}

		///  <summary>Конвертер для Binding</summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Parameter may be a color string or a Color; anything else leaves it Transparent.
			Color param1 = Colors.Transparent;
			if (parameter is string)
			{
				param1 = ColorHelper.CreateColorFromString(parameter as string);
			}
			else if (parameter is Color)
			{
				param1 = (Color) parameter;
			}
			Color rezult = Colors.Transparent;
			Color param2 = Colors.Transparent;
			// A bound value that is neither a Color nor a SolidColorBrush, including null, is
			// overlaid as Transparent.
			if (value is Color)
			{
				param2 = (Color) value;
			}
			else if (value is SolidColorBrush)
			{
				param2 = ((SolidColorBrush) value).Color;
			}
			rezult = ColorHelper.OverlayColor(param1, param2);
			if (targetType == typeof(Color))
			{
				return rezult;
			}
			// Both brush target types get a new SolidColorBrush; any other target type falls
			// through to the plain Color.
			if (targetType == typeof(SolidColorBrush))
			{
				return new SolidColorBrush(rezult);
			}
			if (targetType == typeof(Brush))
			{
				return new SolidColorBrush(rezult);
			}
			return rezult;
		}

		///  <summary>Конвертер для Binding назад</summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Colors.Gray;
		}
	}
}
