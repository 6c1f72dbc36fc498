using System;
using System.Windows;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Методы расширения для контролов</summary>
	public static class ControlExtensions
	{
		///  <summary>Установка стиля по умолчанию для контрола</summary>
		///  <param name="control">Контрол для которого устанавливается стиль</param>
		///  <param name="value">Тип для которого решчетый ключ стиля был определен</param>
		///  <example>myControl.SetDefaultStyleKey(typeof(myControl)); </example>
		public static void SetDefaultStyleKey(this FrameworkElement control, Type value)
		{
			// DefaultStyleKeyProperty is protected on FrameworkElement, so a nested subclass is
			// used to reach it.
			DependencyProperty defaultStyleProperty = DefaultStyleKeyHelper.GetProperty();
			// WPF throws when metadata is overridden twice for the same type. The check makes
			// repeated calls for one type harmless.
			if ((Type) defaultStyleProperty.GetMetadata(value).DefaultValue != value)
			{
				// The value must be a DependencyObject type. Its own type becomes its default
				// style key.
				defaultStyleProperty.OverrideMetadata(value, new FrameworkPropertyMetadata(value));
			}
		}

		///  <summary>DefaultStyleKey скрыта за защищенными членами, что опять таки из-за несоответвия при извлечении через DependencyPropertyDescriptor</summary>
		private class DefaultStyleKeyHelper : FrameworkElement
		{
			///  <summary>Метод заменяющий DependencyPropertyDescriptor.</summary>
			///  <returns>FrameworkElement.DefaultStyleKeyProperty DependencyProperty</returns>
			public static DependencyProperty GetProperty()
			{
				return DefaultStyleKeyProperty;
			}
		}
	}
}
