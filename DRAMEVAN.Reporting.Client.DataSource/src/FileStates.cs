using System;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
	/// <summary>
	/// Every code is four characters except Undefined, which is the empty string.
	/// </summary>
	public static class FileStates
	{
		public const string Undefined = "";

		/// <summary>
		/// Только что созданный файл
		/// </summary>
		public const string Added = "ADDD";

		/// <summary>
		/// Файл подписан текущим пользователем
		/// </summary>
		public const string Signed = "SIGN";

		public const string Actived = "ACTI";

		public const string Deleted = "DELD";

		public const string Sent = "SENT";

		/// <summary>
		/// Файл имеет неверную подпись, обработке на сервере не подлежит. Следует выполнить подпись повторно или удалить файл.
		/// </summary>
		public const string WrongSign = "WSGN";

		/// <summary>
		/// Файл принят сервером, но еще не проходил процедуры обработки
		/// </summary>
		public const string Received = "RECV";

		/// <summary>
		/// Архив. Папка должна существовать, но ее удаление и изменение не допускается
		/// </summary>
		public const string Archived = "ARCH";

		/// <summary>
		/// Файл ожидает согласования
		/// </summary>
		public const string Coordinated = "CRDN";

		/// <summary>
		/// Файл на доработку. Статус является конечным для этого процесса (ожидает повторного заполнения)
		/// </summary>
		public const string Rework = "RWRK";

		/// <summary>
		/// Обработка файла
		/// </summary>
		public const string Processing = "PROC";

		/// <summary>
		/// Файл обработан без ошибок
		/// </summary>
		public const string Processed = "PRDN";

		/// <summary>
		/// При обработке файла выявлены ошибки
		/// </summary>
		public const string Errors = "ERRS";

		/// <summary>
		/// Файл обработан и принят
		/// </summary>
		public const string Approved = "APPR";

		/// <summary>
		/// Файл обработан, но отклонен
		/// </summary>
		public const string Rejected = "RJCT";

		/// <summary>
		/// Файл загружается на сервер
		/// </summary>
		public const string Uploading = "UPLD";

		/// <summary>
		/// Maps a code to its user-facing text. A value with no case here, null included, falls to
		/// default and throws, so only known codes may be passed.
		/// </summary>
		public static string GetStateDescription(string state)
		{
			switch (state)
			{
				case Undefined:
					return "Не определено";
				case Added:
					return "Добавлено";
				case Signed:
					return "Подписано";
				case Sent:
					return "Отправлено";
				case WrongSign:
					return "Ошибка подписи";
				case Received:
					return "Получено";
				case Coordinated:
					return "Ожидает согласования";
				case Rework:
					return "Возвращен на доработку";
				case Processing:
					return "Обработка";
				case Processed:
					return "Обработано";
				case Errors:
					return "С ошибками";
				case Approved:
					return "Принято";
				case Rejected:
					return "Отклонено";
				case Actived:
					return "Активен";
				case Deleted:
					return "Удалено";
				case Archived:
					return "Помещен в архив администратором";
				case Uploading:
					return "Загружается на сервер";
				default:
					throw new Exception("Неизвестное состояние");
			}
		}

		/// <summary>
		/// Возвращает цвет для состояния на интерфейс пользователя (из RGB)
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public static string GetStateHtmlColor(string state)
		{
			// Returns six hex digits with no leading '#'. Only Approved, Rework, Rejected and
			// Errors get their own colour. Any other value, null included, gets the default
			// colour, so this never throws.
			switch (state)
			{
				case FileStates.Approved:
					return "C5FFC1";
				case FileStates.Rework:
				case FileStates.Rejected:
					return "FFC1C1";
				case FileStates.Errors:
					return "FFFEC1";
				default:
					return "C1C4FF";
			}
		}

		/// <summary>
		/// Undefined, Actived, Deleted and Uploading are not listed, so code that walks All never
		/// offers them.
		/// </summary>
		public static readonly List<string> All = new List<string>(new string[] {
			Received,
			Coordinated,
			Rework,
			Processing,
			Processed,
			Approved,
			WrongSign,
			Added,
			Signed,
			Sent,
			Errors,
			Rejected,
			Archived
		});
	}
}
