/*
 * Static class exposing fixed Russian error message texts as read-only properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace PELMEDOR.Tools.Client.CoreWpf.Properties
{
	///  <summary>Общие ресурсы</summary>
	public static class CommonResources
	{
		///  <summary>Ошибка - метод не реализован</summary>
		public static string ErrorMethodNotImplemented
		{
			get { return "Системная ошибка. Метод не реализован. Обратитесь к Администратору системы."; }
		}

		///  <summary>Ошибка - метод не реализован</summary>
		public static string ErrorNotImplementedStringFormat
		{
			// Format string with one {0} placeholder for the error detail, to be filled through
			// string.Format.
			get { return "Системная ошибка. {0}. Обратитесь к Администратору системы."; }
		}
	}
}
