using System;
using System.ServiceModel;
using System.Windows;
using PELMEDOR.Tools.Client.DataSource.Providers;
using PELMEDOR.Tools.Common.DataSource.Configuration;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Client.CoreWpf.Helpers;
using RENMENO.Tools4.Server.Core.Service;

namespace PELMEDOR.Tools.Client.CoreWpf.DataSource
{
	///  <summary>Базовый обобщенный провайдер</summary>
	///  <typeparam name="TLocalService">Тип локального провайдера</typeparam>
	///  <typeparam name="TRemoteService">Тип удаленного провайдера</typeparam>
	public abstract class BaseClientGeneralProvider<TLocalService, TRemoteService> : BaseGeneralProvider<TLocalService, TRemoteService>
		where TLocalService : LocGeneralService, new()
		where TRemoteService : RemGeneralService, new()
	{
		///  <summary>Возможно ли локальное подключение</summary>>
		public override bool IsLocalConnectionSupported
		{
			get { return BaseApplication.AppSettings.SupportLocalConnections; }
		}

		///  <summary>Возможно ли удаленное подключение</summary>>
		public override bool IsRemoteConnectionSupported
		{
			get { return BaseApplication.AppSettings.SupportRemoteConnections; }
		}

		///  <summary>Пользователь</summary>
		public new ClientUserData User
		{
			// The as cast yields null when base.User is not a ClientUserData.
			get { return base.User as ClientUserData; }
		}

		///  <summary>Создание пользователя (переопределяется в корневых провайдерах)</summary>
		protected override BaseUserData CreateUserData()
		{
			// Gives the user object the ClientUserData type that User casts to.
			return new ClientUserData();
		}

		///  <summary>Инициализация подключения к серверу</summary>
		///  <param name="owner">Родительское окно</param>
		///  <param name="connectionSettings">Настройки подключения к серверу</param>
		///  <returns>Признак положительного результата</returns>
		public bool Init(Window owner, ConnectionItemSettingsSection connectionSettings)
		{
			// Connection errors are shown to the user and turned into false instead of being
			// thrown.
			try
			{
				Init(connectionSettings);
			}
			catch (Exception ex)
			{
				MsgBox.ShowErrorBox(owner, "Ошибка инициализации соединения.", ex);
				return false;
			}
			return true;
		}

		///  <summary>Аутентификация и авторизация</summary>
		///  <param name="owner">Родительское окно</param>
		///  <param name="login">Логин</param>
		///  <param name="passwordHash">Хэш пароля</param>
		///  <returns>Результат обмена с сервером</returns>
		public bool Login(Window owner, string login, byte[] passwordHash)
		{
			try
			{
				// Any exception from the base login is shown here and yields false. Otherwise the
				// result is that of loading user settings.
				Login(login, passwordHash);
				return LoadUserSettings(owner);
			}
			catch (Exception ex)
			{
				MsgBox.ShowErrorBox(owner, string.Format("Ошибка авторизации пользователя.\r\n{0}", ex.Message));
			}
			return false;
		}

		///  <summary>Действия при успешной аутентификации пользователя</summary>
		///  <param name="owner">Родительское окно</param>
		///  <returns>Результат обмена с сервером</returns>
		public virtual bool LoadUserSettings(Window owner)
		{
			try
			{
				// Errors are shown against the owner window and reported as false, so Login never
				// sees them as exceptions.
				return LoadUserSettings();
			}
			catch (Exception ex)
			{
				MsgBox.ShowErrorBox(owner, string.Format("Ошибка проверки данных пользователя.\r\n{0}", ex.Message));
			}
			return false;
		}

		///  <summary>Обработка исключительных ситуаций при работе с сервером</summary>
		///  <param name="owner">Родительское окно (в наследниках обязательно указывать)</param>
		///  <param name="ex">Исключительная ситуация</param>
		public virtual void ProcessLoginException(Window owner, Exception ex)
		{
			if (ex == null)
			{
				return;
			}
			// Specific fault types are checked before the generic message. A version violation is
			// shown as information, not as an error.
			if (ex is FaultException<SecurityFault>)
			{
				MsgBox.ShowErrorBox(owner, ((FaultException<SecurityFault>) ex).Detail.Message);
				return;
			}
			if (ex is FaultException<VersionViolationFault>)
			{
				MsgBox.ShowInfoBox(owner, ((FaultException<VersionViolationFault>) ex).Detail.Message);
				return;
			}
			MsgBox.ShowErrorBox(owner, "Ошибка при соединении", ex);
		}
	}
}
